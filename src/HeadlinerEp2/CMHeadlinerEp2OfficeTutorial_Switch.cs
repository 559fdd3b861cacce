/*
 * Day-zero tutorial for Switch controls in the office. Its steps show how to select papers and
 * wait for a selection, explain stamping and wait until any paper is stamped, then show timed
 * hints on approving and pausing. It ends by waiting for all papers to be processed and for the
 * office to start exiting, then clears its text and destroys itself. The text fields hold IDs
 * until OnGameStart prepares them.
 */
using UnityEngine;

using TMPro;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeTutorial_Switch : CMTutorialBase
	{					
		[Header("Refs")]
		public CMHeadlinerEp2Office_ControllerMode _ControllerMode = null;
		public bool _ShowExitMessage = false;
		
		[Header("Texts")]
		public string _txtSlidePapers = "TUT_OFFICE_D0_SWITCH_SELECT_PAPERS";
		public string _txtStamps = "TUT_OFFICE_D0_SWITCH_STAMP_PAPER";
		public string _txtApproveOrReject = "TUT_OFFICE_D0_SWITCH_APPROVE_OR_REJECT";
		public string _txtPause = "TUT_OFFICE_D0_SWITCH_PAUSE";
		public string _txtClickDoorToExit = "TUT_OFFICE_D0_SWITCH_ALL_DONE";

		public override void OnGameStart()
		{
			base.OnGameStart();
			_txtSlidePapers = GetTextIDAndPrepare(_txtSlidePapers);
			_txtStamps = GetTextIDAndPrepare(_txtStamps);
			_txtApproveOrReject = GetTextIDAndPrepare(_txtApproveOrReject);
			_txtPause = GetTextIDAndPrepare(_txtPause);
			_txtClickDoorToExit = GetTextIDAndPrepare(_txtClickDoorToExit);
		}

		protected override void OnTutorialUpdate()
		{
			// Branches are numbered by their order through step++, so adding or removing one
			// shifts every later step.
			int step = 0;
			if(_Step == step++)
			{
				K.Log.Msg("step 0");
				AdvanceStep(_StartDelay);
			}
			else if(_Step == step++)
			{
				SpawnTemplate(_TemplateText, null, _txtSlidePapers);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{
				// _ControllerMode must be assigned; the _StepTime test keeps the hint up for at
				// least _TextShowDuration.
				if(_ControllerMode.CurrentPaperIndex != -1 && _StepTime > _TextShowDuration)
				{
					Clear();
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{
				SpawnTemplate(_TemplateText, null, _txtStamps);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{
				// Polled each update until any desk paper reports _WasStamped.
				foreach(CMOfficeNewspaper paper in CMHeadlinerEp2OfficeLogic.Get().NewspaperGOs)
				{
					if(paper._WasStamped)
					{
						Clear();
						AdvanceStep(0.5f);
						return;
					}
				}
			}
			else if(_Step == step++)
			{
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{
				SpawnTemplate(_TemplateText, null, _txtApproveOrReject);
				AdvanceStep(_TextShowDuration);
			}
			else if(_Step == step++)
			{
				Clear();
				AdvanceStep(_FadeTime);
			}
			else if(_Step == step++)
			{
				SpawnTemplate(_TemplateText, null, _txtPause);
				AdvanceStep(_TextShowDuration);
			}
			else if(_Step == step++)
			{
				Clear();
				AdvanceStep(_FadeTime);
			}
			else if(_Step == step++)
			{
				if(CMHeadlinerEp2OfficeLogic.Get().HasProcessedAllPapers())
				{
					// The exit text is optional; the step advances once all papers are processed
					// either way.
					if(_ShowExitMessage)
					{
						SpawnTemplate(_TemplateText, null, _txtClickDoorToExit);
					}
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{
				// Holds until the office logic reports it is exiting, so the last clear happens
				// during the exit.
				if(CMHeadlinerEp2OfficeLogic.Get().IsExiting)
				{
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{
				Clear();
				AdvanceStep(_FadeTime);
			}
			else
			{
				Destroy(this.gameObject);
			}
		}
	}
}
