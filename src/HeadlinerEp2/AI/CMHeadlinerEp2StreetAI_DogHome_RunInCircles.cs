/*
 * Dog behaviour state that circles a rally point by walking between four points offset on X and Z,
 * then leaves after a randomized duration. OnEnter heads to the first point, and each arrival in
 * OnUpdate advances _Corner and sends the dog to the next one. The duration countdown only starts
 * once the first point has been reached, and the dog stops moving while a conversation runs.
 */
using K;
using System.Collections.Generic;
using UnityEngine;
namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_DogHome_RunInCircles : Headliner.AI.CMStreetAI_Base {
		public float _MaxDuration = 10;
		public float _RadiusX = 3;
		public float _RadiusZ = 2;
		public List<GameObject> _RallyPoints = new();
		protected float _DurationCounter;
		protected CMHeadlinerEp2CompDoggo _myDoggo;
		protected Vector3 _RallyPoint;
		protected int _Corner;
		protected bool _HasReachedFirstPoint;
		public override void OnEnter() {
			base.OnEnter();
			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo>();
			_myDoggo.SetAnimDefault(false);
			_DurationCounter = Random.Range(_MaxDuration * 0.75f, _MaxDuration * 1.25f);
			_RallyPoint = _RallyPoints == null || _RallyPoints.Count <= 0 ? _myDoggo._SpawnPos : _RallyPoints.ArrayRandomElement().transform.position;
			_HasReachedFirstPoint = false;
			_Corner = 0;
			GoToCorner();
		}
		public override void OnUpdate() {
			base.OnUpdate();
			if (_HasReachedFirstPoint) {
				_DurationCounter -= Headliner.CMSceneLogic.Get().SceneTimeDelta;
				if (_MaxDuration > 0 && _DurationCounter <= 0) { _myDoggo.ChangeBehaviorAI(); return; }
			}
			if (_myDoggo.IsInConvo()) { _myDoggo.StopMoving(); } else if (_myDoggo.HasReachedDestination()) {
				_HasReachedFirstPoint = true;
				_Corner++;
				// The corner index wraps through 0 to 3: with radii 3 and 2 the offsets are
				// (+3,0), (0,+2), (-3,0), (0,-2).
				if (_Corner >= 4) { _Corner = 0; }
				Vector3 corner = _RallyPoint;
				corner.x += _RadiusX * (_Corner == 0 ? 1 : (_Corner == 2 ? -1 : 0));
				corner.z += _RadiusZ * (_Corner == 1 ? 1 : (_Corner == 3 ? -1 : 0));
				// Height comes from the dog itself rather than the rally point, so the target
				// stays level with the dog.
				corner.y = transform.position.y;
				_myDoggo.MoveTo(corner);
			}
		}
		protected void GoToCorner() {
			Vector3 corner = _RallyPoint;
			corner.x += _RadiusX * (_Corner == 0 ? 1 : (_Corner == 2 ? -1 : 0));
			corner.z += _RadiusZ * (_Corner == 1 ? 1 : (_Corner == 3 ? -1 : 0));
			corner.y = transform.position.y;
			_myDoggo.MoveTo(corner);
		}
	}
}
