/*
 * Trigger zone for the Player-tagged object. Entering pops in an interact icon, highlights the
 * zone and plays a sound; leaving slides the icon back and shrinks it. Each update swaps a
 * highlight object's layer, turns an indicator icon to face the camera, spins and fades it, and
 * fires activation either automatically or on a click over the interact icon. Activation enables
 * objects and components, spawns a prefab, invokes an event and can destroy the zone.
 */
using UnityEngine;
using System;
using Headliner.Audio;
namespace Headliner
{
	public class CMStreetInteractZone_old_v1_popup_icon : CMStreetEntityBase
	{
		/// <summary>
		/// Handed as the speaker to any flowchart controller found on the enabled object or the
		/// spawned prefab.
		/// </summary>
		public GameObject	  _SourceGO;

		public GameObject	  _IndicatorIconPrefab;
		protected GameObject	   _IndicatorIcon;
		protected SpriteRenderer   _IndicatorIconSprite;
		protected Color			_IndicatorIconColor;

		[Header("Interact Icon")]
		public GameObject	  _InteractIconPrefab;
		protected GameObject	   _InteractIcon;

		public GameObject InteractIcon { get {return _InteractIcon;} }

		protected bool			_IsPlayerInside;
		/// <summary>
		/// Cleared on trigger exit, so auto-activation can fire again on the next entry.
		/// </summary>
		protected bool			_HasAutoActivated;

		[Header("On Player Inside")]
		public GameObject	  _FocusedHilightGO;

		/// <summary>
		/// Read from and written back to GameObject.layer, an int, through LayerMask's implicit
		/// conversions.
		/// </summary>
		protected LayerMask	_FocusedHilightGO_OriginalLayer;

		public bool IsPlayerInside { get {return _IsPlayerInside;} }

		[Header("On Activated")]
		public bool		   _DestroyOnActivate = true;
		public bool		   _AutoActivate;
		public bool		   _StopPlayerMovement = true;
		public UnityEngine.Events.UnityEvent _ActivatedCallback;
		[Header("On Activated: Objects")]
		public GameObject	  _EnableGameObject;
		public bool		   _UnchildEnableGameObject = true;
		public MonoBehaviour[]	   _EnableComponents;
		[Header("On Activated: Spawn Prefab")]
		public GameObject	  _SpawnPrefab;
		public bool		   _SpawnPrefabInCenter;
		public bool		   _SpawnPrefabApplyRotation;

		[Header("Indicator Icon")]
		public bool		   	_ShowIndicatorIcon = true;
		public float			  _IndicatorIconRotSpeed = 10.0f;
		public float			  _InteractIconPopinDuration = 0.5f;
		/// <summary>
		/// Used both as the indicator icon's scale and as the interact icon's full scale when it
		/// pops in.
		/// </summary>
		public Vector3		 _InteractIconScale = new Vector3(0.5f, 0.5f, 0.5f);
		/// <summary>
		/// Sets the indicator icon's local position and is also the offset the interact icon moves
		/// by when it pops in.
		/// </summary>
		public Vector3		 _InteractIconPosition = new Vector3(0.0f, 2.0f, 0.0f);

		[Header("SFX")]
		public bool _PlaySFX = true;
		public AudioClip _sfxOnEnter;
		public AudioClip _sfxOnActivate;

	

		//	MonoBehaviour:
		public override void
				OnGameStart()
		{
			base.OnGameStart();

			if (_ShowIndicatorIcon && _IndicatorIconPrefab)
			{
				_IndicatorIcon = UnityEngine.Object.Instantiate(_IndicatorIconPrefab);
				_IndicatorIcon.transform.parent        = transform;
				_IndicatorIcon.transform.localPosition = _InteractIconPosition;
				_IndicatorIcon.transform.localScale    = _InteractIconScale;
				_IndicatorIconSprite = _IndicatorIcon.GetComponent<SpriteRenderer>();
				_IndicatorIconColor  = _IndicatorIconSprite.color;
			}

			if (_InteractIconPrefab)
			{
				_InteractIcon = UnityEngine.Object.Instantiate(_InteractIconPrefab);
				_InteractIcon.transform.parent        = transform;
				// This start offset is replaced on entry, where the icon is reset to zero and
				// tweened out.
				_InteractIcon.transform.localPosition = new Vector3(0, 3, 0);
				_InteractIcon.SetActive(false);
			}

			if (_FocusedHilightGO)
			{
				_FocusedHilightGO_OriginalLayer = _FocusedHilightGO.layer;
			}
		}

