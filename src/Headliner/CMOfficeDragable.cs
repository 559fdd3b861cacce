using UnityEngine;
using Headliner.Audio;

namespace Headliner
{
	/// <summary>
	/// Mouse drag for office desk objects (papers, stamps). The object keeps its depth and moves in
	/// the camera's view plane under the mouse, keeping the offset at which it was grabbed. Sends
	/// OnDragStart and OnDragEnd to its own object and broadcasts MsgOfficeOnDragBegin to all.
	/// </summary>
	public class CMOfficeDragable : CMBaseBehaviour
	{
		/// <summary>
		/// The object held by the mouse right now, or null.
		/// </summary>
		public static CMOfficeDragable DraggedInstance;

		// Dropping off the table sends the object back to where the drag began.
		public bool _MustBePlacedOnTable = true;
		public float _SnapBackDuration = 0.25f;

		[Header("Sfx")]
		public AudioClip _SfxPickup;
		public AudioClip _SfxDrop;

		protected bool _IsBeingDragged = false;
		public bool IsBeingDragged { get { return _IsBeingDragged; } }

		protected bool _IsSnappingBackToStart = false;
		public bool IsSnappingBackToStart { get { return _IsSnappingBackToStart; } }

		protected Vector3 _PreDragPosition;
		protected Vector3 _SnapBackFrom;
		protected float _SnapBackTime = 0f;
		protected Vector3 _GrabOffset;

		public override void OnGameUpdate()
		{
			if (!_IsSnappingBackToStart)
			{
				return;
			}

			_SnapBackTime += CMSceneLogic.Get().SceneTimeDelta;
			float t = (_SnapBackDuration > 0f) ? Mathf.Clamp01(_SnapBackTime / _SnapBackDuration) : 1f;
			// Only the view-plane position returns; depth stays as BringToTop left it.
			Vector3 pos = Vector3.Lerp(_SnapBackFrom, _PreDragPosition, t);
			pos.z = transform.position.z;
			transform.position = pos;
			if (t >= 1f)
			{
				_IsSnappingBackToStart = false;
			}
		}

		public override void OnGameDestroy()
		{
			if (DraggedInstance == this)
			{
				DraggedInstance = null;
			}
		}

		/// <summary>
		/// Moves the object back to where the last drag began over _SnapBackDuration.
		/// IsSnappingBackToStart holds until it gets there.
		/// </summary>
		public void BounceToPreDragPosition()
		{
			_SnapBackFrom = transform.position;
			_SnapBackTime = 0f;
			_IsSnappingBackToStart = true;
		}

		protected bool CanStartDrag()
		{
			return _HasStarted && !CMSceneLogic.IsGamePaused && DraggedInstance == null && !_IsSnappingBackToStart
				&& !CMFungusFlowchartController.IsFungusPlaying()
				&& CMOfficeLogic.Get() != null && !CMOfficeLogic.Get().IsExiting;
		}

		/// <summary>
		/// Where the mouse ray meets the plane facing the camera through the object's current
		/// position. False without a camera or when the ray runs parallel to the plane.
		/// </summary>
		protected bool GetMousePointOnDragPlane(out Vector3 oPoint)
		{
			oPoint = transform.position;
			Camera cam = Camera.main;
			if (cam == null)
			{
				return false;
			}

			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			Vector3 normal = cam.transform.forward;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 0.0001f)
			{
				return false;
			}
			float dist = Vector3.Dot(transform.position - ray.origin, normal) / denom;
			oPoint = ray.origin + ray.direction * dist;
			return true;
		}

		public void OnMouseDown()
		{
			if (!CanStartDrag())
			{
				return;
			}

			_IsBeingDragged = true;
			DraggedInstance = this;
			_PreDragPosition = transform.position;

			CMOfficeLogic.Get().BringToTop(gameObject);

			Vector3 mousePoint;
			_GrabOffset = GetMousePointOnDragPlane(out mousePoint) ? (transform.position - mousePoint) : Vector3.zero;

			if (_SfxPickup)
			{
				CMSceneMusicController.PlaySFX(_SfxPickup);
			}

			gameObject.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
			K.Unity.BroadcastAll<CMOfficeDragable>("MsgOfficeOnDragBegin", this, SendMessageOptions.DontRequireReceiver);
		}

		public void OnMouseDrag()
		{
			if (!_IsBeingDragged || CMSceneLogic.IsGamePaused)
			{
				return;
			}

			Vector3 mousePoint;
			if (GetMousePointOnDragPlane(out mousePoint))
			{
				transform.position = mousePoint + _GrabOffset;
			}
		}

		public void OnMouseUp()
		{
			if (!_IsBeingDragged)
			{
				return;
			}

			_IsBeingDragged = false;
			if (DraggedInstance == this)
			{
				DraggedInstance = null;
			}

			if (_SfxDrop)
			{
				CMSceneMusicController.PlaySFX(_SfxDrop);
			}

			if (_MustBePlacedOnTable && !CMOfficeLogic.Get().IsOnTable(gameObject))
			{
				BounceToPreDragPosition();
			}

			gameObject.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		}
	}
}
