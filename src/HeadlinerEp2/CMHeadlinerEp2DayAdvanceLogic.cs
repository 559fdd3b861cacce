/*
 * Runs once when the day-transition scene starts. It marks the scene ready and, unless the
 * configured final day has been reached, advances the shared scenario vars to the next day. It
 * then logs the progress state, autosaves in full builds and loads the next scene. The demo and
 * PAX demo end checks run before the game-end check, so a demo build that reaches its end day
 * loads its own end scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Headliner;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2DayAdvanceLogic : CMSceneLogic
    {
        [Header("Refs")]
        public CSaveGameMan _SaveGameMan;

        public override void Start()
        {
            base.Start();
            K.Log.Msg("CMHeadlinerEp2DayAdvanceLogic starting...");

            _IsReady = true;

            var vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;

            var isDemo = CGameBuildInfo.Get()._IsDemo;
            var isPaxDemo = CGameBuildInfo.Get()._IsPAXDemo;
            // The end test uses the day before advancing. With _GameEndOnDay 14 and current day
            // 13, 13 + 1 >= 14, so the day is not advanced and the game-end scene loads. A value
            // of zero or less turns the test off.
            var gameEnd = CGameBuildInfo.Get()._GameEndOnDay > 0 && vars._CurrentDay + 1 >= CGameBuildInfo.Get()._GameEndOnDay;

            if (!gameEnd) vars.StartNewDay();

            K.Log.Msg("#####################################\n\tAdvanced to " + (!gameEnd ? "" : " [GAME COMPLETED] ") + "Day " + vars._CurrentDay);

            CMHeadlinerEp2ScenarioProgress.Get().LogAllProgressState();

            var autosave = true;
            // The autosave is skipped at game end and in both demo builds. The config key defaults
            // to true, so saving happens unless it is turned off.
            if (autosave && !gameEnd && !isDemo && !isPaxDemo && _SaveGameMan && Globals.sCfg.GetBool("GAME.SaveOnNewDay", true))
            {
                _SaveGameMan.SaveGame();
            }

            if (isDemo && CGameBuildInfo.Get()._DemoEndOnDay > 0 && vars._CurrentDay >= CGameBuildInfo.Get()._DemoEndOnDay)
            {
                K.Log.Msg("Demo end!");
                SceneManager.LoadScene(CGameBuildInfo.Get()._DemoEndSceneName);
                return;
            }

            if (isPaxDemo && CGameBuildInfo.Get()._PAXDemoEndOnDay > 0 && vars._CurrentDay >= CGameBuildInfo.Get()._PAXDemoEndOnDay)
            {
                K.Log.Msg("PAX Demo end!");
                SceneManager.LoadScene(CGameBuildInfo.Get()._PAXDemoEndSceneName);
                return;
            }

            if (gameEnd)
            {
                K.Log.Msg("Game end!");
                SceneManager.LoadScene(CGameBuildInfo.Get()._GameEndSceneName);
                return;
            }

            K.Log.Msg("DayAdvance done.");
            SceneManager.LoadScene(_NextScene);
        }
    }
}
