/*
 * Builds a screen of buttons, one per conversation prefab in four lists, and spawns that prefab
 * when its button is clicked. At start a hidden template button is cloned into the matching
 * container for each list. Nothing is generated if no template is assigned. Each frame the canvas
 * is hidden while Fungus is playing, so the buttons stay out of view during a convo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Headliner;
using K;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2ConvoTesterScreen : CMBaseBehaviour
    {
        [Header("Convos")]
        public List<GameObject> _BroConvos;
        public List<GameObject> _EvieConvos;
        public List<GameObject> _RudyConvos;
        public List<GameObject> _MiscConvos;

        [Header("UI")]
        public GameObject _BroConvosContainer;
        public GameObject _EvieConvosContainer;
        public GameObject _RudyConvosContainer;
        public GameObject _MiscConvosContainer;
        public Button _tplButton;

        protected Canvas _myCanvas;

        public CMHeadlinerEp2ConvoTesterScreen()
        {

        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            _myCanvas = GetComponent<Canvas>();

            if (_tplButton)
            {
                // The template itself is deactivated so it never shows. Each clone is reactivated
                // in GenerateButtons.
                _tplButton.gameObject.SetActive(false);

                GenerateButtons(_BroConvos, _BroConvosContainer);
                GenerateButtons(_EvieConvos, _EvieConvosContainer);
                GenerateButtons(_RudyConvos, _RudyConvosContainer);
                GenerateButtons(_MiscConvos, _MiscConvosContainer);
            }
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            // _myCanvas comes from GetComponent in OnGameStart, so this relies on a Canvas on the
            // same object.
            _myCanvas.enabled = !CMFungusFlowchartController.IsFungusPlaying();
        }

        //
        // Events
        //

        public void OpenDebugScreen()
        {
            if (CMScenarioInfo.Get()._DebugScreenPrefab)
                GameObject.Instantiate(CMScenarioInfo.Get()._DebugScreenPrefab);
        }

        protected void GenerateButtons(List<GameObject> inConvos, GameObject inContainer)
        {
            foreach (GameObject convo in inConvos)
            {
                // add button
                Button button = GameObject.Instantiate(_tplButton).GetComponent<Button>();
                button.gameObject.transform.parent = inContainer.transform;
                button.gameObject.SetActive(true);
                Unity.GetChildComponentRecursive<Text>(button.gameObject).text = convo.name;

                // The loop variable is copied into a local so each click listener keeps its own
                // prefab reference.
                GameObject capture = convo;
                button.onClick.AddListener(() => { StartConvo(capture); });
            }
        }

        protected void StartConvo(GameObject inGO)
        {
            // Each click instantiates a fresh copy, and copies from earlier clicks are not removed
            // here.
            GameObject.Instantiate(inGO);
        }
    }
}
