/*
 * Runs a timed, step-based tutorial overlay that points UI templates at world objects. Awake hides
 * every template and fills in a missing canvas or camera. OnGameStart destroys the whole object
 * unless tutorials are enabled and the current day matches _ShowOnDay. Each OnGameUpdate re-aligns
 * and bobs the active element, then calls OnTutorialUpdate only when no step switch is pending.
 * Subclasses drive the flow with SpawnTemplate, Clear and AdvanceStep, all timed by the scene
 * logic's pausable scene time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Headliner {
public class CMTutorialBase : CMBaseBehaviour {
	// Templates
	[Header("Templates")]
	public GameObject _TemplateLeftArrowText;
	public GameObject _TemplateRightArrowText;
	public GameObject _TemplateUpArrowText;
	public GameObject _TemplateText;
	public GameObject _TemplateTextOnObject;

	// Reference
	[Header("Optional World References")]
	public Canvas _Canvas;
	public Camera _Camera;

	// Showing
	[Header("Settings")]
	public int _ShowOnDay; // -1 = always show, 0 = on start, 1 = on one, 2 = on two, ..

	// Behavior Settings
	public float _StartDelay = 2f;
	public float _BobAmount = 0.02f;
	public float _BobSpeed = 1f;
	public float _FadeTime = 0.5f;
	public float _TextShowDuration = 4f;

	// What to show where
	protected GameObject _ActiveElement;
	protected GameObject _DisappearingElement;

	protected GameObject _PanelTarget;

	// Tutorial Logic
	protected int _Step = 0;
	protected float _StepTime = 0f;
	/// <summary>
	/// A value of -1 means no step switch is pending; OnGameUpdate tests for exactly -1.
	/// </summary>
	protected float _StepSwitchAtTime = -1f;

	protected virtual void OnTutorialUpdate () {}

	public override void Awake() {
		base.Awake();

		// Disable all
		this._TemplateLeftArrowText.SetActive(false);
		this._TemplateRightArrowText.SetActive(false);
		this._TemplateText.SetActive(false);
		this._TemplateUpArrowText.SetActive(false);
		this._TemplateTextOnObject.SetActive(false);

		if (this._Canvas == null) {
			this._Canvas = GetComponent<Canvas>();
		}

		if (this._Camera == null) {
			this._Camera = Camera.main;
		}
	}

	public override void OnGameStart () {
		base.OnGameStart();

		CMScenarioVars tSV = CMScenarioProgress.Get().Vars;

		// If we should NOT show this tutorial at all, lets delete ourselves
		if (!tSV._EnableTutorial || (this._ShowOnDay >= 0 && tSV._CurrentDay != this._ShowOnDay) ) {
			DestroyImmediate(gameObject);
			return;				
		}
	}

	public override void OnGameUpdate () {
		base.OnGameUpdate();

		// SceneTimeDelta is zero while the game is paused, so step time freezes with it.
		this._StepTime += CMSceneLogic.Get().SceneTimeDelta;

		// Update the Panel Display
		if (this._ActiveElement) {
			this.AlignActiveElementToTarget();

			// Keeps the sign of the x scale, so a template mirrored with negative x stays
			// mirrored. With _BobAmount 0.02 the scale swings between 0.98 and 1.02.
			float tScaleDirection = (this._ActiveElement.transform.localScale.x < 0f ? -1 : 1);
			// Bobbing of active element
			float tBobScale = 1f + Mathf.Sin(CMSceneLogic.Get().SceneTime * this._BobSpeed) * this._BobAmount;
			this._ActiveElement.transform.localScale = new Vector3(tBobScale * tScaleDirection, tBobScale, tBobScale);
		}

		// Implements Step Advancement Timer
		if (this._StepSwitchAtTime != -1f) {
			// The step advances once and the timer is cleared; until then, returning early skips
			// OnTutorialUpdate entirely.
			if (CMSceneLogic.Get().SceneTime > this._StepSwitchAtTime) {
				// Step advancement timer up!
				this._Step++;
				this._StepSwitchAtTime = -1f;
				this._StepTime = 0f;
			} else {
				// Leave Update, don't call OnTutorialUpdate, still waiting for the step advancement
				return;
			}
		}

		// Fire Up-Call
		this.OnTutorialUpdate();
	}

	/// <summary>
	/// Any current active element is overwritten without a fade; only Clear moves it into the
	/// disappearing slot.
	/// </summary>
	protected GameObject SpawnTemplate(GameObject inTemplate, GameObject inTarget, string inText) {
		// Instantiate and set arrow text
		GameObject tSpawn = Instantiate(inTemplate, this.transform);

		// Set text if available
		if (!string.IsNullOrEmpty(inText)) {
			// Looks for a child named "Text", trying a legacy Text component first and a
			// TextMeshPro one second.
			Text tTextComp = K.Unity.GetChildComponentRecursive<Text>(tSpawn, "Text");
			if (tTextComp) {
				tTextComp.text = inText;
			} else {
				TMPro.TextMeshProUGUI tMeshComp = K.Unity.GetChildComponentRecursive<TMPro.TextMeshProUGUI>(tSpawn, "Text");
				if (tMeshComp) {
					tMeshComp.SetText(inText);
				}
			}
		}

		this._PanelTarget = inTarget;
		this._ActiveElement = tSpawn;
		tSpawn.SetActive(true);
		this.AlignActiveElementToTarget();

		// Fade In Animation
		this._ActiveElement.GetComponent<CanvasGroup>().alpha = 0f;
		// The template needs a CanvasGroup. iTween calls UpdateActiveElementAlpha on this object
		// with values from 0 to 1 over _FadeTime.
		iTween.ValueTo(tSpawn.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", this._FadeTime, "onupdatetarget", this.gameObject, "onupdate", "UpdateActiveElementAlpha"));

		return tSpawn;
	}

	// from, to, time, onupdatetarget, onupdate
	public void UpdateActiveElementAlpha(float inValue) {
		if (this._ActiveElement) {
			this._ActiveElement.GetComponent<CanvasGroup>().alpha = inValue;
		}
	}

	public void UpdateDisappearingElementAlpha(float inValue) {
		if( this._DisappearingElement ) {
			this._DisappearingElement.GetComponent<CanvasGroup>().alpha = inValue;
		}
	}

	protected void AlignActiveElementToTarget() {
		if (this._ActiveElement && this._PanelTarget) {
			this.AlignElementToObject(this._ActiveElement, this._PanelTarget);
		}
	}

	/// <summary>
	/// Only one fading element is kept, so one still fading out is destroyed at once when Clear
	/// runs again.
	/// </summary>
	protected void Clear() {
		if (this._DisappearingElement) {
			Destroy(this._DisappearingElement);
		}

		// Move active element to disappearing element and play fade out animation
		if (this._ActiveElement) {
			this._DisappearingElement = this._ActiveElement;

			// Fade out to alpha 0...
			iTween.ValueTo(this._DisappearingElement.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", this._FadeTime, "onupdatetarget", this.gameObject, "onupdate", "UpdateDisappearingElementAlpha"));
			this._ActiveElement = null;
		}
		this._PanelTarget = null;
	}

	protected void AlignElementToObject(GameObject inUI, GameObject inTarget) {
		// align screen position
		RectTransform tCanvasRect = this._Canvas.GetComponent<RectTransform>();
		// Maps the 0..1 viewport point onto the canvas size with the centre at zero, so viewport
		// (0.75, 0.5) on a 1920x1080 canvas gives (480, 0).
		Vector2 ViewportPosition = this._Camera.WorldToViewportPoint(inTarget.transform.position);
		Vector2 WorldObject_ScreenPosition = new Vector2(
			((ViewportPosition.x * tCanvasRect.sizeDelta.x) - (tCanvasRect.sizeDelta.x * 0.5f)),
			((ViewportPosition.y * tCanvasRect.sizeDelta.y) - (tCanvasRect.sizeDelta.y * 0.5f)));

		inUI.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;		
	}

	protected void AdvanceStep(float inDelay = 0.5f) {
		this._StepSwitchAtTime = CMSceneLogic.Get().SceneTime + inDelay;
		// _StepTime is reset to zero once the delayed switch fires in OnGameUpdate.
		this._StepTime = CMSceneLogic.Get().SceneTime;
	}

	protected string GetTextIDAndPrepare(string inTextID) {
		string tFullText = CTextTable.Get(inTextID);

		// Looks up the text by ID, then runs it through the text preparer with the "Tutorial"
		// context.
		return CTextPreparer.Get().Prepare(tFullText, "Tutorial");
	}
}

}
