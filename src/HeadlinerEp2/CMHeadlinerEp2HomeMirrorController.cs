/*
 * Makes the player say a two-line mirror remark and turns them to face the mirror for a short time
 * while their input is blocked. OnGameStart builds the text, starts the speech bubble dialogue,
 * records the start time and blocks input. OnGameUpdate then rotates the player a step each frame
 * until _FreezePlayerDuration scene seconds have passed, and releases the input block once.
 */
using K;
using UnityEngine;

#pragma warning disable 219
#pragma warning disable 1570

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2HomeMirrorController : Headliner.CMBaseBehaviour
    {
        public GameObject _MirrorGO;
        public string _OpenersTextID;
        public string _LinesTextID;
        public bool _DebugLog;
        /// <summary>
        /// Set once input is released; after that OnGameUpdate returns early, so the unblock call
        /// runs only once.
        /// </summary>
        protected bool _FinishedRotating;
        public float _FreezePlayerDuration = 1.0f;
        protected float _StartTime = -1;

        public CMHeadlinerEp2HomeMirrorController()
        {
        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            Headliner.CTextPreparer textPreparer = Headliner.CTextPreparer.Get();

            string text = string.Empty;
            text += textPreparer.Prepare(Headliner.CTextTable.GetRandomLine(_OpenersTextID), "Mirror") + "\n";
            text += textPreparer.Prepare(Headliner.CTextTable.GetRandomLine(_LinesTextID), "Mirror");

            if (_DebugLog)
            {
                Log("Mirror fulltext:\n" + text);
            }

            GameObject playerGO = Headliner.CMStreetLogic.PlayerGO;
            // Splitting on newlines gives one dialogue entry per line, so a prepared line that
            // itself contains a newline yields extra entries.
            Headliner.CMStreetChatterDialogue.SpawnAndStartDialogue(text.Split('\n'), playerGO, playerGO.GetComponent <Headliner.CMStreetCompDialoguer>()._SpeechBubblePrefab);

            _StartTime = Headliner.CMSceneLogic.Get().SceneTime;

            Headliner.CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(true);
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            if (_FinishedRotating)
            {
                return;
            }

            float currentDuration = Headliner.CMSceneLogic.Get().SceneTime - _StartTime;

            // If the mirror or the player object is missing, the else branch runs on the first
            // update and releases input at once.
            if (currentDuration <= _FreezePlayerDuration && _MirrorGO && Headliner.CMStreetLogic.PlayerGO)
            {
                Headliner.CMStreetLogic.PlayerGO.GetComponent<Headliner.CMStreetNPC>().RotateToIncremental(_MirrorGO.transform.position);
            }
            else
            {
                Headliner.CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false);
                _FinishedRotating = true;
            }
        }
    }
}
