using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Headliner {

/// <summary>
/// Per-scene controller and singleton. Update holds back OnGameStart and OnGameUpdate until
/// IsReady() holds, then calls OnGameStart exactly once. After that it runs the game logic each
/// frame.
/// </summary>
public class CMSceneLogic : MonoBehaviour {
	public static CMSceneLogic sInstance;

	// Should the Flowchart to ask how to treat scene ScenarioInfo-dependencies?
	public bool _RequireScenarioInfo = true;

	// Fade in on start anyway?
	public bool _FadeInOnStart = true;

	// Fade out on scene end?
	public bool _FadeOutOnEnd = true;

	// Set the scene to ready?
	protected bool _IsReady;
	private bool _HasCalledGameStart;
	public bool _SetAsReady;

	// Pausable?
	[Header("Pause")]
	public bool _AllowPauseMenu = false;
	public GameObject _PauseMenuPrefab = null;

	// Scene Switching
	[Header("Scene Transition")]
	public GameObject _ScreenFaderPrefab = null;
	public string _NextScene;
	public bool _UseSceneLoader = true;

	// Scene Preloading
	[Header("Scene PreLoading")]	
	public bool _PreloadNextScene = false;
	protected string _ScenePreloaded;
	private AsyncOperation _SceneAsyncLoad;

	/// <summary>
	/// When _RequireScenarioInfo is set, the scene also counts as not ready while CMScenarioInfo is
	/// missing or not ready.
	/// </summary>
	public static bool IsReady() {
		return sInstance != null && sInstance._IsReady
			&& (!sInstance._RequireScenarioInfo || (CMScenarioInfo.Get() != null && CMScenarioInfo.Get().IsReady));
	}

	// Input kill for frames at scene start
	protected int _BlockPlayerInputFrameCounter = 0;
	/// <summary>
	/// This sets the counter rather than adding to it, so a shorter request overrides a longer one.
	/// LateUpdate counts it down once per frame.
	/// </summary>
	public void BlockPlayerInputThisFrame(int inFrameCount = 1) {
		this._BlockPlayerInputFrameCounter = inFrameCount;
	}

	protected CMScreenFader _ScreenFader = null;

	public CMScreenFader ScreenFader {
		get { return this._ScreenFader; }
	}


	private bool _WantsToSwitchScene;
	protected bool _LoggedPreloadWaitingMessage = false;

	protected float _SceneTime = 0f;
	protected float _SceneTimeDelta = 0f;

	/// <summary>
	/// With no scene logic present this reports true, so callers treat scenes without a controller
	/// as paused.
	/// </summary>
	public static bool IsGamePaused {
		get {
			// consider the game paused if there is no scene logic ... (e.g. main menu)
			return (CMSceneLogic.Get() == null ? true : CMSceneLogic.Get()._IsGamePaused);
		}
	}

	public float EngineTime {
		get { return Time.time; }
	}
	public float EngineTimeDelta {
        get { return Time.unscaledDeltaTime; }	// during transitions we can have timeScale = 0...
	}
	public float SceneTime {
		get { return this._SceneTime; }
	}
	public float SceneTimeDelta {
		get { return this._SceneTimeDelta; }
	}

	protected bool _IsGamePaused = false;
	public void PauseGame() {
		this._IsGamePaused = true;
	}
	public void UnpauseGame() {
		this._IsGamePaused = false;
	}

	public static CMSceneLogic Get() {
		return sInstance;
	}

	/// <summary>
	/// A second instance removes only its own component, not its GameObject. The first registered
	/// instance stays the singleton.
	/// </summary>
	public virtual void Awake() {
		// perform singleton check
		if (sInstance != null) {
			// Destroy ourselves - there can be only one
			DestroyImmediate(this);
			return;
		}

		sInstance = this;

		// instantiate a screen fader prefab if any is set
		if (this._ScreenFaderPrefab != null) {
			// The fader is spawned as a separate root object. It is kept even when fade-in is off
			// so that FadeOutAndTransitionToNext can still fade to black.
			this._ScreenFader = GameObject.Instantiate(this._ScreenFaderPrefab).GetComponent<CMScreenFader>();

			// disable if no fade in wanted
			if (!this._FadeInOnStart) {
				this._ScreenFader.enabled = false;
			}
		}
	}

	public virtual void OnDestroy() {
		// singleton reset
		if (sInstance == this) {
			sInstance = null;
		}
	}

	public virtual void Start() {
		if (this._SetAsReady) {
			this._IsReady = true;
		}
	}

	public virtual void Update() {
		// This only logs once when a preload completes. The flag is shared with the "waiting"
		// message below, so at most one of the two messages appears.
		if (this._SceneAsyncLoad != null) {
			if (this._SceneAsyncLoad.isDone) {
				if (!this._LoggedPreloadWaitingMessage) {
					this._LoggedPreloadWaitingMessage = true;
					K.Log.Msg("Scene " + this._PreloadNextScene + " preload finished!");
				}
			}
		}

		// Check scene switching
		if (this._WantsToSwitchScene) {
			// Killed by flowchart? or wants to switch scene?

			if (this._PreloadNextScene && this._ScenePreloaded == this._NextScene) {
				// With preloading, the scene becomes active only once the async load has loaded
				// (held back, it stops at 0.9). Until then this branch runs every frame and blocks
				// all game updates. A scene not preloaded (or another one) takes the regular path.
				if (this._SceneAsyncLoad != null) {
					if (this._SceneAsyncLoad.progress >= 0.9f) {
						this._SceneAsyncLoad.allowSceneActivation = true;
					} else {
						if (!this._LoggedPreloadWaitingMessage) {
							this._LoggedPreloadWaitingMessage = true;
							K.Log.Msg("Switching to Scene " + this._PreloadNextScene + ", waiting on PreLoad to finish...");
						}
						// Still waiting for the Pre-Load to finish
					}
				} else {
					// error, trying to switch to set, BUT pre-loading is null
					K.Log.Error("Trying to Load Scene " + this._NextScene + " BUT pre-loading is NULL!");
				}
			} else {
				// no pre-loading, just regular
				if ( this._UseSceneLoader )
				{
					// This branch does not check _NextScene for empty, unlike the direct
					// SceneManager path below.
					CSceneLoader.LoadScene( this._NextScene );
				}
				else if( !string.IsNullOrEmpty( this._NextScene ) )
				{
					K.Log.Msg( "Loading Next Scene: " + this._NextScene );
					SceneManager.LoadScene( this._NextScene );
				}
				else
				{
					// No scene to load
					K.Log.Error( "Loading Next Scene, but no next scene was passed in!" );
				}
			}

			// Once a switch is requested, the rest of Update never runs again in this scene.
			return;
		}

		// Scene fully ready?
		if (!IsReady()) {
			// still waiting on stuff
			return;
		}

		// If we have not called GameStart, do it...
		if (!this._HasCalledGameStart) {
			// The first ready frame is spent on OnGameStart alone. Scene time and OnGameUpdate
			// start on the next frame.
			this._HasCalledGameStart = true;

			// fire ze missiles!
			this.OnGameStart();

			// done with update
			return;
		}

		if (!this._IsGamePaused) {
			// SceneTime only advances while unpaused, so timers based on it freeze during the
			// pause menu.
			this._SceneTime += Time.deltaTime;
			this._SceneTimeDelta = Time.deltaTime;
		} else {
			this._SceneTimeDelta = 0f;
		}

		// game is running, check pause menu input
		if (this._AllowPauseMenu && !CMFungusFlowchartController.IsFungusPlaying() && Inputter.GetButtonUp_Pause()) {
			// Do not permit the pause menu if the shop screen is visible!
			bool tPermitPauseMenu = true;
			// Only root objects of this scene are scanned, matched by name prefix. Any open shop
			// or namer screen blocks the pause menu.
			GameObject[] tRootGos = gameObject.scene.GetRootGameObjects();
			foreach (GameObject tGo in tRootGos )
			{
				if (tGo.name.StartsWith("HeadlinerEp2ShopScreen"))
				{
					tPermitPauseMenu = false;
				}
                if (tGo.name.StartsWith("uiDogNamer"))
                {
                    tPermitPauseMenu = false;
                }
            }

			if (tPermitPauseMenu == true)
			{
				this.ShowPauseMenu();
			}
		}

		// Call scene logic update
		this.OnGameUpdate();

		// Check scene pre-loading
		if (this._PreloadNextScene) {
			// the Pre-Loading is a major cause of asset corruptions right now, so we can't use it for the release
			if (Globals.sCfg.GetBool("ENGINE.ScenePreloadEnable", false)) {
				// The comparison with _ScenePreloaded stops the coroutine from being restarted
				// every frame for the same target.
				if (this._ScenePreloaded != this._NextScene) {
					StartCoroutine(PreloadScene());
				}
			}
			else
			{
				// When the config flag is off, preloading is switched off for the rest of this
				// scene. A later switch then takes the regular load path.
				this._PreloadNextScene = false;
			}
		}
	}

	/// <summary>
	/// The counter goes down to -1 and stays there.
	/// </summary>
	public virtual void LateUpdate() {
		// keep dropping the block count down
		if (this._BlockPlayerInputFrameCounter >= 0) {
			this._BlockPlayerInputFrameCounter--;
		}
	}

	public virtual void ShowPauseMenu() {
		// Check if we should show the pause menu
		if (this._PauseMenuPrefab && !this._IsGamePaused && !CMFungusFlowchartController.IsFungusPlaying()) {
			this._IsGamePaused = true;

			// instantiate the pause menu and let it do the work
			Instantiate(this._PauseMenuPrefab);
		}
	}

	public virtual void OnPauseMenuResuming() {
		// we can unpause now
		this._IsGamePaused = false;
	}

	/// <summary>
	/// An empty or null name keeps the previously configured _NextScene. The switch is delayed by
	/// the fade duration, or happens on the next Update if there is no fade.
	/// </summary>
	public virtual void FadeOutAndTransitionToNext(string inSceneName = null) {
		// remember the scene to transition to
		if (!string.IsNullOrEmpty(inSceneName)) {
			this._NextScene = inSceneName;
		}

		// fade out the screen if we should
		float tSwitchDelay = 0f;
		if (this._ScreenFader && this._FadeOutOnEnd) {
			this._ScreenFader.FadeToBlack();
			tSwitchDelay = this._ScreenFader._FadeDuration;
		}

		// switch to the new scene after the fade is completed
		this.Invoke("SwitchToNextScene", tSwitchDelay);

		// Broadcast MsgSceneFadingOut with fade out time
		K.Unity.BroadcastAll("MsgSceneFadingOut", tSwitchDelay, SendMessageOptions.DontRequireReceiver);
	}

    public void TransitionToNextImmediately(string inSceneName = null)
    {
        // remember the scene to transition to
        if (!string.IsNullOrEmpty(inSceneName))
        {
            this._NextScene = inSceneName;
        }

        // switch to the new scene immediately
        SwitchToNextScene();
    }

    /// <summary>
    /// The load starts with activation held back. Update releases it once progress reaches 0.9 and a
    /// switch has been requested.
    /// </summary>
    private System.Collections.IEnumerator PreloadScene() {
		if (this._NextScene == string.Empty || this._NextScene == null) {
			yield break;
		}

		this._ScenePreloaded = this._NextScene;
		this._SceneAsyncLoad = SceneManager.LoadSceneAsync(this._NextScene);
		this._SceneAsyncLoad.allowSceneActivation = false;

		K.Log.Msg("Scene " + this._NextScene + " Preloading!");
		yield return this._SceneAsyncLoad;
    }

	/// <summary>
	/// This only flags the switch. The actual load happens in the next Update, so it is never
	/// triggered from inside another callback.
	/// </summary>
	protected void SwitchToNextScene() {
		this._WantsToSwitchScene = true;
	}

	public virtual void OnGameStart () {}
	public virtual void OnGameUpdate () {}
}

}
