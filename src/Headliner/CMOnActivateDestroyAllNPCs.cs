/*
 * On enable, finds every street NPC in the scene and destroys the ones that pass all filters. An
 * NPC must not be on the exclude list, must be within the radius of an attached collider if there
 * is one, and must belong to a listed faction when any are listed. Matches are gathered first and
 * destroyed afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Headliner.AI;
using UnityEngine.AI;

namespace Headliner
{
	public class CMOnActivateDestroyAllNPCs : CMBaseBehaviour
	{
		public bool _ActivateOnlyOnce = true;
		public List<GameObject> _ExcludeList = new List<GameObject>(); //exclude any cs npcs or dialogue hijacks
		public List<string> _FactionsFilter = new List<string>();
		protected bool _HasActivated = false;
		protected Collider _myCollider;

		public override void OnEnable()
		{
			base.OnEnable();
			if (_HasActivated && _ActivateOnlyOnce)
				return;

			_HasActivated = true;

			_myCollider = GetComponent<Collider>();

			// A value of -1 means there is no collider, which skips the distance test so the whole
			// scene is in range. Otherwise the radius is half the world bounds width on x. For
			// example, a box 10 wide gives radius 5, compared against squared distance 25.
			float aRadius = -1;
			if (_myCollider)
			{
				aRadius = Mathf.Abs(_myCollider.bounds.size.x / 2);
			}

			CMStreetNPC[] aNPCs = FindObjectsOfType<CMStreetNPC>();
			List<GameObject> aToBeDestroyed = new List<GameObject>();
			foreach (CMStreetNPC aStreetNPC in aNPCs)
			{
				if (_ExcludeList.Contains(aStreetNPC.gameObject))
					continue;

				if (aRadius > 0)
				{
					if ((aStreetNPC.transform.position - transform.position).sqrMagnitude > aRadius * aRadius)
						continue;
				}

				if (_FactionsFilter.Count > 0)
				{
					bool aShouldRemove = false;

					// While a faction filter is set, NPCs without an attacker component are kept.
					CMStreetCompAttacker aAttack = aStreetNPC.GetComponent<CMStreetCompAttacker>();
					if (aAttack == null)
						continue;

					// Factions are compared lower-cased and trimmed, so " Police" matches
					// "police".
					string aAttackerFaction= aAttack._Faction == null ? string.Empty : aAttack._Faction.ToLower().Trim();

					if (aAttack != null)
					{
						foreach (string aFaction in _FactionsFilter)
						{
							string aFactionLower = aFaction.ToLower().Trim();
							if (aFactionLower == aAttackerFaction)
							{
								aShouldRemove = true;
								break;
							}
						}
					}
				if (!aShouldRemove)
						continue;
				}
				aToBeDestroyed.Add(aStreetNPC.gameObject);
			}

			for (int i = 0; i < aToBeDestroyed.Count; i++)
			{
				Destroy(aToBeDestroyed[i]);
			}
		}

		public override void OnDisable()
		{
		}
	}
}
