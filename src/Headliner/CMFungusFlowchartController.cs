/*
 * Drives one Fungus conversation object and keeps shared static state about all of them. OnEnable
 * raises a live counter, marks this object as the current conversation, and finds or creates the
 * stage; OnDisable undoes the counter and the current mark. Awake disables the Flowchart, and
 * Start verifies scripts and switches audio before enabling it, so Fungus runs only after setup.
 * OnFungusFinished restores audio, broadcasts the end, and schedules destruction after the
 * fade-out. The stage controller polls IsFungusPlaying to decide when to fade itself out.
 */
using UnityEngine;
using Fungus;

namespace Headliner
{
    /// <summary>
    /// This goes on our Fungus system entities, which get loaded / destroyed as Fungus runs.
    /// </summary>
    public class CMFungusFlowchartController : CMBaseBehaviour
	{
		/// <summary>
		/// Cleared only by OnDisable or ActualDestroy, and only when it still refers to that same
		/// object.
		/// </summary>
		protected static CMFungusFlowchartController sCurrentConvo; // the last hit convo that is either running or fading out
		/// <summary>
		/// Raised in OnEnable and lowered in OnDisable. A negative value is logged as an error.
		/// </summary>
		protected static int _LiveFungiCounter;

        public bool _DisableOnFinished;
        public bool _SetSpeakerFacePlayer;

		public static CMFungusFlowchartController CurrentConvo { get { return sCurrentConvo; } }
        /// <summary>
        /// Strips Unity's instantiation suffix, so "Intro(Clone)" becomes "Intro". Returns null
        /// when no conversation is current.
        /// </summary>
        public static string CurrentConvoNameForTextPreparer { get { return (sCurrentConvo == null) ? null : sCurrentConvo.gameObject.name.Replace("(Clone)", string.Empty); } }

		public static bool IsFungusPlaying()                {   return _LiveFungiCounter > 0 || sCurrentConvo != null; }
		// tells us that a fungus is still visible even though none are running
		public static bool IsFungusPlayingOrFadingOut()
		{
			// Also true while a stage exists, which lasts through its fade-out until it destroys
			// itself.
			return (_LiveFungiCounter > 0 || sCurrentConvo != null || CMFungusEnvironmentController.Exists());
		}
        //
        // Instanced / Unity side
        //
        protected Flowchart _myFlowchart;
		public bool			_DestroyOnFinished = true;
        public bool         _ParseTags = true; // ack, disabled for now
        public bool         _Verify = true;
		public bool			_SetSpeakerGOInNodes = true;
        protected GameObject _SpeakerGO;
        public GameObject   SpeakerGO                   { get { return _SpeakerGO; } }

		public float _FadeOutTime = 1;
		public bool _ShowMoney = true;

		[Header("Fungus Stage")]
		public CMFungusEnvironmentController   _FungusStage;
		/// <summary>
		/// An inactive stage created ahead of time, handed over in OnEnable when no live stage is
		/// found.
		/// </summary>
		protected CMFungusEnvironmentController _CachedFungusStage;

		public AudioClip _MusicClip;
		public AudioClip _AmbianceClip;

		[Header("Audio")]
		public bool _PlayMusicClip = true;
		public bool _SilenceAmbiance = true;
		public bool _PlayAmbianceClip = true;

		[Header("Camera")]
		public bool		_CameraCustomOffset;
		public Vector3	_CameraOffset = Vector3.zero;
		public float	_CameraZoomMul = 1;

		public override void    Awake()
		{
			base.Awake();
			_myFlowchart = K.Unity.GetThisOrChildComponentRecursive<Flowchart>(gameObject);
			// Kept off so the Flowchart cannot run before Start has verified scripts and set the
			// audio.
			_myFlowchart.enabled = false;

			// Pre-cache another environment
			if (Globals.sCfg.GetBool("STREET.FungusEnvironmentPrecache", false))
			{	_CachedFungusStage = Instantiate(CMScenarioInfo.Get()._FungusStagePrefab).GetComponent<CMFungusEnvironmentController>();
				_CachedFungusStage.gameObject.SetActive(false);
			}
		}

