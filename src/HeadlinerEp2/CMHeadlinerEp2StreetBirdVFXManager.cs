/*
 * Enables a random subset of the bird child objects under _SourceGO at game start. Awake hides the
 * source and lets config values override the inspector settings. OnGameStart picks a count, then
 * either enables every child or a set of distinct random indices, and finally shows the source.
 */
using Headliner;
using K;
using UnityEngine;
namespace HeadlinerEp2 {
	public class CMHeadlinerEp2StreetBirdVFXManager : Headliner.CMBaseBehaviour {
		public GameObject _SourceGO;
		public bool _DebugLog = false;
		public bool _BirdsEnabled = true;
		public int _MinCount = 1;
		public int _MaxCount = 4;
		public override void Awake() {
			base.Awake();
			if (_SourceGO) { _SourceGO.SetActive(false); }
			_DebugLog = Globals.sCfg.GetBool("DEBUG.LogBirdsManager", _DebugLog);
			_BirdsEnabled = Globals.sCfg.GetBool("STREET.BirdsEnabled", _BirdsEnabled);
			_MinCount = Globals.sCfg.GetInt("STREET.BirdsMin", _MinCount);
			_MaxCount = Globals.sCfg.GetInt("STREET.BirdsMax", _MaxCount);
	}
		public override void OnGameStart() {
			base.OnGameStart();
			if (!Globals.sCfg.GetBool("STREET.BirdsEnabled", true)) { _BirdsEnabled = false; K.Log.Msg("CMHeadlinerEp2StreetBirdVFXManager SKIPPING - config override"); return; }
			if (_BirdsEnabled && _SourceGO) {
				// Unity's integer Random.Range excludes the maximum, so the defaults 1 and 4 give
				// 1 to 3.
				int numToEnable = Random.Range(_MinCount, _MaxCount);
				if (numToEnable > 0) {
					// When the count reaches the number of children, all of them are enabled
					// without drawing indices.
					if (numToEnable >= _SourceGO.transform.childCount) {
						if (_DebugLog) { K.Log.Msg("Enabling ALL " + numToEnable + " birds!"); }
						foreach (Transform child in _SourceGO.transform) { child.gameObject.SetActive(true); }
					} else {
						int[] indicesToUse = K.Math.MultiRandomRangeNoRepeat(0, _SourceGO.transform.childCount, numToEnable);
						if (_DebugLog) { Log("Enabling " + numToEnable + " birds: " + indicesToUse.ArrayToStr<int>()); }
						if (indicesToUse != null && indicesToUse.Length > 0) {
							int i = 0;
							// Each child's position in the loop is matched against the drawn
							// indices.
							foreach (Transform child in _SourceGO.transform) { child.gameObject.SetActive(indicesToUse.ArrayContains(i++)); }
						}
					}
					_SourceGO.SetActive(true);
				}
			}
		}
	}
}