		public override void
				OnGameUpdate()
		{
			base.OnGameUpdate();
			if (_FocusedHilightGO)
			{
				if (_IsPlayerInside)
				{
					_FocusedHilightGO.layer = LayerMask.NameToLayer("Headliner_Highlighted");
				}
				else
				{
					_FocusedHilightGO.layer = _FocusedHilightGO_OriginalLayer;
				}
			}

			if (_IndicatorIcon)
			{
				if (Camera.main)
				{
					// Faces the icon along the camera's forward with the camera's up, keeping it
					// parallel to the view plane.
					_IndicatorIcon.transform.LookAt(_IndicatorIcon.transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
					// LookAt resets the rotation each frame, so the spin angle is absolute: at 10
					// degrees per second it is 50 degrees after 5 seconds.
					float angle = _IndicatorIconRotSpeed * CMSceneLogic.Get().SceneTime;
					_IndicatorIcon.transform.Rotate(Vector3.back, angle);
				}

				if (_IndicatorIconSprite)
				{
					var col = _IndicatorIconSprite.color;
					// Alpha rises while the player is outside and falls inside, making a full
					// swing in the pop-in duration. With a 0.5 duration and a 0.1 second frame,
					// each frame moves it by 0.2.
					col.a += ((!_IsPlayerInside) ? 1 : -1) * CMSceneLogic.Get().SceneTimeDelta / _InteractIconPopinDuration;
					col.a = Mathf.Clamp01(col.a);
					_IndicatorIconSprite.color = col;
				}
			}

			if (_IsPlayerInside)
			{
				// Auto-activation fires on the first update with the player inside, once until the
				// player leaves, and skips the input checks, including avatar control and the click
				// on the icon.
				if ((_AutoActivate && !_HasAutoActivated) || (CMStreetLogic.Get().CanPlayerControlAvatar() && Inputter.GetMouseButtonDown(0) && K.Unity.IsMouseOverGameObject(_InteractIcon)))
				{
					_HasAutoActivated = true;
					if (_StopPlayerMovement)
					{
						var npcComp = CMStreetLogic.PlayerGO.GetComponent<CMStreetNPC>();
						if (npcComp)	{	npcComp.StopCurrentMovement();	}
					}

					if (!_AutoActivate)
					{
						// Only the click path blocks player input; auto-activation leaves input
						// alone.
						CMSceneLogic.Get().BlockPlayerInputThisFrame(30);
					}

					OnActivated();
				}
			}

			if (_InteractIcon && _IsPlayerInside)
			{
				// While the player is inside, the icon is hidden whenever a Fungus flowchart plays
				// and shown otherwise, every frame.
				_InteractIcon.SetActive(!CMFungusFlowchartController.IsFungusPlaying());
			}
		}


		//	Methods:
		virtual protected void
				OnActivated()
		{
			//	Enable object:
			if (_EnableGameObject)
			{
				if (_UnchildEnableGameObject)
				{
					// Unparenting first keeps the enabled object alive if the zone is destroyed
					// below, since destroying a parent destroys its children.
					_EnableGameObject.transform.parent = null;
				}
				_EnableGameObject.SetActive(true);
				var fco = _EnableGameObject.GetComponent<CMFungusFlowchartController>();
				if (fco)	{	fco.SetSpeakerGO(_SourceGO);	}
			}
			if ((_EnableComponents != null) && (_EnableComponents.Length > 0))
			{
				foreach (var ev in _EnableComponents)
				{
					// Null entries are skipped.
					if (ev)	{	ev.enabled = true;	}
				}
			}

			//	Spawn prefab:
			if (_SpawnPrefab)
			{
				var	go  = GameObject.Instantiate(_SpawnPrefab);
				// Without these flags the prefab keeps its own position and rotation.
				if (_SpawnPrefabInCenter)	{	go.transform.position = gameObject.transform.position;	}
				if (_SpawnPrefabApplyRotation)	{	go.transform.rotation = gameObject.transform.rotation;	}
				var fco = go.GetComponent<CMFungusFlowchartController>();
				if (fco)	{	fco.SetSpeakerGO(_SourceGO);	}
				go.SetActive(true);
			}
			//	Send activation event:
			if (_ActivatedCallback != null)
			{
				_ActivatedCallback.Invoke();
			}
			//	Destroy self:
			if (_DestroyOnActivate)
			{
				if (_FocusedHilightGO)
				{
					// Restores the layer so the highlight object does not stay highlighted if it
					// outlives the zone.
					_FocusedHilightGO.layer = _FocusedHilightGO_OriginalLayer;
				}

				// Destroy is deferred to the end of the frame, so the icon and sound steps below
				// still run.
				Destroy(gameObject);
			}

			if (_InteractIcon)
			{
				if (_InteractIcon.activeSelf)
					if (CMFungusFlowchartController.IsFungusPlaying())
					{
						_InteractIcon.SetActive(false);
					}
			}

			if(_PlaySFX && _sfxOnActivate)
				Headliner.Audio.CMSceneMusicController.PlayUISFX(_sfxOnActivate);
			
		}

		public override void
				OnGameTriggerEnter(Collider inCol)
		{
			base.OnGameTriggerEnter(inCol);

			if (inCol.gameObject.tag == "Player")
			{
				_IsPlayerInside = true;

				//	Show interact icon:
				if (_InteractIcon)
				{
					_InteractIcon.SetActive(true);
					// The icon starts at local zero and is tweened separately along each nonzero
					// axis by the offset. Scale is set to full at once, so only the movement
					// animates.
					_InteractIcon.transform.localPosition = Vector3.zero;
					_InteractIcon.transform.localScale    = new Vector3(0.01f, 0.01f, 0.01f);
					if (_InteractIconPosition.x != 0) { iTween.MoveBy(_InteractIcon, iTween.Hash("x"	, _InteractIconPosition.x,	"time", _InteractIconPopinDuration, "easeType", "linear", "loopType", "none", "islocal", true)); }
					if (_InteractIconPosition.y != 0) { iTween.MoveBy(_InteractIcon, iTween.Hash("y"	, _InteractIconPosition.y,	"time", _InteractIconPopinDuration, "easeType", "linear", "loopType", "none", "islocal", true)); }
					if (_InteractIconPosition.z != 0) { iTween.MoveBy(_InteractIcon, iTween.Hash("z"   , _InteractIconPosition.z,  "time", _InteractIconPopinDuration, "easeType", "linear", "loopType", "none", "islocal", true)); }
					_InteractIcon.transform.localScale = _InteractIconScale;	//	stop scaling from 0 to 1 in popping in.
				}

				// Exit sets the zone to the Default layer, not to its earlier layer.
				gameObject.layer = LayerMask.NameToLayer("Headliner_Highlighted");


				if(_PlaySFX && _sfxOnEnter)
					Headliner.Audio.CMSceneMusicController.PlayUISFX(_sfxOnEnter);
			}
		}

		public override void
				OnGameTriggerExit(Collider inCol)
		{
			base.OnGameTriggerExit(inCol);

			if (inCol.gameObject.tag == "Player")
			{
				_IsPlayerInside = false;
				_HasAutoActivated = false;

				//	Hide interact icon:
				if (_InteractIcon)
				{
					// The pop-in offsets are reversed and the icon shrinks to zero over the same
					// duration. It stays active at zero scale, because the update only touches it
					// while the player is inside.
					iTween.MoveBy(_InteractIcon, iTween.Hash("x", -_InteractIconPosition.x, "time", _InteractIconPopinDuration, "easeType", "linear", "loopType", "none"));
					iTween.MoveBy(_InteractIcon, iTween.Hash("y", -_InteractIconPosition.y, "time", _InteractIconPopinDuration, "easeType", "linear", "loopType", "none"));
					iTween.MoveBy(_InteractIcon, iTween.Hash("z", -_InteractIconPosition.z, "time", _InteractIconPopinDuration, "easeType", "linear", "loopType", "none"));
					iTween.ScaleTo(_InteractIcon,   Vector3.zero, _InteractIconPopinDuration);
				}

				gameObject.layer = LayerMask.NameToLayer("Default");
			}
		}
	}
}
