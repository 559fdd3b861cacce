/*
 * Day-zero tutorial for keyboard or gamepad play in the office. OnTutorialUpdate runs a fixed
 * chain of steps. It shows how to select papers and waits for a selection, then explains stamping
 * and waits until any paper is stamped. Timed hints on approving, mouse control and pausing
 * follow. Finally it waits for all papers to be processed and for the office to start exiting,
 * then clears and destroys itself; text fields start as text IDs and OnGameStart replaces them
 * with prepared text.
 */
using UnityEngine;

using TMPro;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeTutorial_PC_KeyboardOrJoy : CMTutorialBase
	{					
		[Header("Refs")]
		public CMHeadlinerEp2Office_ControllerMode _ControllerMode = null;
		public bool _ShowExitMessage = false;
		
		[Header("Texts")]
		public string _txtSlidePapers = "TUT_OFFICE_D0_PC_KB_SELECT_PAPERS";
		[Multiline] public string _txtStamps = "TUT_OFFICE_D0_PC_KB_STAMP_PAPER";
		public string _txtApproveOrReject = "TUT_OFFICE_D0_PC_KB_APPROVE_OR_REJECT";
		public string _txtAltControlMode = "TUT_OFFICE_D0_PC_KB_ALSO_MOUSE";
		public string _txtPause = "TUT_OFFICE_D0_PC_KB_PAUSE";
		public string _txtClickDoorToExit = "TUT_OFFICE_D0_PC_KB_ALL_DONE";

		public override void OnGameStart()
		{
			_txtSlidePapers = GetTextIDAndPrepare(_txtSlidePapers);
			_txtStamps = GetTextIDAndPrepare(_txtStamps);
			_txtApproveOrReject = GetTextIDAndPrepare(_txtApproveOrReject);
			_txtAltControlMode = GetTextIDAndPrepare(_txtAltControlMode);
			_txtPause = GetTextIDAndPrepare(_txtPause);
			_txtClickDoorToExit = GetTextIDAndPrepare(_txtClickDoorToExit);
			base.OnGameStart();
		}

		protected override void OnTutorialUpdate()
		{
			// step++ numbers the branches by their order, so inserting or removing a branch
			// renumbers every later step.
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
				// _ControllerMode must be assigned, since it is read here without a check; the
				// _StepTime test keeps the hint on screen for at least _TextShowDuration even if a
				// paper was already selected.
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
				// Polled each update until any paper on the desk has been stamped.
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
				SpawnTemplate(_TemplateText, null, _txtAltControlMode);
				AdvanceStep(_TextShowDuration);
			}
			else if(_Step == step++)
			{
				Clear();
				AdvanceStep(_FadeTime + _TextShowDuration);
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
					// The exit hint is optional, but the step still advances once all papers are
					// processed.
					if(_ShowExitMessage)
					{
						SpawnTemplate(_TemplateText, null, _txtClickDoorToExit);
					}
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{
				// Holds here until the office logic reports it is exiting, so the final clear
				// happens during the exit.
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
