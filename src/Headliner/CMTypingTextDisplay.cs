/*
 * Types lines into a UI Text one letter at a time on scene time, with a blinking underscore cursor
 * and alternating typing sounds. StartTyping runs each line through the text table and the text
 * preparer, then resets the counters. Each game update then reveals letters, holds the full line,
 * and moves to the next line. After the last line it raises OnFinished. A _CurLine of -1 means
 * typing has not started, so updates do nothing until StartTyping is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Headliner;
using Headliner.Audio;

namespace Headliner
{
	public class CMTypingTextDisplay : CMBaseBehaviour
	{
		[Header("Referneces")]
		public Text _uiText;
		public AudioClip _sfxTyping0;
		public AudioClip _sfxTyping1;

		[Header("Time Settings")]
		public float _LetterDuration = 0.1f;
		public float _HoldDuration = 2.0f;
		public bool _ClearOnFinish = true;

		public bool _AutoStart;
		[Multiline]
		public string[] _Text;
		public bool _HackRedAinHeadliner = false;

		public delegate void DOnFinished();
		public DOnFinished OnFinished;

		protected int _CurLine = -1;
		protected int _CurLetter = 0;
		protected float _LetterTime = 0;
		protected bool _HasFinished = false;

		public bool HasFinished
		{
			get { return _HasFinished; }
		}

		public void StartTyping()
		{
			// An empty array returns with the state unchanged, so nothing is typed.
			if (_Text.Length == 0)
				return;

			_HasFinished = false;
			_CurLine = 0;
			_CurLetter = 0;
			_LetterTime = 0;


			// The lines are overwritten with their prepared form in the same array.
			for (int i = 0; i < _Text.Length;i++)
			{
				_Text[i] = CTextTable.GetNoError(_Text[i]);
			}
			_Text = CTextPreparer.Get().Prepare(_Text, gameObject.name);


			_uiText.text = string.Empty;
		}
		public void StartTyping(string inText)
		{
			StartTyping(new string[]{ inText});
		}
		public void StartTyping(string[] inText)
		{
			_Text = inText;
			StartTyping();
		}

		public override void Awake()
		{
			base.Awake();
			if (_uiText)
			{
				_uiText.text = string.Empty;
			}
		}
		public override void OnGameStart()
		{
			base.OnGameStart();
			if (_AutoStart)
			{
				StartTyping();
			}
		}

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			if (_CurLine < 0 || _HasFinished)
				return;

			string aLine = _Text[_CurLine];
			_LetterTime += CMSceneLogic.Get().SceneTimeDelta;

			// A line lasts its letter time plus the hold. For example, 20 letters at 0.1 s with a
			// 2 s hold moves on after 4 s.
			if (_LetterTime > (_LetterDuration*aLine.Length) +  _HoldDuration)
			{
				//progress to next line
				_CurLine++;
				_CurLetter = 0;
				_LetterTime = 0;


				if (_CurLine >= _Text.Length)
				{
					_HasFinished = true;
					if (_ClearOnFinish)
					{
						_uiText.text = string.Empty;
					}
					else
					{
						// When the text is kept, a trailing visible cursor is swapped for a
						// transparent one, so no underscore is left showing.
						if (_uiText.text.EndsWith("_"))
						{
							_uiText.text = _uiText.text.Substring(0, (_uiText.text.Length - 1)) + "<color=#ffffff00>_</color>";
						}
					}
					if ( OnFinished != null)
						OnFinished();
				}
			}
			else
			{
				//show letters..
				int aNumLetters = Mathf.Clamp( Mathf.FloorToInt(_LetterTime / _LetterDuration), 0, aLine.Length);
				// The letter count is elapsed time divided by letter duration, clamped to the line
				// length. For example, 0.35 s at 0.1 s shows 3 letters, and the full line stays
				// visible during the hold.
				_uiText.text = aLine.Substring(0, aNumLetters);
	
				if (_HackRedAinHeadliner && aLine.Contains("HEADLINER"))
				{
					// The A is the third character of HEADLINER, two past the match index. It is
					// recoloured only after it has been typed.
					int aSearchIndexOfA = aLine.IndexOf("HEADLINER") + 2;

					if (_uiText.text.Length > aSearchIndexOfA)
					{
						_uiText.text = _uiText.text.Substring(0, aSearchIndexOfA) + "<color=red>A</color>" + _uiText.text.Substring(aSearchIndexOfA+1);
					}
				}

				// Scene time is counted in 200 ms steps. Even steps draw the cursor and odd steps
				// draw it transparent, so it blinks while the text keeps its width.
				if (Mathf.FloorToInt(CMSceneLogic.Get().SceneTime * 1000.0f/200.0f) % 2 == 0)
					_uiText.text += "_";
				else
					_uiText.text += "<color=#ffffff00>_</color>";

				//sound, when do we play it?
				if (aNumLetters > _CurLetter
					&& _sfxTyping0 && _sfxTyping1)
				{
					// A sound plays only on frames where new letters appeared. The two clips
					// alternate on odd and even letter counts.
					CMSceneMusicController.PlaySFX(aNumLetters%2!=0? _sfxTyping1 : _sfxTyping0);
				}
				_CurLetter = aNumLetters;
			}
		}
	}
}
