/*
 * Tutorial for stapled articles. It shows an introductory text and waits until the player drags or
 * selects a paper. It then shows a second hint chosen by input mode and waits until any paper is
 * stamped before clearing and destroying itself. The text fields hold IDs until OnGameStart
 * replaces them with prepared text.
 */
using UnityEngine;

using TMPro;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeTutorial_StapledArticles : CMTutorialBase
	{					
		[Header("Refs")]
		public CMHeadlinerEp2Office_ControllerMode _ControllerMode = null;
		[Header("Texts")]
		public string _txtStapledArticles = "TUT_OFFICE_STAPLED_FIRST";
		public string _txtChoice_PC_Pointer = "TUT_OFFICE_STAPLED_SECOND_MOUSE";
		[Multiline] public string _txtChoice_PC_Keyboard = "TUT_OFFICE_STAPLED_SECOND_KB";
		public string _txtChoice_Switch = "TUT_OFFICE_STAPLED_SECOND_SWITCH";

		public override void OnGameStart()
		{
			base.OnGameStart();

			_txtStapledArticles = GetTextIDAndPrepare(_txtStapledArticles);
			_txtChoice_PC_Pointer = GetTextIDAndPrepare(_txtChoice_PC_Pointer);
			_txtChoice_PC_Keyboard = GetTextIDAndPrepare(_txtChoice_PC_Keyboard);
			_txtChoice_Switch = GetTextIDAndPrepare(_txtChoice_Switch);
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
				SpawnTemplate(_TemplateText, null, _txtStapledArticles);
				AdvanceStep(_TextShowDuration);
			}			
			else if(_Step == step++)
			{
				bool isDraggingPaper = CMOfficeDragable.DraggedInstance != null;
				// A drag advances at once; a selection counts only after the step has lasted
				// _TextShowDuration, and _ControllerMode must be assigned because it is read
				// without a check.
				bool isAnyPaperSelected = _ControllerMode.CurrentPaperIndex != -1 && _StepTime >= _TextShowDuration;
				if(isDraggingPaper || isAnyPaperSelected)
				{
					Clear();
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{
				// Pointer mode gets the mouse text; any other mode gets the keyboard text.
				string infoStr = Inputter.IsPointerMode() ? _txtChoice_PC_Pointer : _txtChoice_PC_Keyboard;
				SpawnTemplate(_TemplateText, null, infoStr);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{			
				// Polled each update until any paper on the desk reports _WasStamped.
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
