/*
 * Sets the intensity and on/off state of the lights on this object's direct children. While
 * _SyncToConfigVar is set, the brightness is read from the config every frame; SetBrightness and
 * SetEnabled push changes to all lights only when a value actually changes.
 */
using UnityEngine;

namespace K
{
	public class KBrightnessController : MonoBehaviour
	{
		public bool _SyncToConfigVar = true;
		public string _ConfigVar = "GRAPHICS.BrightnessAdjust";

		public float _Brightness = 0.2f;

		/// <summary>
		/// The direct child lights, gathered in Start.
		/// </summary>
		protected Light[] _Lights = new Light[0];
		protected bool _IsEnabled = true;






		// Use this for initialization
		void Start()
		{
			int count = 0;
			// The array is sized for all children, then trimmed to the lights found, e.g. 5
			// children with 3 lights give a length of 3.
			_Lights = new Light[transform.childCount];
			foreach( Transform child in transform )
			{
				Light light = child.gameObject.GetComponent<Light>();
				if( light )
				{
					_Lights[count] = light;
					count++;
				}
			}
			System.Array.Resize( ref _Lights, count );

			UpdateLights();
		}
	
		void Update()
		{
			if( _SyncToConfigVar )
			{
				// A missing config key falls back to the current brightness, which leaves the
				// lights as they are.
				SetBrightness( Headliner.Globals.sCfg.GetFloat( _ConfigVar, _Brightness ) );
			}
		}




		public float GetBrightness()
		{
			return _Brightness;
		}

		public void SetBrightness( float inBrightness )
		{
			// This early return keeps the per-frame sync from touching the lights when nothing
			// changed.
			if( _Brightness == inBrightness )
			{
				return;
			}

			_Brightness = inBrightness;
			UpdateLights();
		}

		public bool IsEnabled()
		{
			return _IsEnabled;
		}

		public void SetEnabled( bool inEnabled )
		{
			if( _IsEnabled == inEnabled )
			{
				return;
			}

			_IsEnabled = inEnabled;
			UpdateLights();
		}

		protected void UpdateLights()
		{
			foreach( var light in _Lights )
			{
				// Turning off deactivates each light's whole child GameObject, not just the Light
				// component.
				light.gameObject.SetActive( _IsEnabled );
				light.intensity = _Brightness;
			}
		}
	


	}
}
