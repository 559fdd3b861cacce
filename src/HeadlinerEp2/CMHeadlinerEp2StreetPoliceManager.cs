/*
 * Spawns police, drones and mega cops along the street at game start, sizing each group from the
 * same scenario _Police value. Each enabled group goes through SpawnNPCs with its own count and
 * value range. Its random prefabs are placed between the two boundary objects and parented under a
 * new PoliceNPCs container.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Headliner;



namespace HeadlinerEp2
{
	public class CMHeadlinerEp2StreetPoliceManager : CMBaseBehaviour
	{
		[Header("Police")]
		public bool					_SpawnCops = true;
		public int					_PoliceCountMax = 20;
		public List<GameObject>		_CopPrefabs;
		public int					_PoliceCountMin;
		public int					_PoliceVarMax = 5;
		public int					_PoliceVarMin;
		
		[Header("Drone")]
		public bool					_SpawnDrones = true;
		public int					_DroneCountMax = 20;
		public List<GameObject>		_DronePrefabs;
		public int					_DroneCountMin;
		public int					_DroneVarMax = 5;
		public int					_DroneVarMin;

		[Header("Police")]
		public bool					_SpawnMegaCop = true;
		public int					_MegaCopCountMax = 20;
		public List<GameObject>		_MegaCopPrefabs;
		public int					_MegaCopCountMin;
		public int					_MegaCopVarMax = 5;
		public int					_MegaCopVarMin;

		public GameObject			_BoundaryLeft;
		public GameObject			_BoundaryRight;

		protected GameObject		_ContainerGO;

		public bool					_DebugLog;

		protected void DebugLog(string inText)
		{
			if(_DebugLog) K.Log.Msg("CMHeadlinerEp2StreetPoliceManager: " + inText);
		}


		public override void OnGameStart()
		{
			base.OnGameStart();
			_ContainerGO = new GameObject("PoliceNPCs");
			_ContainerGO.transform.parent = this.gameObject.transform;

			int varVal = CMHeadlinerEp2ScenarioProgress.Get().Vars._Police;
			if(_SpawnCops)
				SpawnNPCs("police", _CopPrefabs, varVal, _PoliceCountMin, _PoliceCountMax, _PoliceVarMin, _PoliceVarMax);

			if(_SpawnDrones)
				SpawnNPCs("drone",_DronePrefabs, varVal, _DroneCountMin, _DroneCountMax, _DroneVarMin, _DroneVarMax);
			
			if(_SpawnMegaCop)
				SpawnNPCs("megacop",_MegaCopPrefabs, varVal, _MegaCopCountMin, _MegaCopCountMax, _MegaCopVarMin, _MegaCopVarMax);
			
			K.Log.Msg("########### Street Spawned Police!");
		}

		protected void SpawnNPCs(string inType, List<GameObject> inPrefabs, int inVar, int inCountMin, int inCountMax, int inVarMin, int inVarMax)
		{
			// Values below inVarMin spawn nothing for that group.
			int localMinVar = inVar - inVarMin;
			if(localMinVar < 0) return;

				float t = (float)(localMinVar) / (inVarMax - inVarMin);
			// Mathf.Lerp clamps t to 0..1, so values above inVarMax give inCountMax. Example:
			// _Police 3 with range 0..5 and counts 0..20 gives t 0.6 and 12 cops.
			int count = (int)Mathf.Lerp(inCountMin, inCountMax, t);
			DebugLog("Spawning  " + count + " " + inType + " " + t);
			if(inPrefabs.Count == 0 || count <= 0) return;
			for(int a = 0; a < count; a++)
			{
				// x is random between the boundaries and y is 0; z is the right boundary's z plus
				// an integer offset from -3 to 2.
				Vector3 randomSpawn = new Vector3(UnityEngine.Random.Range(_BoundaryLeft.transform.position.x, _BoundaryRight.transform.position.x), 0, _BoundaryRight.transform.position.z + UnityEngine.Random.Range(-3, 3));
				GameObject npcNew = Instantiate(inPrefabs[UnityEngine.Random.Range(0, inPrefabs.Count)]);
				npcNew.transform.position = randomSpawn;
				npcNew.transform.parent = _ContainerGO.transform;
			}
		}
	}
}
