/*
 * Tutorial that waits until the player handles a paper that can't be stamped, then shows one
 * explanatory text for a set time, fades it and destroys itself. Each branch of OnTutorialUpdate
 * is one step, numbered by its order through the step++ comparisons.
 */
using UnityEngine;

using TMPro;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeTutorial_OfficeNotesAndLetters : CMTutorialBase
	{					
		[Header("Refs")]
		public CMHeadlinerEp2Office_ControllerMode _ControllerMode = null;
		
		[Header("Texts")]
		public string _txtUnsta = "TUT_OFFICE_UNSTAMPABLES";

		public override void OnGameStart()
		{
			base.OnGameStart();

			_txtUnsta = GetTextIDAndPrepare(_txtUnsta);
		}

		protected override void OnTutorialUpdate()
		{
			int step = 0;
			if(_Step == step++)
			{
				AdvanceStep(_StartDelay);
			}
			else if(_Step == step++)
			{
				bool isPaperUnstampable = false;
				// A dragged paper takes precedence; the controller-mode selection is checked only
				// when nothing is being dragged.
				if(CMOfficeDragable.DraggedInstance != null)
				{
					CMOfficeNewspaper draggedNewspaper = CMOfficeDragable.DraggedInstance.GetComponent<CMOfficeNewspaper>();
					isPaperUnstampable = draggedNewspaper 
					&& !draggedNewspaper._Data.IsStampable();
				}
				else if(_ControllerMode.GetCurrentPaper() != null)
				{
					isPaperUnstampable = !_ControllerMode.GetCurrentPaper()._Data.IsStampable();
				}
				
				if(isPaperUnstampable)
				{
					SpawnTemplate(_TemplateText, null, _txtUnsta);
					AdvanceStep(_TextShowDuration);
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