        public override void		Start()
		{
			base.Start();

            // Verify std output
            if (_Verify)
            {
                // Only condition and script commands from this project are checked. The label
                // passed to VerifyScript names the flowchart, the block and the script text so a
                // failure can be located.
                Command[] commands = _myFlowchart.GetComponents<Command>();
                foreach (Command c in commands)
                {
					string scriptText = null;
					if (c is Headliner.FungusOp.FungusScenarioVarCondition) scriptText = (c as Headliner.FungusOp.FungusScenarioVarCondition).ConditionText;
					else if (c is Headliner.FungusOp.FungusScenarioVarScript) scriptText = (c as Headliner.FungusOp.FungusScenarioVarScript).ScriptText;

					if (!string.IsNullOrEmpty(scriptText))
					{	CScriptEvaluator.Get().VerifyScript(scriptText, "Fungus Flowchart [" + ((gameObject == null) ? "NULL GameObject" : gameObject.name) + "] Block [" + ((c.ParentBlock == null) ? "NULL BLOCK" : c.ParentBlock.BlockName) + "] Script [" + scriptText + "]");
					}
                }
            }

			// Change music
			if (_PlayMusicClip && _MusicClip != null)
			{
				// Music changes only when a clip is assigned.
				Headliner.Audio.CMSceneMusicController.ChangeMusic(_MusicClip);
			}
			// A new ambiance clip takes priority; silencing happens only when no ambiance clip is
			// played.
			if (_PlayAmbianceClip && _AmbianceClip != null)
			{
				Headliner.Audio.CMSceneMusicController.ChangeAmbiance(_AmbianceClip);
			}
			else
			if (_SilenceAmbiance)
			{
				Headliner.Audio.CMSceneMusicController.StopAmbiance();
			}

			// Enabled last, after verification and audio setup.
			_myFlowchart.enabled = true;

            // Broadcast messages
            K.Unity.BroadcastAll<CMFungusFlowchartController>("MsgOnFungusStarted", this, SendMessageOptions.DontRequireReceiver);
		}

		public override void OnGameStart()
		{
			base.OnGameStart();
			// hey, we just started?
			K.Unity.BroadcastAll<CConvoMessageParams>("MsgFungusConvoStarted", new CConvoMessageParams(this, this._SpeakerGO), SendMessageOptions.DontRequireReceiver);
		}

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			// Hack to face player
			if (_SpeakerGO && _SetSpeakerFacePlayer && CMStreetLogic.PlayerGO)
			{	var character = _SpeakerGO.GetComponent<CMStreetNPC>();
				if (character) character.RotateToPlayerIncremental();				
			}
		}

        /// <summary>
        /// A null argument is ignored and the previous speaker is kept.
        /// </summary>
        public void     SetSpeakerGO(GameObject inGameObject)
        {	if (inGameObject != null)
            {	_SpeakerGO = inGameObject;
				if (_SetSpeakerGOInNodes)
				{	var animator = K.Unity.GetThisOrChildComponentRecursive<Animator>(inGameObject);
					if (animator)
					{	var animatorNodes = gameObject.GetComponents<PlayAnimState>();
						foreach (var n in animatorNodes)
						{
							n.SetAnimatior(animator);
						}
					}
				}
				if (_SetSpeakerFacePlayer && CMStreetLogic.PlayerGO != null)
				{	var brain = inGameObject.GetComponent<Headliner.AI.CMStreetCompAIBrain>();
					if (brain)
					{
						// Switches the speaker's AI to idle and makes it watch the player for
						// certain, with a chance of 1.
						var aiIdle = brain.GetComponent<Headliner.AI.CMStreetAI_Idle>();
						if (aiIdle)
						{
							aiIdle.SetWatchPlayer(true);
							aiIdle._SetWatchPlayerChance = 1;
							brain.ChangeState(aiIdle);
						}
					}
				}
            }
        }

