// The day flow: DayAdvance (the day's outcomes and the autosave, on to DayStart) and DayStart (the
// typed day card with its sounds and the stats ping, on to the morning in the boss's office).
using Headliner;
using Headliner.Audio;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void DayAdvance()
		{
			GameObject logic = Obj("DayAdvance");
			CSaveGameMan saves = Add<CSaveGameMan>(logic);
			Add<CMHeadlinerEp2DayAdvanceLogic>(logic, l => { l._SaveGameMan = saves; l._NextScene = "DayStart"; });
		}

		static void DayStart()
		{
			GameObject canvas = Obj("uiDayStart");
			Add<Canvas>(canvas);
			Text day = Txt(canvas, "txtDay", "");
			Text saved = Txt(canvas, "txtGameSaved", "");
			Add<CMTypingTextDisplay>(canvas, t =>
			{
				t._uiText = day;
				t._sfxTyping0 = AudioClip.Create("sfxTypewriter0", 4410, 1, 44100, false);
				t._sfxTyping1 = AudioClip.Create("sfxTypewriter1", 4410, 1, 44100, false);
			});
			Add<CMHeadlinerEp2DayStartLogic>(canvas, l => { l._txtGameSaved = saved; l._NextScene = "BossOffice"; });
			Add<CMSceneMusicController>(Obj("SceneMusic"), m => { m._PlayMusic = false; m._PlayAmbiance = false; });
			Add<CMOnActivatePingster_DayStart>(Obj("PingDayStart"));
		}
	}
}
