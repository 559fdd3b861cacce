/*
 * Speech bubble that follows a speaker, or its own spawn point, with an offset and a sine bob. It
 * mirrors its graphic to the chosen side, shows text through a HyphenationJpn component, and hides
 * its canvas when the display time runs out.
 */
using UnityEngine;
using System;

using Headliner.AI;

namespace Headliner
{
	public class CMStreetSpeechBubble : CMBaseBehaviour
	{
		[Header("Hot Shit")]
		public GameObject	 _Speaker;
		/// <summary>
		/// Chooses the sign of the 1.5 sideways shift and whether the bubble and text are mirrored.
		/// </summary>
		public bool		   _IsLeft;

		[Header("Self References")]
		public Canvas		 _Canvas;
		public UnityEngine.UI.Graphic	 _Bubble;
		public UnityEngine.UI.Text		_Text;

		public float		   _LineDisplayDuration = 2.0f;
		public Vector3		_PositionOffset = new Vector3(0, -0.8f, 0);
		public float		   _BobAmount = 0.25f;
		public float		   _BobSpeed = 1.0f;

		[Header("Localization")]
		public bool _ShouldLocalize = true;

		//	Run time:
		protected Vector3		_SpawnPos;
		protected float		  _SpawnSceneTime;

		protected int			_BaseFontSize = 48;
		/// <summary>
		/// -1 means no timer is running.
		/// </summary>
		protected float		  _SayTimeout = -1.0f;

		//	MonoBehaviour:
		public override void
				Awake()
		{
			ToggleBubble(false);
			_Text.text = string.Empty;

			// Say later looks this component up, so Awake must have run before Say.
			_Text.gameObject.AddComponent<HyphenationJpn>();
		}

		public override void
				OnGameStart()
		{
			base.OnGameStart();

			_SpawnPos       = transform.position;
			_BaseFontSize	 = _Text.fontSize;
			_SpawnSceneTime = CMSceneLogic.Get().SceneTime;
		}

		public override void
				OnGameUpdate()
		{
			base.OnGameUpdate();

			//	Update position:
			Vector3 pos = _SpawnPos;
			if (_Speaker)
			{
				Vector3 speakerPos = _Speaker.transform.position;
				pos = new Vector3(speakerPos.x + _PositionOffset.x, _Speaker.transform.position.y + _PositionOffset.y, _Speaker.transform.position.z + _PositionOffset.z);
				// For a speaker at the origin with the default offset, the result is (1.5, -0.8,
				// -3) when not left and (-1.5, -0.8, -3) when left.
				pos = pos + Vector3.forward * -3.0f + Vector3.left * ((!_IsLeft) ? -1.5f : 1.5f);
			}
			// The phase counts from spawn time, so each bubble starts its bob at zero offset,
			// swinging up to 0.25 either way by default.
			pos.y += Mathf.Sin((CMSceneLogic.Get().SceneTime - _SpawnSceneTime) * _BobSpeed) * _BobAmount;
			transform.position = pos;

			//	scaleyscale:
			{
				// X scale is -1 when not left, mirroring both the bubble graphic and the text.
				var scale = new Vector3(((!_IsLeft) ? -1 : 1), 1, 1);
				_Bubble.gameObject.transform.localScale = scale;
				_Text.gameObject.transform.localScale   = scale;

				if (_SayTimeout > 0)
				{
					// On time-out only the canvas hides; the text stays until StopSaying or the
					// next Say.
					_SayTimeout -= CMSceneLogic.Get().SceneTimeDelta;
					if (_SayTimeout <= 0)
					{
						ToggleBubble(false);
					}
				}
			}
		}


		//	Methods:
		public void
				Say(string inText, float inDuration = -1)
		{
			ToggleBubble(true);

			// Only exactly -1 selects the default duration. Zero or another negative is stored as
			// is, and because the countdown runs only while above zero, the bubble then stays
			// until StopSaying.
			if (inDuration == -1)	{	_SayTimeout = _LineDisplayDuration;	}
			else					{	_SayTimeout = inDuration;			}

			if(_ShouldLocalize)
			{
				// The prepared and trimmed text goes to HyphenationJpn instead of being set on
				// _Text directly; localizing uses the SpeechBubble context.
				_Text.gameObject.GetComponent<HyphenationJpn>().GetText(CTextPreparer.Get().Prepare(inText, "SpeechBubble").Trim());
			} 
			else 
			{
				_Text.gameObject.GetComponent<HyphenationJpn>().GetText(CTextPreparer.Get().PrepareNoLocalize(inText).Trim());
			}
		}

		public void
				StopSaying()
		{
			ToggleBubble(false);
			_Text.text = string.Empty;
			_SayTimeout = -1;
		}

		protected void
				ToggleBubble(bool inIsIt)
		{
			// Without a canvas, showing and hiding do nothing.
			if (_Canvas)
			{
				_Canvas.gameObject.SetActive(inIsIt);
			}
		}
	}
}
