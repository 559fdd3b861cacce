/*
 * Sets the graffiti cap from the scenario _Police value before the base graffiti manager starts.
 * Values below the range give _MappedToMin, values above it give _MappedToMax, and values between
 * blend linearly.
 */
using UnityEngine;

using Headliner;


namespace HeadlinerEp2
{
	public class CMHeadlinerEp2StreetGraffitiManager : CMStreetGraffitiManager
	{
		[Header("Set Graffiti Max")]
		public int		_PoliceVarMin = -4;
		public int		_PoliceVarMax = 4;
		public int		_MappedToMin = 10;
		public int		_MappedToMax = 1;

		public override void OnGameStart()
		{
			////////
			/// Calculate max graffitis based on scenario vars
			int PoliceVar = CMHeadlinerEp2ScenarioProgress.Get().Vars._Police;
			float PoliceD = 0; 
			if(PoliceVar < _PoliceVarMin)
				_MaxGraffitis = _MappedToMin;
			else if(PoliceVar > _PoliceVarMax)
				_MaxGraffitis = _MappedToMax;
			else {
				PoliceD = (float)(PoliceVar - _PoliceVarMin) / (_PoliceVarMax - _PoliceVarMin);
				// Example with the defaults: _Police 0 gives 4/8 = 0.5, and Lerp(10, 1, 0.5) = 5.5
				// truncates to 5.
				_MaxGraffitis = (int)Mathf.Lerp(_MappedToMin, _MappedToMax, PoliceD);
			}
			if(_DebugLog) K.Log.Msg("CMHeadlinerEp2StreetGraffitiManager: Set Max Graffitis to " + _MaxGraffitis + " (_Police: " + PoliceVar + ", policeD "+ PoliceD + ")");

			base.OnGameStart();
		}
	}
}
