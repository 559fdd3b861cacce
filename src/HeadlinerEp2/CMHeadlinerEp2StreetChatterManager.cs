/*
 * Populates the street once per scene. After waiting a few update frames it creates a container
 * and spawns random background NPCs, then pukers scaled by the day, then scripted chatters. A
 * chatter entry qualifies when its day requirement passes and at least one variant's script
 * passes; it is then given a random passing variant. Must-show entries are all spawned, and the
 * rest fill the remaining slots up to _MaxChatters. Chatters take a named special location or pop
 * one from a shrinking location list, and pukers are placed away from encounter blockers. An
 * inspector flag or a config key can turn each group off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Headliner;
using K;

using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Fungus;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2StreetChatterManager : CMBaseBehaviour
	{
		/// <summary>
		/// When set, this is instantiated as a child of each spawned chatter.
		/// </summary>
		public GameObject			_EncounterBlockerPrefab;
		public bool					_DebugLog;

		public List<GameObject>		_ChatterLocations = new List<GameObject>();
		[Header("Street Chatters")]
		public GameObject			_ChatterPrefabsGO;
		/// <summary>
		/// Filled in Awake from the children of _ChatterPrefabsGO; GetPrefab matches chatter types
		/// against these names.
		/// </summary>
		protected List<GameObject>	_ChatterPrefabs = new List<GameObject>();
		protected GameObject		_ChatterContainerGO;
		
		protected GameObject		_LiveNPCContainerGO;

		public GameObject			_NPCSpawnBoundLeft;
		public GameObject			_NPCSpawnBoundRight;

		public Material				_NPCOverloadMaterial;

		public GameObject[]			_PukerTemplates;
	

		[Header("Shared Settings")]
		public int		_DelayInFrames = 3;
		/// <summary>
		/// Cap on total chatters; required ones are still all spawned even when they alone exceed
		/// it.
		/// </summary>
		public int		_MaxChatters = 5;
		
		//////////
		/// PUKERS
		[Header("Pukers")]
		public bool		_EnablePukers = true;
		/// <summary>
		/// The puker count is this value times the current day times a random factor from 0.5 to
		/// 1.5, then capped by _PukersMax.
		/// </summary>
		public int		_PukersPerDayMul = 2;
		public int		_PukersMax = 4;
		

		/////////
		/// NPCS
		[Header("Random NPCS")]
		public bool				_EnableNPCs = true;	
		public List<GameObject>	_NPCPrefabs = new List<GameObject>();
		/// <summary>
		/// Overwritten by the STREET.RandomNPCCount config value when SpawnNPCs runs.
		/// </summary>
		public int				_NPCSpawnCount = 50;
		

		////////////
		///
		protected bool	_HasSpawnedStuff = false;
		

		public override void Awake()
		{
			base.Awake();

			// The config key wins, and the inspector value only serves as its default.
			_DebugLog = Globals.sCfg.GetBool("DEBUG.LogStreetChatterManager", _DebugLog);

			//Prefab cannot be done in prefab, it causes deserialization to crash
			if(_ChatterPrefabsGO)
				foreach(Transform child in _ChatterPrefabsGO.transform) {
					_ChatterPrefabs.Add(child.gameObject);
					// Templates are kept inactive so they never act in the scene; their clones
					// start inactive too, and SpawnChatter activates them.
					child.gameObject.SetActive(false);
				}
		}

		
		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			// Latch set below, so the whole spawn sequence runs once per manager.
			if(_HasSpawnedStuff) return;

			if(_DelayInFrames > 0) {
				_DelayInFrames--;
				return;
			}
			_HasSpawnedStuff = true;

			// Holds both NPCs and pukers, so it must exist before SpawnNPCs and SpawnPukers parent
			// into it.
			_LiveNPCContainerGO = new GameObject();
			_LiveNPCContainerGO.name = "DanymicSpawnedNPCs";
			_LiveNPCContainerGO.transform.parent = this.transform;
			
			SpawnNPCs();
			K.Log.Msg("########### Street Spawned NPCs");

			SpawnPukers();
			K.Log.Msg("########### Street Spawned Pukers");

			SpawnChatters();
			K.Log.Msg("########### Street Spawned Chatters");
		}

		
		/////////
		/// CHATTERS
		/////////
		/// 
		protected void SpawnChatters()
		{
			if(Globals.sCfg.GetBool("STREET.ChattersEnable", true) == false) {
				K.Log.Msg("CMHeadlinerEp2StreetChatterManager SKIPPING chatters - config override");
				return;
			}

			_ChatterContainerGO = new GameObject();
			_ChatterContainerGO.name = "StreetChatters";
			_ChatterContainerGO.transform.parent = this.transform;

			CScriptEvaluator se = CScriptEvaluator.Get();
			List<CStreetChatterEntry> chatters = new List<CStreetChatterEntry>();

			// The empty list made above is replaced at once by the scenario's chatter data
			// component.
			chatters = CMScenarioInfo.Get().GetComponent<CMStreetChatterData>()._Data;


			//Separate possible and required, require will be spawned first
			List<KeyValuePair<CStreetChatterEntry, CStreetChatterEntry.CVariant>> possible = new List<KeyValuePair<CStreetChatterEntry, CStreetChatterEntry.CVariant>>();
			List<KeyValuePair<CStreetChatterEntry, CStreetChatterEntry.CVariant>> required = new List<KeyValuePair<CStreetChatterEntry, CStreetChatterEntry.CVariant>>();

			if(_DebugLog) K.Log.Msg("############################\nSpawning Street Chatters from total of " + chatters.Count);
		
			foreach(CStreetChatterEntry chatter in chatters)
			{
				if(_DebugLog) K.Log.Msg("Checking " + chatter._ID);
				//Does the day match?
				if(se.CheckDayReq(chatter._Day) == false) continue;

				List<CStreetChatterEntry.CVariant> variants = new List<CStreetChatterEntry.CVariant>();
				//Lets find what variants are available, is none is available then skip
				foreach(var variant in chatter._Variants) {
					// A variant with no requirement script is always eligible; otherwise its
					// script must evaluate true.
					if(string.IsNullOrEmpty(variant._ReqScript) || se.Check(variant._ReqScript))
						variants.Add(variant);
				}
				if(variants.Count == 0) continue;
				
				if(_DebugLog) K.Log.Msg("> Has Variants, picking random from " + variants.Count);

				//Pick random post
				CStreetChatterEntry.CVariant picked = variants[UnityEngine.Random.Range(0, variants.Count)];
				KeyValuePair<CStreetChatterEntry, CStreetChatterEntry.CVariant> entry = new KeyValuePair<CStreetChatterEntry, CStreetChatterEntry.CVariant>(chatter, picked);
				
				if(chatter._MustShow) {
					if(_DebugLog) K.Log.Msg("> Added to Required ");
					required.Add(entry);
				}
				else {
					if(_DebugLog) K.Log.Msg("> Added to Possible ");
					possible.Add(entry);
				}
			}

			//Spawn required first
			if(_DebugLog) K.Log.Msg("Spawning " + required.Count + " required chatters...");
			foreach(var pair in required)
				SpawnChatter(pair.Key, pair.Value);
			
			//And then some posible
			int count = _MaxChatters - required.Count;
			if(count <= 0) return;
			if(_DebugLog) K.Log.Msg("Spawning random chatters from " + possible.Count + " possible...");
			// Draws without replacement, so no optional entry spawns twice, and the loop ends
			// early when the pool runs dry.
			while(count > 0 && possible.Count > 0) {
				var pair = possible[UnityEngine.Random.Range(0, possible.Count)];
				SpawnChatter(pair.Key, pair.Value);
				possible.Remove(pair);
				count--;
			}
		}

		protected void SpawnChatter(CStreetChatterEntry inChatter, CStreetChatterEntry.CVariant inVariant)
		{
			// A popped generic location is removed from _ChatterLocations, so later chatters
			// cannot reuse it.
			GameObject loc = PopChatterLocation(inChatter._Location);
			if(loc == null) {
				LogError("Failed to find Location for Street Chatter [" + inChatter._ID + "] with LocID: " + inChatter._Location + ", variant: " + K.Utils.ArrayToStr(inVariant._Dialogue, ", "));
				return;
			}
			
			GameObject prefab = GetPrefab(inChatter._Type);
			if(_DebugLog) Log("> Spawning Street chatter [" + inChatter._ID + "] at " + inChatter._Location + " variant " + inVariant._Dialogue);
			if(prefab != null)
			{
				// Dialogue is assigned before SetActive(true), so the dialogue component already
				// has its lines when the clone becomes active.
				GameObject newGo = Instantiate(prefab);
				newGo.transform.position = loc.transform.position;
				CMStreetChatterDialogue dial = K.Unity.GetChildComponentRecursive<CMStreetChatterDialogue>(newGo);
				dial._Dialogue = inVariant._Dialogue;
				newGo.SetActive(true);

				// Assigning transform.parent keeps world scale, which can alter localScale; the
				// next line restores the prefab's own local scale.
				newGo.transform.parent = _ChatterContainerGO.transform;
				newGo.transform.localScale = prefab.transform.localScale;

				
				if(_EncounterBlockerPrefab) {
					// Parenting the blocker to the chatter makes it follow the chatter and be
					// destroyed with it.
					GameObject blocker = Instantiate(_EncounterBlockerPrefab);
					blocker.transform.position = newGo.transform.position;
					blocker.transform.SetParent(newGo.transform);
				}	
			}
			else LogErrorOnce("Got NULL Location or NULL prefab for " + inChatter._ID + " at " + inChatter._Location);
		}

		/// <summary>
		/// A named special location is tried first; otherwise random generic locations are drawn
		/// and removed until one lies outside every encounter blocker. Rejected locations are
		/// dropped for good, and the attempts stop after 100 tries or when none are left.
		/// </summary>
		protected GameObject PopChatterLocation(string inID)
		{
			if(string.IsNullOrEmpty(inID) == false)
			{
				GameObject loc = CMStreetEncounterManager.PopSpecialLocation(inID);
				if(loc) return loc;
			}

			if(_ChatterLocations.Count == 0) return null;
			for(int safe = 100; safe > 0 && _ChatterLocations.Count > 0; safe--)
			{
				GameObject loc = _ChatterLocations.ArrayRandomElement();
				//Pop the location so no one else can use it
				_ChatterLocations.Remove(loc);

				if(CMStreetEncounterManager.IsInsideEncounterBlocker(loc.transform.position)) continue;
				return loc;
			}
			return null;
		}

		protected GameObject GetPrefab(string inID)
		{
			if(string.IsNullOrEmpty(inID) == false)
			{
				// Only the requested type is lowercased, so prefab child names must already be
				// lowercase to match.
				inID = inID.ToLower();
				for(int a = 0; a < _ChatterPrefabs.Count; a++) {
					if(_ChatterPrefabs[a].name == inID) {
						return _ChatterPrefabs[a];
					}
				}
			}

			LogErrorOnce("Failed to find Chatter Prefab " + inID);
			return null;
		}

		/////////
		/// PUKERS
		/////////
		protected void SpawnPukers()
		{
			if(_EnablePukers == false) return;
			if(_PukerTemplates == null || _PukerTemplates.Length <= 0) return;

			if(Globals.sCfg.GetBool("STREET.PukersEnable", true) == false) {
				K.Log.Msg("CMHeadlinerEp2StreetChatterManager SKIPPING Pukers - config override");
				return;
			}

			// Example: multiplier 2, day 3 and a factor of 0.8 give 4.8, truncated to 4; on day 0
			// the count is always 0.
			int pukers = (int)(_PukersPerDayMul * CMHeadlinerEp2ScenarioProgress.Get().Vars._CurrentDay * UnityEngine.Random.Range(0.5f, 1.5f));
			if(pukers > _PukersMax) pukers = _PukersMax;
			if(_DebugLog) Log("Spawning " + pukers + " pukers...");
			if(pukers == 0) return;
			for(int a = 0; a < pukers; a++)
			{
				Vector3 pos = Vector3.zero;
				// If no free spot is found between the two bounds, that puker is skipped rather
				// than retried.
				if(CMStreetEncounterManager.GetRandomPosNotInBlocker(_NPCSpawnBoundLeft.transform.position, _NPCSpawnBoundRight.transform.position, out pos)) {
					GameObject npcNew = Instantiate(_PukerTemplates[UnityEngine.Random.Range(0, _PukerTemplates.Length)]);
					npcNew.transform.position = pos;
					npcNew.transform.parent = _LiveNPCContainerGO.transform;
					// Activated explicitly, so an inactive template still yields an active puker.
					npcNew.SetActive(true);
				}
			}
		}

		/////////
		/// NPCS
		/////////
		protected void SpawnNPCs()
		{
			if(_EnableNPCs == false || _NPCPrefabs == null || _NPCPrefabs.Count <= 0 || _NPCSpawnCount <= 0) return;

			if(Globals.sCfg.GetBool("STREET.RandomNPCsEnable", true) == false) {
				K.Log.Msg("CMHeadlinerEp2StreetChatterManager SKIPPING spawing random NPCs - config override");
				return;
			}
			
			// The config count is not checked again; a zero or negative value just runs the loop
			// no times.
			_NPCSpawnCount = Globals.sCfg.GetInt("STREET.RandomNPCCount", _NPCSpawnCount);
			
			for(int a = 0; a < _NPCSpawnCount; a++)
			{
				// x spans the two bounds and y is fixed at 0. z is the left bound's z plus an
				// integer offset from -3 to 2, because integer Random.Range excludes 3.
				Vector3 randomSpawn = new Vector3(UnityEngine.Random.Range(_NPCSpawnBoundLeft.transform.position.x, _NPCSpawnBoundRight.transform.position.x), 0, _NPCSpawnBoundLeft.transform.position.z + UnityEngine.Random.Range(-3, 3));
				GameObject npcNew = Instantiate(_NPCPrefabs[UnityEngine.Random.Range(0, _NPCPrefabs.Count)]);
				npcNew.transform.position = randomSpawn;
				npcNew.transform.parent = _LiveNPCContainerGO.transform;
				
				if(_NPCOverloadMaterial) {
					// Only direct children are checked, so renderers nested deeper keep their own
					// material.
					for(int i = 0; i < npcNew.transform.childCount; i++) {
						SkinnedMeshRenderer smr = npcNew.transform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
						if(smr) smr.material = _NPCOverloadMaterial;
					}
				}
			}
		}
	}
}
