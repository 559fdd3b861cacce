// Stand-in for Fungus's ClickMode: which clicks a DialogInput takes as "next line".
namespace Fungus
{
	public enum ClickMode
	{
		Disabled,
		ClickAnywhere,
		ClickOnDialog
	}
}
