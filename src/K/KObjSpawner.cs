/*
 * Instantiates prefabs from _PrefabList at this object's position and rotation, picking one by
 * index or index 0 by default, and names each clone after its prefab with "_instance" appended.
 */
using UnityEngine;


namespace K
{
	public class KObjSpawner : MonoBehaviour 
	{
		public GameObject[]						_PrefabList					= null;

		public KObjSpawner()
		{
		}

		void Start() 
		{

		}

		void Update()
		{

		}

		public GameObject SpawnObject()
		{
			return SpawnObject(0);
		}

		public GameObject SpawnObject(uint inIndex)
		{
			// The index is unsigned, so only indices past the end can be out of range. These, like
			// null entries, are logged and give a null return.
			if (inIndex < _PrefabList.Length)
			{
				if (_PrefabList[inIndex])
				{
					// Because the argument is a GameObject, this call goes to the protected
					// overload below, not back to the uint one.
					return SpawnObject(_PrefabList[inIndex]);
				}
				else
				{
					Log.Error("KObjSpawner [" + this.name + "] trying to Spawn but prefat in Index[" + inIndex + "] is NULL!");
				}
			}
			else
			{
				Log.Error("KObjSpawner [" + this.name + "] trying to Spawn but passed in Index is too big!");
			}

			return null;
		}


		/// 
		///
		///
		protected GameObject SpawnObject(GameObject inObj)
		{
			GameObject _Instance = GameObject.Instantiate(inObj, this.transform.position, this.transform.rotation);
			if (_Instance)
			{
				_Instance.name = inObj.name + "_instance";
			}
			return _Instance;
		}
	}

}
