/*
 * Shows the game HUD only when the player can act. Each frame its CanvasGroup goes fully
 * transparent and non-interactable while a Fungus flowchart plays, the pause menu exists, the shop
 * screen is showing, input is not in pointer mode, or street logic reports that the avatar cannot
 * be controlled.
 */
using UnityEngine;
using UnityEngine.UI;
using K;
using TMPro;

namespace Headliner
{
	public class CMGameHUD : CMBaseBehaviour
	{
		CanvasGroup _myCanvasGroup;


		public override void Start()
		{
			base.Start();
			_myCanvasGroup = GetComponent<CanvasGroup>();
		}

        public void OnPauseClick()
        {
			CMSceneLogic.Get().BlockPlayerInputThisFrame(30);
            CMSceneLogic.Get().ShowPauseMenu();
        }

		public override void Update()
		{
			base.Update();
			if(_myCanvasGroup)
			{
				bool forceHide = CMFungusFlowchartController.IsFungusPlaying() || CMPauseMenu.sInstance != null || HeadlinerEp2.CMHeadlinerEp2ShopScreenLogic.IsShowing() || Inputter.IsPointerMode() == false;

                // Street logic may be absent, so this check applies only when it exists.
                if(CMStreetLogic.Get() != null && CMStreetLogic.Get().CanPlayerControlAvatar() == false)
                {
					forceHide = true;
                }
                
                _myCanvasGroup.alpha = forceHide ? 0 : 1;
				_myCanvasGroup.interactable = !forceHide;
			}
		}
	}
}
