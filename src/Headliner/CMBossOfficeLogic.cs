/*
 * Drives the boss office scene. Start refreshes the scenario totals and marks the scene ready.
 * When a Fungus conversation ends, it fades out and moves to the next scene. SkipOfficeAfterThis
 * changes the next scene to _SkipOfficeSceneName.
 */
using UnityEngine;


namespace Headliner
{
	public class CMBossOfficeLogic : CMSceneLogic
	{
        public string _SkipOfficeSceneName = "Street";

        public override void Start()
        {
            base.Start();

            CMScenarioProgress.Get().Vars.UpdateTotals ();

            _IsReady = true;
        }


        public override void OnGameUpdate()
        {
            base.OnGameUpdate();
		}


		public void MsgFungusConvoEnded (CMFungusFlowchartController.CConvoMessageParams inParams)
		{
			FadeOutAndTransitionToNext ();
		}


		public void SkipOfficeAfterThis()
		{
            _NextScene = _SkipOfficeSceneName;
		}
    }
}
