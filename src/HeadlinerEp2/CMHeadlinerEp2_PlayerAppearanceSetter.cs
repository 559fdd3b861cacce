/*
 * Applies the player's saved avatar choice at game start. Each skinned mesh renderer under the
 * object gets the material picked by _PlayerAvatarMaterial, and only the renderer at index
 * _PlayerAvatarModel stays active.
 */
using UnityEngine;
using System.Collections.Generic;

using Headliner;



namespace HeadlinerEp2
{
	public class CMHeadlinerEp2_PlayerAppearanceSetter : CMBaseBehaviour
	{	
		public List<Material>				_Materials = new List<Material>();
		public List<SkinnedMeshRenderer>	_Models = new List<SkinnedMeshRenderer>();

		public float						_RimPower = 4.85f;

		public override void OnGameStart()
		{
			base.OnGameStart();

			int MaterialID = 0, ModelID = 0;

			// Replaces any list set in the inspector, so model IDs index this search order.
			_Models = K.Unity.GetChildComponentRecursiveAll<SkinnedMeshRenderer>(gameObject);

			MaterialID = CMHeadlinerEp2ScenarioProgress.Get().Vars._PlayerAvatarMaterial;
			ModelID = CMHeadlinerEp2ScenarioProgress.Get().Vars._PlayerAvatarModel;
			
			ChangeAppearance(ModelID, MaterialID);
		}

		public void ChangeAppearance(int inModelID, int inMaterialID )
		{
			for(int i = 0; i < _Models.Count; i++)
			{
				// Reading .material gives each renderer its own material instance, so the rim
				// power change stays per renderer.
				_Models[i].material = _Materials[inMaterialID];
				_Models[i].material.SetFloat("_RimPower", _RimPower);

				_Models[i].gameObject.SetActive(false);

				if(i == inModelID)
					_Models[i].gameObject.SetActive(true);
			}
		}
	}
}
