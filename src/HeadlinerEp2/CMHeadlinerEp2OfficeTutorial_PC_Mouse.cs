/*
 * Day-zero mouse tutorial that walks the player through one paper: picking it up, dragging it up
 * to zoom, dropping it on the table, picking up a stamp and stamping the paper. Each instruction
 * is a template, often an arrow anchored to a scene object. It is shown in one step and cleared in
 * the next once the matching drag or stamp state is seen. Timed hints on approving, stacking and
 * keyboard control follow. Then it waits for all papers to be processed and for the exit before
 * destroying itself.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeTutorial_PC_Mouse : CMTutorialBase
	{					
		[Header("World References")]
		public CMHeadlinerEp2Office_ControllerMode _ControllerMode = null;
		public GameObject _DropPaperWaypoint = null;
		public GameObject _StamperOK = null;
		public GameObject _StamperBad = null;
		public bool _ShowExitMessage = false;

		[Header("Texts")]
		public string _txtPickuUpPaper = "TUT_OFFICE_D0_PC_PICKUP";
		public string _txtDragUpToZoom = "TUT_OFFICE_D0_PC_DRAG";
		public string _txtPutOnTable = "TUT_OFFICE_D0_PC_RELEASE";
		public string _txtPickUpStamp = "TUT_OFFICE_D0_PC_STAMP_PICKUP";
		public string _txtRelaseToStamp = "TUT_OFFICE_D0_PC_STAMP_PAPER";
		public string _txtApproveOrReject = "TUT_OFFICE_D0_PC_APPROVE_OR_REJECT";
		public string _txtYouCanStack = "TUT_OFFICE_D0_PC_STACK";
		public string _txtAltControlMode = "TUT_OFFICE_D0_PC_ALSO_KB";
		public string _txtClickDoorToExit = "TUT_OFFICE_D0_PC_ALL_DONE";

		public override void OnGameStart()
		{
			_txtPickuUpPaper = GetTextIDAndPrepare(_txtPickuUpPaper);
			_txtDragUpToZoom = GetTextIDAndPrepare(_txtDragUpToZoom);
			_txtPutOnTable = GetTextIDAndPrepare(_txtPutOnTable);
			_txtPickUpStamp  = GetTextIDAndPrepare(_txtPickUpStamp );
			_txtRelaseToStamp = GetTextIDAndPrepare(_txtRelaseToStamp);
			_txtApproveOrReject = GetTextIDAndPrepare(_txtApproveOrReject);
			_txtYouCanStack = GetTextIDAndPrepare(_txtYouCanStack);
			_txtAltControlMode = GetTextIDAndPrepare(_txtAltControlMode);
			_txtClickDoorToExit = GetTextIDAndPrepare(_txtClickDoorToExit);
			base.OnGameStart();
		}

		protected override void OnTutorialUpdate()
		{
			// Step numbers come from the order of the branches through step++, so any inserted
			// branch shifts all later ones.
			int step = 0;
			if(_Step == step++)
			{
				AdvanceStep(_StartDelay);
			}
			else if(_Step == step++)
			{			
				List<CMOfficeNewspaper> papers = CMHeadlinerEp2OfficeLogic.Get().NewspaperGOs;
				// The last entry of NewspaperGOs is the paper pointed at, so the list must hold at
				// least one paper when this step runs.
				CMOfficeNewspaper paperToPickup = papers[papers.Count-1];

				SpawnTemplate(_TemplateLeftArrowText, paperToPickup.gameObject, _txtPickuUpPaper);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{
				bool isDraggingPaper = CMOfficeDragable.DraggedInstance != null;
				// A drag advances at once; a selection counts only when _ControllerMode is
				// assigned and the hint has been up longer than _TextShowDuration.
				bool isAnyPaperSelected = _ControllerMode != null && _ControllerMode.CurrentPaperIndex != -1 && _StepTime > _TextShowDuration;
				if(isDraggingPaper || isAnyPaperSelected)
				{
					Clear();
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{			
				SpawnTemplate(_TemplateUpArrowText, null, _txtDragUpToZoom);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{			
				if(CMOfficeDragable.DraggedInstance != null)
				{
					CMOfficeNewspaper dragPaper = CMOfficeDragable.DraggedInstance.GetComponent<CMOfficeNewspaper>();
					// Advances once the dragged paper's zoom level passes 0.3, meaning it has been
					// pulled up far enough; dragging a non-paper object does nothing here.
					if(dragPaper != null && dragPaper.CurrentZoomLevel > 0.3f)
					{
						Clear();
						AdvanceStep(0.5f);
					}
				}
			}
			else if(_Step == step++)
			{			
				SpawnTemplate(_TemplateRightArrowText, _DropPaperWaypoint, _txtPutOnTable);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{			
				// A null dragged instance means the paper has been released.
				if(CMOfficeDragable.DraggedInstance == null)
				{
					Clear();
					AdvanceStep(0.5f);	
				}
			}
			else if(_Step == step++)
			{			
				SpawnTemplate(_TemplateLeftArrowText, _StamperOK, _txtPickUpStamp);
				AdvanceStep(0.5f);
			}
			else if(_Step == step++)
			{			
				// Only a drag whose object carries a CMOfficeStamp counts; picking up a paper
				// again doesn't advance.
				if(CMOfficeDragable.DraggedInstance != null && CMOfficeDragable.DraggedInstance.GetComponent<CMOfficeStamp>() != null)
				{
					Clear();
					AdvanceStep(0.5f);
				}
			}
			else if(_Step == step++)
			{			
				List<CMOfficeNewspaper> papers = CMHeadlinerEp2OfficeLogic.Get().NewspaperGOs;
				CMOfficeNewspaper paperToPickup = papers[papers.Count-1];

				// The arrow points toward the paper: right when it lies to the right of the camera
				// on x, left otherwise.
				SpawnTemplate(
					(paperToPickup.transform.position.x > _Camera.transform.position.x) ? _TemplateRightArrowText : _TemplateLeftArrowText,
					paperToPickup.gameObject, _txtRelaseToStamp);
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
				SpawnTemplate(_TemplateText, null, _txtYouCanStack);
				AdvanceStep(_TextShowDuration);
			}
			else if(_Step == step++)
			{
				Clear();
				AdvanceStep(0.5f);				
			}
			else if(_Step == step++)
			{			
				SpawnTemplate(_TemplateText, null, _txtAltControlMode);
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
					// The exit hint is optional; the step advances once all papers are processed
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
				// Waits for the office logic to start exiting before the final clear.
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
