// The language setting of a settings panel: the chosen language's name between two arrows that cycle the
// localizer's languages; the panel's close button applies the choice (OnSettingsClosed).
using HeadlinerEp2.UI;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static CHeadlinerEp2LanguageSettingsUI LanguageSettings(GameObject parent)
		{
			GameObject panel = Obj("Language", parent);
			CHeadlinerEp2LanguageSettingsUI ui = Add<CHeadlinerEp2LanguageSettingsUI>(panel);
			ui._LanguagePanel = panel;
			Txt(panel, "lblLanguage", "##Language");
			Arrow(panel, "btnLeft", ui, "ChangeLanguage", false);
			ui._txtLanguageLabel = Txt(panel, "txtLanguageLabel", "");
			Arrow(panel, "btnRight", ui, "ChangeLanguage", true);
			return ui;
		}
	}
}
