/*
 * Runs the home wall color picker panel, which blocks player movement while open. It shows either
 * a free color picker or a grid of preset swatch buttons, writes each chosen color to the scenario
 * variables and broadcasts a change message so wall painters recolor. OnGameStart sets up the
 * panels and swatches, OnGameUpdate or OnCloseButton close the panel, and OnGameDestroy releases
 * the input block taken at start.
 */
using K;
using K.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2HomeWallPainterUILogic : Headliner.CMBaseBehaviour
    {
        public ColorPickerControl _ColorPicker;
        private KCanvasUIFadeInAndOut _CanvasFader;
        private CMHeadlinerEp2ScenarioVars _ScenarioVars;

        [Header("SubPanels")]
        public GameObject _PointerModePanel;
        public GameObject _ControllerModePanel;
        public GameObject _ControllerModeCloseButton;
        public GameObject _ButtonContainer;

        /// <summary>
        /// Hex colors without the leading #, given out in order to the swatch buttons that are
        /// successfully colored.
        /// </summary>
        [Header("Controller Mode")]
        public string[] _ButtonColors = new string[]{
                                        "1abc9c", "2ecc71", "3498db", "9b59b6",
                                        "34495e", "16a085", "27ae60", "2980b9",
                                        "8e44ad", "2c3e50", "f1c40f", "e67e22",
                                        "e74c3c", "ecf0f1", "95a5a6", "f39c12",
                                        "d35400", "c0392b", "bdc3c7", "7f8c8d",};


        protected GameObject _ButtonToSelect;
        public bool _ForceControllerMode = true;

        protected bool _Iscloseing;
        public override void OnGameStart()
        {
            _CanvasFader = GetComponent<KCanvasUIFadeInAndOut>();

            bool isPointer = Headliner.Inputter.IsPointerMode();
            // The close button follows the real pointer mode, which is read before
            // _ForceControllerMode overrides which panel is shown.
            _ControllerModeCloseButton.SetActive(isPointer);

            if (_ForceControllerMode)
            {
                isPointer = false;
            }

            _PointerModePanel.SetActive(isPointer);
            _ControllerModePanel.SetActive(!isPointer);

            if (Headliner.CMStreetLogic.Get() != null)
            {
                Headliner.CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(true);
            }

            _ScenarioVars = Headliner.CMScenarioProgress.Get().GetComponent<CMHeadlinerEp2ScenarioVars>();

            if (_ColorPicker)
            {
                // Starts the picker on the currently saved wall color.
                _ColorPicker.CurrentColor = _ScenarioVars._HomeWallColor;
            }


            if (_ButtonContainer)
            {
                int buttonIndex = 0;
                foreach (Transform button in _ButtonContainer.transform)
                {
                    var buttonComp = button.gameObject.GetComponent<Button>();

                    if (buttonComp)
                    {
                        // Looks for the image named "Color" below the button; children without a
                        // Button or without such an image are skipped.
                        Image imageComp = K.Unity.GetChildComponentRecursive<Image>(buttonComp.gameObject, "Color");

                        Color buttonColor;
                        // buttonIndex advances only after a swatch is colored, so skipped children
                        // do not use up entries of _ButtonColors.
                        if (imageComp && ColorUtility.TryParseHtmlString(@"#" + _ButtonColors[buttonIndex], out buttonColor))
                        {
                            imageComp.color = buttonColor;

                            EventTrigger et = buttonComp.GetComponent<EventTrigger>();
                            if (et == null) { et = buttonComp.gameObject.AddComponent<EventTrigger>(); }

                            EventTrigger.Entry evToClick = new EventTrigger.Entry();
                            evToClick.eventID = EventTriggerType.Submit;
                            // imageComp is declared inside the loop, so each listener applies the
                            // color of its own swatch.
                            evToClick.callback.AddListener((data) => { SetColor(imageComp.color); });

                            et.triggers.Add(evToClick);

                            // In controller mode the first colored swatch is selected after half a
                            // second through SelectAButton.
                            if (buttonIndex == 0 && !isPointer)
                            {
                                _ButtonToSelect = buttonComp.gameObject;
                                Invoke("SelectAButton", 0.5f);
                            }

                            buttonIndex++;
                        }


                    }

                }
            }
        }

        protected void SelectAButton()
        {
            EventSystem.current.SetSelectedGameObject(_ButtonToSelect);
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            // Either Cancel or Submit closes the panel, fading it out when a fader exists; Submit
            // is also the event the swatch triggers listen for.
            if (Headliner.Inputter.GetButtonDown_Cancel() || Headliner.Inputter.GetButtonDown_Submit())
            {
                if (_CanvasFader)
                {
                    _CanvasFader.FadeOutAndDestroy();
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        public void OnCloseButton()
        {
            // _Iscloseing makes repeated close button presses start only one fade-out or destroy.
            if (_Iscloseing)
            {
                return;
            }
            _Iscloseing = true;

            if (_CanvasFader)
            {
                _CanvasFader.FadeOutAndDestroy();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void SetColor(Color inColor)
        {
            _ScenarioVars._HomeWallColor = inColor;
            K.Log.Msg("Color changed to: " + inColor.ToString() + " broadcasting...");
            // Broadcast to all objects without requiring a receiver;
            // CMHeadlinerEp2HomeWallPainterController handles it by re-reading the saved color.
            K.Unity.BroadcastAll("MsgHomeWallColorChanged", SendMessageOptions.DontRequireReceiver);
        }

        public void OnColorPickerColorChanged()
        {
            SetColor(_ColorPicker.CurrentColor);
        }

        public override void OnGameDestroy()
        {
            // Undoes the input block from OnGameStart when the panel is destroyed, whether by
            // fade-out or directly.
            if (Headliner.CMStreetLogic.Get() != null)
            {
                Headliner.CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false);
            }
        }
    }
}
