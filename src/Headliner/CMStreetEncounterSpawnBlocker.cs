/*
 * On Awake, registers its GameObject as an encounter blocker and logs its hierarchy name when the
 * DEBUG.LogEncounterBlockers flag is on.
 */
using UnityEngine;

namespace Headliner
{
	public class CMStreetEncounterSpawnBlocker : MonoBehaviour
	{
		public void Awake()
		{
			CMStreetEncounterManager.RegisterEncounterBlocker(gameObject);

            if (Globals.sCfg.GetBool("DEBUG.LogEncounterBlockers"))
                K.Log.Msg("CMStreetEncounterSpawnBlocker Registered: " + K.Unity.GetHierarchicalName(gameObject));
		}
	}
}