        public virtual void     OnFungusFinished()
        {
			// Restore Music
			if (_PlayMusicClip && _MusicClip != null)
			{	Headliner.Audio.CMSceneMusicController.PlayNextMusic();
			}
			// Ambiance restarts when it was changed or silenced at start.
			if (_PlayAmbianceClip && _AmbianceClip != null || _SilenceAmbiance)
			{	Headliner.Audio.CMSceneMusicController.PlayAmbiance();
			}

			// Destroy to wind down Fungus Stage
            if (_DestroyOnFinished)
            {		
				// The delay lets the stage fade out first; ActualDestroy then clears the current
				// conversation.
				Invoke("ActualDestroy", _FadeOutTime);
            }
			if (_DisableOnFinished)
			{	gameObject.SetActive(false);
			}

			// Broadcast messages
			K.Unity.BroadcastAll<CConvoMessageParams>("MsgFungusConvoEnded", new CConvoMessageParams(this, this._SpeakerGO), SendMessageOptions.DontRequireReceiver);

            // Cleared after the broadcast so the receivers still get the speaker.
            _SpeakerGO = null;
        }
        private void  ActualDestroy()
        {
            if (sCurrentConvo == this)
            {   sCurrentConvo = null;
            }
            Destroy(gameObject);
        }
        //
        // Monobehaviour
        //

        public override void OnEnable()
		{
			base.OnEnable();
			// Only warns; the new conversation still becomes current.
			if (sCurrentConvo != null)
			{	K.Log.Warn("Fungi convo started [" + gameObject.name + "] while another is still playing [" + sCurrentConvo.gameObject.name + "], ack!?");
			}
			_LiveFungiCounter += 1;
			sCurrentConvo = this;

			// The stage is found in this order: an assigned one, the existing one (unless that is
			// the inactive precached one), the precached one, then a new copy of the scenario prefab.
			if (_FungusStage == null)
			{	_FungusStage = (CMFungusEnvironmentController.Get() != _CachedFungusStage) ? CMFungusEnvironmentController.Get() : null;
				if (_FungusStage == null)
				{
					if (_CachedFungusStage)
					{	_FungusStage = _CachedFungusStage;
						_FungusStage.gameObject.SetActive(true);
						// Cleared so the precached stage is handed over only once.
						_CachedFungusStage = null;
					}
					else
					if (CMScenarioInfo.Get()._FungusStagePrefab)
					{	_FungusStage = Instantiate(CMScenarioInfo.Get()._FungusStagePrefab).GetComponent<CMFungusEnvironmentController>();
					}
				}
			}
		}

		public override void OnDisable()
		{
			base.OnDisable();
			if (sCurrentConvo == this)
			{	sCurrentConvo = null;
			}
			// Lowered even when this object is no longer current, matching the raise in OnEnable.
			_LiveFungiCounter += -1;

			// Detach the stage reference
			_FungusStage = null;

			if (_LiveFungiCounter < 0)
			{   LogErrorOnce("ACK live fungi counter went below 0, wtf?");
			}
        }

		public void SetCameraCustomOffsetOn(bool inSet) { _CameraCustomOffset = inSet; }
		public void SetCameraCustomOffset(Vector3 inOffset) { _CameraOffset = inOffset; }

		/// <summary>
		/// Payload for the start and end broadcasts, carrying the controller and its speaker.
		/// </summary>
		public class CConvoMessageParams
		{
			public CMFungusFlowchartController _Controller;
			public GameObject _SpeakerGO;
			public CConvoMessageParams(CMFungusFlowchartController inController, GameObject inSpeakerGO)					{   _Controller = inController; _SpeakerGO = inSpeakerGO; }
		}
	}
}
