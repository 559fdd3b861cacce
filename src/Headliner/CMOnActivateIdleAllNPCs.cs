/*
 * On enable, sets every street NPC in range to idle and remembers each one. Range covers the whole
 * scene, or half the attached collider's x width when there is a collider. Each NPC can be told to
 * face a target. On disable, when restoring is on, each remembered NPC's brain state is reset and
 * the list is cleared.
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
	public class CMOnActivateIdleAllNPCs : CMBaseBehaviour
	{
		[Header("Face Position")]
		public bool _ShouldFaceObject = false;
		public GameObject _FaceObject;

		public bool _ActivateOnlyOnce = true;
		public bool _RestoreNormalAfterDeactivate = true;
		public List<GameObject> _ExcludeList = new List<GameObject>(); //exclude any cs npcs or dialogue hijacks
		protected List<CMStreetNPC> _NPCsFrozen = new List<CMStreetNPC>();
		protected bool _HasActivated = false;
		protected bool _HasDeactivated = false;
		protected Collider _myCollider;

		public override void OnEnable()
		{
			base.OnEnable();
			if (_HasActivated && _ActivateOnlyOnce)
				return;

			_HasActivated = true;

			_myCollider = GetComponent<Collider>();

			float aRadius = -1;
			if (_myCollider)
			{
				aRadius = Mathf.Abs(_myCollider.bounds.size.x / 2);
			}

			CMStreetNPC[] aNPCs = FindObjectsOfType<CMStreetNPC>();
			foreach (CMStreetNPC aStreetNPC in aNPCs)
			{
				if (_ExcludeList.Contains(aStreetNPC.gameObject))
					continue;

				if (aRadius > 0)
				{
					// The test uses strict less-than, so an NPC exactly on the radius is skipped.
					if (!((aStreetNPC.transform.position - transform.position).sqrMagnitude < aRadius * aRadius))
						continue;
				}

				// Null is passed when facing is off.
				aStreetNPC.SetToIdle(!_ShouldFaceObject?null:_FaceObject);
				_NPCsFrozen.Add(aStreetNPC);
			}
		}

		public override void OnDisable()
		{
			// With _ActivateOnlyOnce, only the first disable runs. This does not depend on whether
			// enable found any NPCs.
			if (_HasDeactivated && _ActivateOnlyOnce)
				return;

			_HasDeactivated = true;

			if (_RestoreNormalAfterDeactivate)
			{
				foreach (CMStreetNPC aNPC in _NPCsFrozen)
				{
					if (aNPC.MyBrain)
					{
						// ChangeState(null) is applied to every frozen NPC that has a brain.
						// Clearing the list afterwards keeps a later enable from restoring stale
						// entries.
						aNPC.MyBrain.ChangeState(null);
					}
				}
				_NPCsFrozen.Clear();
			}
		}
	}
}
