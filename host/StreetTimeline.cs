// What a street cutscene's Timeline does, for the host's scenes: the player walking into the cutscene's
// trigger enables its director (a director plays while enabled), and from then each signal on the
// timeline calls its receivers at its time (seconds since the director started).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace Host
{
	public class StreetTimeline : MonoBehaviour
	{
		public PlayableDirector _Director;
		public List<float> _SignalTimes = new List<float>();
		public List<UnityEvent> _Signals = new List<UnityEvent>();
		float _Time;
		int _Next;

		/// <summary>A signal at inTime seconds; its calls are set on the event it hands back.</summary>
		public UnityEvent Signal(float inTime)
		{
			UnityEvent e = new UnityEvent();
			_SignalTimes.Add(inTime);
			_Signals.Add(e);
			return e;
		}

		void OnTriggerEnter(Collider inCol)
		{
			if (inCol.gameObject.tag == "Player" && !_Director.enabled)
			{
				Debug.Log("Timeline: " + name + " plays");
				_Director.enabled = true;
			}
		}

		void Update()
		{
			if (!_Director.enabled)
				return;
			_Time += Time.deltaTime;
			while (_Next < _Signals.Count && _SignalTimes[_Next] <= _Time)
				_Signals[_Next++].Invoke();
		}
	}
}
