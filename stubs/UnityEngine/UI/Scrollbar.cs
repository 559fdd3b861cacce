// Stand-in for UnityEngine.UI.Scrollbar: a Selectable (the game only turns it off).
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable { }
}
