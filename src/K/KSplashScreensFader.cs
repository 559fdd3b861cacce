/*
 * Plays a sequence of splash screens behind a full-screen fader, then loads the next scene. Start
 * collects the children of the screens list, hides them and shows the first. Update then runs a
 * state machine of fade-in, hold, fade-out and intermission, with the fader's alpha going from 1
 * down to 0 and back. The switch to the next screen happens at the end of fade-out, while the
 * fader is opaque.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


namespace K
{
	public class KSplashScreensFader : MonoBehaviour 
	{
		public Graphic _FaderPanel;
		public GameObject _ScreensList;

		public float _FadeTime 			= 1.0f;
		public float _HoldTime 			= 2.0f;
		public float _IntermissionTime 	= 1.0f;

		public string _NextSceneName;


		//internal state
		protected float _StartTime;
		
		//0=fading In; 1=holding; 2=fading out; 3=intermission
		protected int _State = 0;
		protected float _CurrentHold = 0.0f;

		protected List<GameObject> _Screens = new List<GameObject>();
		protected int _CurrentScreen = -1; //the initial fade in from black

		protected float _CurrentFade = 1.0f;


		private void Start()
		{
			Debug.Log("Splash Screen Fader Starting...");
			//get the faderpanel
			if (_FaderPanel == null)
			{
				// An unassigned fader or screens list is found by child name, Fader or
				// ScreensList.
				_FaderPanel = this.gameObject.GetChildComponentRecursive<Graphic> ("Fader");
			}
			_FaderPanel.gameObject.SetActive(true);

			//get the screens list
			if (_ScreensList == null)
			{
				_ScreensList = this.gameObject.GetChildComponentRecursive<Graphic> ("ScreensList").gameObject;
			}
			foreach(Transform trans in _ScreensList.transform)
			{
				// The fader may sit inside the screens list, so it is kept out of the sequence.
				if (trans.gameObject != _FaderPanel.gameObject)
				{
					_Screens.Add (trans.gameObject);
					trans.gameObject.SetActive(false);
				}
			}

			_StartTime = Time.time;
			_CurrentScreen = 0;

			// With no screens, the state machine still runs one cycle and then loads the next
			// scene.
			if (_Screens.Count == 0)
			{
				Log.Error("No fading screens!");
				return;
			}
			_Screens[_CurrentScreen].gameObject.SetActive(true);
		}


		protected void UpdateFaderColor()
		{
			Color col = _FaderPanel.color;
			col.a = _CurrentFade;
			_FaderPanel.color = col;
		}


		private void Update()
		{
			if (_State == 0)
			{
				//fading in
				_CurrentFade = Mathf.Clamp01(_CurrentFade - Time.deltaTime * (1.0f / _FadeTime));
				UpdateFaderColor();

				// Returning on each change of state makes the next state begin on the following
				// frame.
				if (_CurrentFade <= 0.0f)
				{
					_State = 1;
					return;
				}
			}
			if (_State == 1)
			{
				//Holding
				_CurrentHold += Time.deltaTime * 1.0f/_HoldTime;

				if (_CurrentHold >= 1.0f)
				{
					_State = 2;
					_CurrentHold = 0.0f;
					return;
				}
			}

			if (_State == 2)
			{
				//fade out
				_CurrentFade = Mathf.Clamp01(_CurrentFade + Time.deltaTime * (1.0f / _FadeTime));
				UpdateFaderColor();

				if (_CurrentFade >= 1.0f)
				{
					_State = 3;
					// After the last screen, _CurrentScreen equals the count, so every screen is
					// hidden.
					++_CurrentScreen;
					_CurrentHold = 0.0f;

					//enable the new screen
					for (int i = 0; i < _Screens.Count; ++i)
					{
						_Screens[i].gameObject.SetActive(_CurrentScreen == i);
					}
					return;
				}
			}

			if (_State == 3)
			{
				_CurrentHold += Time.deltaTime * 1.0f / _IntermissionTime;
				if (_CurrentHold >= 1.0f)
				{
					_State = 0;
					_CurrentHold = 0.0f;

					//finished fading all screens?
					if (_CurrentScreen >= _Screens.Count)
					{
						//load next scene
                        if (!string.IsNullOrEmpty(_NextSceneName))
                        {
                            SceneManager.LoadScene(_NextSceneName);
                        }
                    }
				}
			}

		}
	}
}
