/*
 * Spawns groups of prefabs once per scene, mapping each group's instance count from an integer
 * scenario variable onto a configured range. Spawning waits a set number of game updates. Each
 * enabled group must then pass config switches, optional requirement scripts and a
 * variable-existence check before its count is computed. Instances get random positions between
 * the street's left and right world bounds, can avoid encounter blockers, and are parented under
 * one container object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Headliner {
public class CMStreetScenarioVarMappedSpawnManager : CMBaseBehaviour {

	[Serializable] public class CSpawnGroup {
		public string _Name;
		public bool _Enabled = true;
		public string _ReqScript = null;
		public string _DayReqScript = null;
		public string _ScenarioVar = null;
		public int _MinValue = -4;
		public int _MaxValue = -4;
		public int _MinMappedCount;
		public int _MaxMappedCount = 10;
		public List<GameObject> _Prefabs = null;
		public bool _UseEncounterBlockers = true;
		public K.CPair<float, float> _SpawnZMinMax = new K.CPair<float, float>(-3f, 3f); // Spawn Z relative to the spawner -3m, 3m by default
	}
	
	/// <summary>
	/// Counted down once per game update, and spawning happens on the first update after it reaches
	/// zero.
	/// </summary>
	public int _DelayInFrames;
	public GameObject _ContainerGO;
	public List<CSpawnGroup> _SpawnGroups;
	public bool _DebugLog;
	
	protected bool _HasSpawned;
	protected GameObject _BoundLeft;
	protected GameObject _BoundRight;

	protected void DebugLog(string inText) {
		if (_DebugLog)
			K.Log.Msg("CMStreetScenaroVarMappedSpawnManager: " + inText);
	}	

	public override void OnGameUpdate () {
		
		base.OnGameUpdate();

		if (_HasSpawned)
			return;
		else if (_DelayInFrames > 0) {
			_DelayInFrames--;
			return;
		}

		_DebugLog = Globals.sCfg.GetBool("DEBUG.LogStreetScenarioVarMappedSpawnManager", _DebugLog);

		// Set before the config check, so a disabled manager logs its skip once and never tries
		// again.
		_HasSpawned = true;

		_BoundLeft = CMStreetLogic.Get()._WorldBoundLeft;
		_BoundRight = CMStreetLogic.Get()._WorldBoundRight;

		if (!Globals.sCfg.GetBool("STREET.ScenarioVarMappedSpawnManagerEnabled", true)) {
			this.enabled = false;
			K.Log.Msg("CMStreetScenarioVarMappedSpawnManager SKIPPING - config override");
			return;
		}

		if (_ContainerGO == null) {
			// Created only when none is assigned, so all spawned instances share one parent under
			// this manager.
			_ContainerGO = new GameObject();
			_ContainerGO.name = "ScenarioVar Mapped GameObjects";
			_ContainerGO.transform.parent = this.transform;
		}

		foreach(CSpawnGroup gr in _SpawnGroups) {
			
			if (!gr._Enabled) {
				continue;
			}
			
			// Per-group config keys use the group name in lower case.
			if (!Globals.sCfg.GetBool("STREET.ScenarioVarMappedGroup_" + gr._Name.ToLower(), true)) {
				K.Log.Msg("CMStreetScenarioVarMappedSpawnManager group [" + gr._Name + "] SKIPPING - config override");
				continue;
			}

			if (!string.IsNullOrEmpty(gr._ReqScript)) {
				bool isScriptOK = CScriptEvaluator.Get().Check(gr._ReqScript);
				if (!isScriptOK) {
					continue;
				}
			}

			if (!string.IsNullOrEmpty(gr._DayReqScript)) {
				bool isDayScriptOK = CScriptEvaluator.Get().CheckDayReq(gr._DayReqScript);
				if (!isDayScriptOK) {
					continue;
				}
			}
			
			if (!CMScenarioProgress.Get().Vars.Exists(gr._ScenarioVar)) {
				K.Log.Error("CMStreetScenaroVarMappedSpawnManager: Group [" + gr._Name + "] has unfound ScenarioVar " + gr._ScenarioVar);
				continue;
			}
				
			if (gr._Prefabs == null || gr._Prefabs.Count == 0) {
				K.Log.Error("CMStreetScenaroVarMappedSpawnManager: Group [" + gr._Name + "] has no prefabs for ScenarioVar !");
				continue;
			}

			float scenarioVarValue = CMScenarioProgress.Get().Vars.Get<int>(gr._ScenarioVar, 0);

			int count = 0;

			// Values below the minimum take the minimum count, and values at or above the maximum
			// take the maximum count. With the default -4/-4 range only these two branches can
			// run, so the division below never sees zero.
			if (scenarioVarValue < gr._MinValue) {
				count = gr._MinMappedCount;
			} else if (scenarioVarValue >= gr._MaxValue) {
				count = gr._MaxMappedCount;
			} else {
				float perc = Mathf.Abs(scenarioVarValue - gr._MinValue) / Mathf.Abs(gr._MaxValue - gr._MinValue);
				// The cast truncates. A value of 5 in a range of 0 to 10, mapped to counts 0 to 5,
				// gives perc 0.5, a lerp of 2.5 and a count of 2.
				count = (int) Mathf.Lerp(gr._MinMappedCount, gr._MaxMappedCount, perc);
			}

			if (count <= 0)
				continue;
				
			K.Log.Msg("########### Street Spawning ScenarioVar Mapped Group: " + gr._Name + ", count: " + count + "(" + gr._ScenarioVar + "=" + scenarioVarValue + " range [" + gr._MinValue + ":" + gr._MaxValue + "] mapped to  [" + gr._MinMappedCount + ":" + gr._MaxMappedCount + "]" );
			
			for(int i = 0; i < count; i++) {
				
				GameObject pref = K.Utils.ArrayRandomElement<GameObject>(gr._Prefabs);
				if (pref == null) {
					K.Log.Error("CMStreetScenaroVarMappedSpawnManager:  Group [" + gr._Name + "] has a NULL prefab for ScenarioVar " + gr._ScenarioVar);
					continue;
				}
				
				Vector3 randomPosition = Vector3.zero;
				
				if (gr._UseEncounterBlockers) {
					// A failed position search skips only that instance, so fewer than count
					// objects may appear.
					if (!CMStreetEncounterManager.GetRandomPosNotInBlocker(_BoundLeft.transform.position, _BoundRight.transform.position, out randomPosition)) {
						K.Log.Warn("CMStreetScenaroVarMappedSpawnManager:  Group [" + gr._Name + "] failed to find random spawn location");
						continue;
					}
				} else {		
					// Each axis is picked on its own between the two bound positions.
					randomPosition.x = UnityEngine.Random.Range(_BoundLeft.transform.position.x, _BoundRight.transform.position.x);
					randomPosition.y = UnityEngine.Random.Range(_BoundLeft.transform.position.y, _BoundRight.transform.position.y);
					randomPosition.z = UnityEngine.Random.Range(_BoundLeft.transform.position.z, _BoundRight.transform.position.z);
				}
				
				GameObject spawnedGo = GameObject.Instantiate(pref);
				spawnedGo.transform.position = randomPosition;
				spawnedGo.transform.parent = _ContainerGO.transform;
				// Activated explicitly, so a prefab saved inactive still comes up active.
				spawnedGo.SetActive(true);
				
			}

		}
		
	}
}

}
