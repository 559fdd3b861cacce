/*
 * Runs the first street visit and its ending sequence. OnGameStart destroys the object when the
 * scenario day is already 0 or higher, and otherwise places the player, starts the music, sets the
 * next scene and hides the overlay. OnGameUpdate fades in and sways the move arrow, drives the
 * static overlay and its sound during the ending, and slows the player. Entering the end trigger
 * schedules, through Invoke, the slowdown, a cut to black and the scene change, and starts a chain
 * of crowd spawns.
 */
using EazyTools.SoundManager;
using Headliner;
using Headliner.AI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
namespace HeadlinerEp2 {
	public class CMHeadlinerEp2StreetGameIntro : CMBaseBehaviour {
		[Header("World Refs")]
		public GameObject _PlayerSpawn;
		public SpriteRenderer _MoveArrow;
		public AudioClip _Music;
		public GameObject _ObjectToEnable;
		public GameObject[] _ObjectsToDestroy;
		[Header("Ending")]
		public string _NextScene;
		public AudioClip _sfxEndingDunDun;
		[Header("Ending: Crowd")]
		public GameObject _EndingCrowdPersonTemplate;
		/// <summary>
		/// Counts spawns so far, which both caps the chain and picks which spawns get dialogue.
		/// </summary>
		protected int _EndingCrowdSpawnCount = 0;
		public string[] _EndingDialogueLines;
		public AudioClip _EndingCrowdStaticSfx;
		public CanvasGroup _EndingCrowdOverlayCanvas;
		protected EazyTools.SoundManager.Audio _EndingCrowdStaticSfxSpawned;
		[Header("Settings")]
		public float _MoveArrowFadeDelay = 2;
		public float _MoveArrowFadeTime = 1;
		public float _MoveArrowSwaySpeed = 1;
		public float _MoveArrowSwayDist = 0.5f;
		public float _EndingCrowdSpawnDistance = 30;
		public int _EndingCrowdSpawnMax = 40;
		/// <summary>
		/// Stays at -1 until the ending starts, because the update only treats positive values as
		/// started.
		/// </summary>
		protected float _EndingCrowdStartTime = -1;
		public float _EndingCrowdSpawnDelay = 0.05f;
		public int _EndingDialogueSpeakerCountOffset = 4;
		public float _EndingDialogueTriggerDistance = 5;
		public float _EndingCrowdBlockPlayerInputDelay = 4;
		public float _EndingCrowdStaticFadeInDelay = 4;
		public float _EndingCrowdStaticFadeOutDelay = 16;
		public float _EndingCrowdCutToBlackDelay = 7;
		public float _EndingStaticDisappearDuration = 0.5f;
		public float _EndingCrowdNextSceneDelay = 4;
		[Header("Ending: PlayerSlowDown")]
		public float _PlayerSlowDownAcceleration = 0.5f;
		/// <summary>
		/// Set by BlockPlayerInput; while positive, the player's speeds drop every frame.
		/// </summary>
		protected float _SlowPlayerDownStartTime = -1;
		protected float _GameStartTime;
		protected GameObject _PlayerGO;
		protected NavMeshAgent _PlayerNavMeshAgent;
		protected CMStreetAI_Player _PlayerAI;
		protected bool _HasCutToBlack;
		protected float _NextPlayScreamTime = -1;
		protected bool _HasTriggeredEnding = false;
		public override void OnGameStart() {
			base.OnGameStart();
			_GameStartTime = Headliner.CMStreetLogic.Get().SceneTime;
			//If we've been in the street before, don't go through the intro!
			if (CMHeadlinerEp2ScenarioProgress.Get().Vars._CurrentDay >= 0) {
				Destroy(this.gameObject);
				return;
			}
			if (_ObjectToEnable) { _ObjectToEnable.SetActive(true); }
			_PlayerGO = CMStreetLogic.PlayerGO;
			_PlayerNavMeshAgent = _PlayerGO.GetComponent<NavMeshAgent>();
			_PlayerAI = _PlayerGO.GetComponent<CMStreetAI_Player>();
			if (_PlayerSpawn) { Headliner.CMStreetLogic.Get().TeleportPlayerTo(_PlayerSpawn); }
			for (int i = 0; i < _ObjectsToDestroy.Length; i++) { if (_ObjectsToDestroy[i]) { Destroy(_ObjectsToDestroy[i]); } }
			if (_Music) {
				Headliner.Audio.CMSceneMusicController.Get().PlayListChange(_Music); 
				Headliner.Audio.CMSceneMusicController.ChangeMusic(_Music);
			}
			if (CMStreetLogic.Get() && !string.IsNullOrEmpty(_NextScene)) {
				CMStreetLogic.Get()._NextScene = _NextScene;
				CMStreetLogic.Get()._UseSceneLoader = false;
			}
			if (_MoveArrow) { _MoveArrow.color = new Color(1, 1, 1, 0); }
			if (_EndingCrowdOverlayCanvas) {
				_EndingCrowdOverlayCanvas.alpha = 0;
				_EndingCrowdOverlayCanvas.gameObject.SetActive(false);
			}
		}
		public override void OnGameUpdate() {
			base.OnGameUpdate();
			float gameTime = CMStreetLogic.Get().SceneTime - _GameStartTime;
			if (_MoveArrow) {
				// Alpha rises linearly after the delay: with delay 2 and fade 1, the arrow is
				// hidden until 2 s and fully shown at 3 s.
				float arrowAlpha = Mathf.Clamp((gameTime - _MoveArrowFadeDelay) / _MoveArrowFadeTime, 0, 1);
				_MoveArrow.color = new Color(1, 1, 1, arrowAlpha);
				// With speed 1 the sway completes a cycle every 2 seconds, moving up to 0.5 units
				// either side on local X.
				_MoveArrow.transform.localPosition = new Vector3(Mathf.Sin(gameTime * Mathf.PI * _MoveArrowSwaySpeed) * _MoveArrowSwayDist, _MoveArrow.transform.localPosition.y, _MoveArrow.transform.localPosition.z);
			}
			if (_EndingCrowdOverlayCanvas && _EndingCrowdStartTime > 0) {
				float endingGameTime = CMStreetLogic.Get().SceneTime - _EndingCrowdStartTime;
				if (endingGameTime < _EndingCrowdCutToBlackDelay) {
					_EndingCrowdOverlayCanvas.gameObject.SetActive(true);
					// The fade finishes at 80% of the window between fade-in delay and cut to
					// black: with 4 and 7, alpha runs from 0 at 4 s to 1 at 6.4 s.
					float endingOverlayAlpha = (endingGameTime - _EndingCrowdStaticFadeInDelay) / ((_EndingCrowdCutToBlackDelay - _EndingCrowdStaticFadeInDelay) * 0.8f);
					endingOverlayAlpha = Mathf.Clamp(endingOverlayAlpha, 0, 1);
					_EndingCrowdOverlayCanvas.alpha = endingOverlayAlpha;
					if (_EndingCrowdStaticSfx && endingOverlayAlpha > 0 && !_HasCutToBlack) {
						// The static sound is created on the first visible frame and follows the
						// overlay alpha; once alpha is nearly full, it and the music stop.
						if (endingOverlayAlpha < 0.99f) {
							if (_EndingCrowdStaticSfxSpawned == null) { _EndingCrowdStaticSfxSpawned = Headliner.Audio.CMSceneMusicController.PlaySFX(_EndingCrowdStaticSfx, null, true); }
							_EndingCrowdStaticSfxSpawned.SetVolume(endingOverlayAlpha);
						} else if (_EndingCrowdStaticSfxSpawned != null) {
							Headliner.Audio.CMSceneMusicController.StopAmbiance();
							Headliner.Audio.CMSceneMusicController.StopMusic();
							_EndingCrowdStaticSfxSpawned.fadeOutSeconds = 0.01f;
							_EndingCrowdStaticSfxSpawned.Stop();
							_EndingCrowdStaticSfxSpawned = null;
						}
					}
				}
			}
			if (_SlowPlayerDownStartTime > 0 && _PlayerAI) {
				float speedDrop = _PlayerSlowDownAcceleration * Headliner.CMStreetLogic.Get().SceneTimeDelta;
				// Both speeds fall by acceleration times frame delta and are clamped at zero, so
				// at 0.5 a speed of 2 reaches zero after 4 seconds.
				_PlayerAI._WalkSpeed = Mathf.Clamp(_PlayerAI._WalkSpeed - speedDrop, 0, 1000);
				_PlayerAI._RunSpeed = Mathf.Clamp(_PlayerAI._RunSpeed - speedDrop, 0, 1000);
			}
		}
		public void OnEndTriggerEntered(Collider inCol = null) {
			if (_HasTriggeredEnding) { return; }
			// Only the object tagged Player starts the ending, and the flag makes it run once.
			if (inCol.gameObject.tag == "Player") {
				_HasTriggeredEnding = true;
				_EndingCrowdStartTime = CMStreetLogic.Get().SceneTime;
				Invoke("BlockPlayerInput", _EndingCrowdBlockPlayerInputDelay);
				Invoke("CutToBlack", _EndingCrowdCutToBlackDelay);
				// The scene change comes _EndingCrowdNextSceneDelay after the cut: with the
				// defaults, slowdown at 4 s, black at 7 s and next scene at 11 s.
				Invoke("EndTheSceneBrah", _EndingCrowdCutToBlackDelay + _EndingCrowdNextSceneDelay);
				SpawnCrowdPerson();
			}
		}
		public void BlockPlayerInput() { _SlowPlayerDownStartTime = CMStreetLogic.Get().SceneTime; }
		/// <summary>
		/// Stops ambience, music and the static loop, then plays the ending sting if one is set.
		/// </summary>
		public void CutToBlack() {
			_HasCutToBlack = true;
			CMStreetLogic.Get().ScreenFader.FadeToBlack(0);
			Headliner.Audio.CMSceneMusicController.StopAmbiance();
			Headliner.Audio.CMSceneMusicController.StopMusic();
			if (_EndingCrowdStaticSfxSpawned != null) {
				_EndingCrowdStaticSfxSpawned.fadeOutSeconds = 0.01f;
				_EndingCrowdStaticSfxSpawned.Stop();
				_EndingCrowdStaticSfxSpawned = null;
			}
			if (_sfxEndingDunDun) {
				Headliner.Audio.CMSceneMusicController.StopMusic();
				Headliner.Audio.CMSceneMusicController.PlaySFX(_sfxEndingDunDun);
			}
		}
		public void EndTheSceneBrah() { Headliner.CMStreetLogic.Get().FadeOutAndTransitionToNext(); }
		protected void SpawnCrowdPerson() {
			_EndingCrowdSpawnCount++;
			if(_EndingCrowdPersonTemplate == null) { return; }
			GameObject person = Instantiate(_EndingCrowdPersonTemplate);
			// Each person appears _EndingCrowdSpawnDistance to the left or right of the player on
			// world X, picked by coin flip.
			Vector3 pos = CMStreetLogic.PlayerGO.transform.position + ((Random.Range(0, 2) == 0 ? 1 : -1) * new Vector3(_EndingCrowdSpawnDistance, 0, 0));
			person.transform.position = pos;
			person.SetActive(true);
			// Every Nth person gets chatter: with offset 4, spawns 4, 8, 12 and so on get ten
			// lines drawn at random, with repeats allowed.
			if (_EndingDialogueLines != null && _EndingDialogueLines.Length > 0 && _EndingCrowdSpawnCount % _EndingDialogueSpeakerCountOffset == 0) {
				string[] lines = new string[10];
				for (int l = 0; l < lines.Length; l++) { lines[l] = _EndingDialogueLines[Random.Range(0, _EndingDialogueLines.Length)]; }
				CMStreetChatterDialogue diagTrigger = CMStreetChatterDialogue.SpawnDialogue(lines, person);
				// Sets the dialogue trigger box width along X to _EndingDialogueTriggerDistance.
				diagTrigger.GetComponent<BoxCollider>().size = new Vector3(_EndingDialogueTriggerDistance, 5, 5);
			}
			// The method re-invokes itself, so with max 40 and delay 0.05 the crowd fills in about
			// two seconds.
			if (_EndingCrowdSpawnCount < _EndingCrowdSpawnMax) { Invoke("SpawnCrowdPerson", _EndingCrowdSpawnDelay); }
		}
	}
}
