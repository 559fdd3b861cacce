/*
 * A single stage canvas that frames Fungus conversations. Awake registers it as the only instance,
 * makes its menu dialog the active Fungus menu, and records where the black bars rest. OnGameStart
 * tweens the bars in and fades the canvas alpha up. Each update polls
 * CMFungusFlowchartController.IsFungusPlaying, and once nothing plays it tweens everything back
 * out and destroys itself after the fade-out time. iTween calls TweenBlackBarTop,
 * TweenBlackBarBottom and TweenCanvasAlpha by name, so they must stay public under those names.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Headliner
{
	/// <summary>
	/// Attached to our Environment Canvas that renders Fungus stuff on top of our scene.
	/// Holds important references we need for Fungus to work inside of our environment.
	/// </summary>
	public class CMFungusEnvironmentController : CMBaseBehaviour
	{
		/// <summary>
		/// Set in Awake and cleared in OnGameDestroy only while it still points to this object; Get
		/// returns null in between.
		/// </summary>
		protected static CMFungusEnvironmentController sInstance;

		[Header("Self References")]
		public Canvas _myCanvas;
		protected CanvasGroup _myCanvasGroup;

		public Graphic  _BlackBarTop;
		/// <summary>
		/// Pos0 is the layout position where the bar is shown.
		/// </summary>
		protected Vector2 _BlackBarTopPos0;
		/// <summary>
		/// Pos1 is the hidden position, offset by 30% of the canvas height.
		/// </summary>
		protected Vector2 _BlackBarTopPos1;
		public Graphic  _BlackBarBottom;
		protected Vector2 _BlackBarBottomPos0;
		protected Vector2 _BlackBarBottomPos1;
		public Graphic _BackgroundOverlay;

		public Fungus.SayDialog _SayDialogue;
		public Fungus.MenuDialog _MenuDialogue;

		public float _FadeInTime = 1;
		public float _FadeOutTime = 1;
		public bool _AutoFadeOutWhenDone = true;

		public static CMFungusEnvironmentController Get()						{   return sInstance; }
		public static bool                          Exists()                    {   return (sInstance != null); }

		public override void		Awake()
		{
			// A duplicate destroys itself before base.Awake runs, so it never initializes and the
			// first instance stays registered.
			if (sInstance != null)
			{	K.Log.Error ("Multiple Fungus Environments created!");
                DestroyImmediate(gameObject);
				return;
			}

			sInstance = this;

			base.Awake();

			// The canvas must carry a CanvasGroup, because TweenCanvasAlpha writes its alpha.
			_myCanvasGroup = _myCanvas.GetComponent<CanvasGroup>();
			// Default menu dialogue
			Fungus.MenuDialog.ActiveMenuDialog = _MenuDialogue;
			// Hidden until Fungus opens a menu through ActiveMenuDialog.
			_MenuDialogue.gameObject.SetActive(false);

			// Black bars
			// Hack -- offset bars by sizeof(canvas/3) because SetAsLastSibling doesn't really seem to work!
			float barOffset = _myCanvas.GetComponent<RectTransform>().rect.height;
			_BlackBarTopPos0 = _BlackBarTop.GetComponent<RectTransform>().anchoredPosition;
			// For example, a canvas 1080 high gives a hidden top bar at y = 324 and a hidden
			// bottom bar at y = -324.
			_BlackBarTopPos1 = new Vector2(0, barOffset * 0.3f);
			_BlackBarBottomPos0 = _BlackBarBottom.GetComponent<RectTransform>().anchoredPosition;
			_BlackBarBottomPos1 = new Vector2(0, -barOffset * 0.3f);

			// Bars start at their hidden positions only when they fade in; with no fade-in they
			// stay where the layout put them.
			if (_FadeInTime > 0)
			{
				_BlackBarTop.GetComponent<RectTransform>().anchoredPosition = _BlackBarTopPos1;
				_BlackBarBottom.GetComponent<RectTransform>().anchoredPosition = _BlackBarBottomPos1;
			}

			// Sound settings
			if (!Globals.sCfg.GetBool("AUDIO.ConversationBeepsEnable", true))
			{   var writerArr = K.Unity.GetChildComponentRecursiveAll<Fungus.WriterAudio>(gameObject);
				// Disables every WriterAudio in the hierarchy when the config key is false; a
				// missing key defaults to true and keeps the beeps.
				foreach (var w in writerArr)
				{	w.enabled = false;
				}
			}


			K.Log.Msg("Fungus Environment Awakes!");
		}

		public override void	Start()
		{
			base.Start();
		}

		public override void OnGameDestroy()
		{
			base.OnGameDestroy();

			if (sInstance == this) 
			{	sInstance = null;
			}
		}

		public override void        OnGameStart()
		{
			base.OnGameStart();

			// Show fade-in
			if (_FadeInTime > 0)
			{
				// iTween interpolates from the hidden to the shown position over _FadeInTime and
				// calls the named method on this object each step with the current Vector2.
				iTween.ValueTo(_BlackBarTop.gameObject, iTween.Hash("from", _BlackBarTopPos1, "to", _BlackBarTopPos0,
					"time", _FadeInTime, "onupdatetarget", gameObject, "onupdate", "TweenBlackBarTop"));
				iTween.ValueTo(_BlackBarTop.gameObject, iTween.Hash("from", _BlackBarBottomPos1, "to", _BlackBarBottomPos0,
					"time", _FadeInTime, "onupdatetarget", gameObject, "onupdate", "TweenBlackBarBottom"));
				// Canvas alpha goes from 0 to 1 over the same time, so the bars and the fade
				// finish together.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1,
					"time", _FadeInTime, "onupdatetarget", gameObject, "onupdate", "TweenCanvasAlpha"));
			}

		}

		public override void        OnGameUpdate()
		{
			base.OnGameUpdate();

			// Force background overlay to the last sibling after we are actually running
			if (_BackgroundOverlay)
			{   _BackgroundOverlay.transform.SetAsLastSibling();
			}

			// Fade out when convo is over
			if (_AutoFadeOutWhenDone && !CMFungusFlowchartController.IsFungusPlaying())
			{
				// Cleared first so the fade-out and destroy are scheduled only once. If nothing is
				// playing on the first update, the stage fades out at once.
				_AutoFadeOutWhenDone = false;
				if (_FadeOutTime > 0)
				{
					iTween.ValueTo(_BlackBarTop.gameObject, iTween.Hash("from", _BlackBarTopPos0, "to", _BlackBarTopPos1,
						"time", _FadeOutTime, "onupdatetarget", gameObject, "onupdate", "TweenBlackBarTop"));
					iTween.ValueTo(_BlackBarTop.gameObject, iTween.Hash("from", _BlackBarBottomPos0, "to", _BlackBarBottomPos1,
						"time", _FadeOutTime, "onupdatetarget", gameObject, "onupdate", "TweenBlackBarBottom"));
					iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0,
						"time", _FadeOutTime, "onupdatetarget", gameObject, "onupdate", "TweenCanvasAlpha"));
				}
				// Scheduled even when _FadeOutTime is 0. In that case there is no tween, and the
				// object is destroyed as soon as the Invoke fires.
				Invoke("DestroyMeself", _FadeOutTime);
			}
		}


		/// <summary>
		/// Tween callback targets named in the iTween "onupdate" strings.
		/// </summary>
		public void     TweenBlackBarTop(Vector2 inPos)                 {   _BlackBarTop.GetComponent<RectTransform>().anchoredPosition = inPos; }
		public void     TweenBlackBarBottom(Vector2 inPos)              {   _BlackBarBottom.GetComponent<RectTransform>().anchoredPosition = inPos; }
		public void     TweenCanvasAlpha(float inVal)                   {   _myCanvasGroup.alpha = inVal; }

		protected void  DestroyMeself()
		{
			Destroy(gameObject);
		}
	}
}
