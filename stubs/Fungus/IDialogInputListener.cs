// Stand-in for Fungus's IDialogInputListener: told by a DialogInput when the player asks for the next line.
namespace Fungus
{
	public interface IDialogInputListener
	{
		void OnNextLineEvent();
	}
}
