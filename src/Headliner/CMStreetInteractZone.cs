/*
 * Marks an area where the player can activate something. While the player is inside, a
 * camera-facing icon grows and brightens, and a click on the outer icon or the submit button fires
 * the activation. Trigger enter and exit set the shared _IsPlayerInside flag and the zone's layer.
 * OnGameUpdate reads that flag each frame to animate the icons, swap the layer of
 * _FocusedHilightGO and check for input. Activation enables a target object and components, spawns
 * a prefab, invokes a UnityEvent and may destroy the zone; derived classes can override
 * OnActivated.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;

namespace Headliner
{
    //-----------------------------------------------------------------//
    //-----------------------------------------------------------------//
    public class CMStreetInteractZone : CMStreetEntityBase
    {
        /// <summary>
        /// Passed as speaker to any CMFungusFlowchartController found on the enabled object or on
        /// the spawned prefab.
        /// </summary>
        public GameObject _SourceGO = null;
        public SpriteRenderer _OuterIcon = null;
        public SpriteRenderer _InnerIcon = null;
        /// <summary>
        /// Shown while the mouse is over the outer icon; OnGameStart falls back to the regular
        /// sprite, so without one the swap changes nothing.
        /// </summary>
        public Sprite _InnerIconHilightSprite = null;
        protected Sprite _InnerIconRegularSprite = null;


		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        [Header("On Player Inside")]
        public GameObject _FocusedHilightGO = null;
        /// <summary>
        /// Layer of _FocusedHilightGO at game start; it is restored when the player is not inside
        /// and before the zone destroys itself on activation.
        /// </summary>
        protected LayerMask _FocusedHilightGO_OriginalLayer = 0;

        /// <summary>
        /// Fires once per stay without needing input or avatar control; leaving the trigger re-arms
        /// it.
        /// </summary>
        public bool _AutoActivate = false;

        /// <summary>
        /// Sets the inside flag every update, so leaving the trigger only clears it until the next
        /// frame.
        /// </summary>
        public bool _PretendPlayerIsInside = false;
        protected bool _IsPlayerInside = false;
        protected bool _HasAutoActivated = false;
        public UnityEvent _ActivatedCallback = null;

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        [Header("On Activated: Objects")]
        public GameObject _EnableGameObject = null;
        public MonoBehaviour[] _EnableComponents = null;

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        [Header("On Activated: Spawn Prefab")]
        public GameObject _SpawnPrefab = null;
        public bool _SpawnPrefabInCenter = false;
        public bool _SpawnPrefabApplyRotation = false;
        
        
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		[Header("Interact Icon")]
		public bool _ShowIndicatorIcon = true;
        /// <summary>
        /// The spin angle is this value times the scene time.
        /// </summary>
        public float _IconRotSpeed = 5.0f;
        /// <summary>
        /// Fraction of the base scale used while the player is outside.
        /// </summary>
        public float _IconIdleScaleMul = 0.5f;
        /// <summary>
        /// Seconds for the scale and the outer alpha to ramp fully between idle and active.
        /// </summary>
        public float _IconScaleUpDuration = 0.5f;
        /// <summary>
        /// Read from the outer icon's x scale at start and applied to all three axes.
        /// </summary>
        protected float _IconBaseScale = 1.0f;
        public float _IconAlphaIdle = 0.5f;
        public float _IconAlphaActive = 1.0f;

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        [Header("vibration")]
        public bool _OnEnterVibrate = true;

        [Header("On Activated")]
        public bool _DestroyOnActivate = true;
        public bool _StopPlayerMovement = true;
        public bool _UnchildEnableGameObject = true;

        [Header("SFX")]
        public bool _PlaySFX = true;
        public AudioClip _sfxOnEnter = null;
        public AudioClip _sfxOnActivate = null;
    

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        public GameObject GetInterIconOuterGO()
        {
            return _OuterIcon ? _OuterIcon.gameObject : null;
        }
		public bool IsPlayerInside { get { return _IsPlayerInside; } }

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        public override void OnGameStart()
        {
            base.OnGameStart();

            if(_InnerIcon)
            {
                // The inner icon starts fully transparent and fades in only while the player is
                // inside.
                _InnerIconRegularSprite = _InnerIcon.sprite;
                if(_InnerIconHilightSprite == null)
                {
                    _InnerIconHilightSprite = _InnerIcon.sprite;
                }
                K.Utils.SetSpriteRendererAlpha(_InnerIcon, 0.0f);
            }
            if(_OuterIcon)
            {
                if(!_ShowIndicatorIcon)
                {
                    // Hidden here, and because the indicator block in OnGameUpdate runs only when
                    // _ShowIndicatorIcon is set, it stays hidden.
                    _OuterIcon.gameObject.SetActive(false);
                }
                _IconBaseScale = _OuterIcon.transform.localScale.x;
                // The icon starts at its idle scale and grows while the player is inside.
                _OuterIcon.transform.localScale = new Vector3( _IconBaseScale * _IconIdleScaleMul, _IconBaseScale * _IconIdleScaleMul, _IconBaseScale * _IconIdleScaleMul);
            }
            if(_FocusedHilightGO)
            {
                _FocusedHilightGO_OriginalLayer = _FocusedHilightGO.layer;
            }
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            if(_PretendPlayerIsInside)
            {
            	_IsPlayerInside = true;
            }

            if(_FocusedHilightGO)
            {
                if(_IsPlayerInside)
                {
                    // While the player is inside, the focused object sits on the highlighted
                    // layer; otherwise it goes back to its original layer each frame.
                    _FocusedHilightGO.layer = LayerMask.NameToLayer("Headliner_Highlighted");
                }
                else
                {
                    _FocusedHilightGO.layer = _FocusedHilightGO_OriginalLayer;
                }
            }

            // Without a main camera, no icon is turned, spun or faded.
            if(Camera.main)
            {
                // Per-second rates. With defaults, alpha 0.5→1 over 0.5 s is 1 per second and
                // scale 0.5→1 (base 1, idle 0.5) is 1 per second, so both finish in 0.5 s.
                float aDelta = Mathf.Abs(_IconAlphaIdle - _IconAlphaActive) / _IconScaleUpDuration;
                float sDelta = Mathf.Abs(_IconBaseScale - (_IconBaseScale * _IconIdleScaleMul)) / _IconScaleUpDuration;

                if(_OuterIcon)
                {
                    // LookAt resets the icon to the camera's orientation every frame, so Rotate
                    // applies the total angle rather than adding up; at speed 5 and scene time 10
                    // s the icon is turned 50 degrees.
                    _OuterIcon.transform.LookAt(_OuterIcon.transform.position + Camera.main.transform.rotation * Vector3.forward,
                                              Camera.main.transform.rotation * Vector3.up);
                    float angle = _IconRotSpeed * CMSceneLogic.Get().SceneTime;
                    _OuterIcon.transform.Rotate(Vector3.back, angle);

                    float scale = _OuterIcon.transform.localScale.x;
                    // Grows while the player is inside and shrinks outside, clamped between idle
                    // and base scale.
                    scale += sDelta * CMSceneLogic.Get().SceneTimeDelta * (IsPlayerInside ? 1 : -1);
                    scale = Mathf.Clamp(scale, _IconBaseScale * _IconIdleScaleMul, _IconBaseScale);
                    _OuterIcon.transform.localScale = new Vector3(scale, scale, scale);

                    float alpha = _OuterIcon.color.a;
                    // The alpha is read back from the renderer each frame, so the fade continues
                    // from wherever it stopped.
                    alpha += aDelta * CMSceneLogic.Get().SceneTimeDelta * (IsPlayerInside ? 1 : -1);
                    K.Utils.SetSpriteRendererAlpha(_OuterIcon, Mathf.Clamp(alpha, _IconAlphaIdle, _IconAlphaActive));
                    
                }
                if(_InnerIcon)
                {
                    _InnerIcon.transform.LookAt(_InnerIcon.transform.position + Camera.main.transform.rotation * Vector3.forward,
                                              Camera.main.transform.rotation * Vector3.up);
                    // The outer icon is used for the hover test, so an inner icon without an outer
                    // one is never hovered.
                    _InnerIcon.sprite = K.Unity.IsMouseOverGameObject(GetInterIconOuterGO()) ? _InnerIconHilightSprite : _InnerIconRegularSprite;

                    float alpha = _InnerIcon.color.a;

                    // The inner alpha ramps between 0 and the active alpha at active/duration per
                    // second (2 per second with defaults), so it fades fully out after the player
                    // leaves.
                    alpha += (_IconAlphaActive) / _IconScaleUpDuration * CMSceneLogic.Get().SceneTimeDelta * (IsPlayerInside ? 1 : -1);
                    K.Utils.SetSpriteRendererAlpha(_InnerIcon, Mathf.Clamp(alpha, 0.0f, _IconAlphaActive));
                }
            }

            if(_IsPlayerInside)
            {
            	// Input activation needs the player to control the avatar and no Fungus flowchart
            	// to be playing or fading out.
            	bool p1CanProcess = CMStreetLogic.Get().CanPlayerControlAvatar()
            						&& !CMFungusFlowchartController.IsFungusPlayingOrFadingOut()
            						;
                // A click counts only when it lands on the outer icon.
                bool activatedByInput = Inputter.GetMouseButtonDown(0) && K.Unity.IsMouseOverGameObject(GetInterIconOuterGO());

                // Submit counts only when the player's AI reports this zone as its current
                // interact zone, so with overlapping zones only that one responds.
                if(!activatedByInput && Inputter.GetButtonUp_Submit())
                {
                    Headliner.AI.CMStreetAI_Player aip = CMStreetLogic.PlayerGO.GetComponent<Headliner.AI.CMStreetAI_Player>();
                    activatedByInput = aip && (aip.GetCurrentInteractZone() == this);
                }

                // Auto-activation ignores both the input checks and whether the player can control
                // the avatar, and fires once until the player leaves.
                if((_AutoActivate && !_HasAutoActivated) || ( p1CanProcess && activatedByInput))
                {
                    // Set on both paths; only auto activation reads it, and trigger exit clears
                    // it.
                    _HasAutoActivated = true;
                    if(_StopPlayerMovement)
                    {
                        CMStreetNPC npc = CMStreetLogic.PlayerGO.GetComponent<CMStreetNPC>();
                        if(npc)
                        {
                            npc.StopCurrentMovement();
                        }
                        // Only input-driven activation blocks player input for this frame; auto
                        // activation does not.
                        if(!_AutoActivate)
                        {
                            CMSceneLogic.Get().BlockPlayerInputThisFrame();
                        }
                    }
                    OnActivated();
                }
            }

            if(_ShowIndicatorIcon)
            {
            	// Both indicators hide while a Fungus flowchart plays or fades out; the inner one
            	// also needs the player inside.
            	bool ShowPlayerOrFungusMercyIndicators = true
            		&& !CMFungusFlowchartController.IsFungusPlayingOrFadingOut()
            		;
            	
                if(_OuterIcon)
                    _OuterIcon.gameObject.SetActive( ShowPlayerOrFungusMercyIndicators);
                if(_InnerIcon)
                    _InnerIcon.gameObject.SetActive(IsPlayerInside && ShowPlayerOrFungusMercyIndicators);
            }
        }

        protected virtual void OnActivated()
        {
            if(_EnableGameObject)
            {
                if(_UnchildEnableGameObject)
                {
                    // Unparenting first keeps the enabled object alive when the zone destroys
                    // itself below, since destroying a parent destroys its children.
                    _EnableGameObject.transform.parent = null;
                }
                _EnableGameObject.SetActive(true);

                CMFungusFlowchartController ff = _EnableGameObject.GetComponent<CMFungusFlowchartController>();
                if(ff)
                {
                    ff.SetSpeakerGO(_SourceGO);
                }
            }
            if(_EnableComponents != null && _EnableComponents.Length > 0)
            {
                foreach(MonoBehaviour mm in _EnableComponents)
                {
                    if(mm)
                    {
                        mm.enabled = true;
                    }
                }
            }
            // Passing true makes the clone active from the moment it is instantiated.
            SpawnPrefab(true);

            if(_ActivatedCallback != null)
            {
                _ActivatedCallback.Invoke();
            }
            // The highlight layer is restored here because this zone's update no longer runs once
            // it is gone. Destroy takes effect after the current update, so the activation sound
            // below still plays.
            if(_DestroyOnActivate)
            {
                if(_FocusedHilightGO)
                {
                    _FocusedHilightGO.layer = _FocusedHilightGO_OriginalLayer;
                }
                GameObject.Destroy(this.gameObject);
            }
            if(_PlaySFX && _sfxOnActivate)
            {
                Audio.CMSceneMusicController.PlayUISFX(_sfxOnActivate);
            }
        }

        /// <summary>
        /// Clones _SpawnPrefab in the requested active state: the source's own flag is set before
        /// Instantiate so the clone inherits it, then put back. Returns null when no prefab is set.
        /// </summary>
        protected GameObject SpawnPrefab(bool inSetActive)
        {
            if(_SpawnPrefab)
            {
                bool sourceWasActive = _SpawnPrefab.activeSelf;
                _SpawnPrefab.SetActive(inSetActive);
                GameObject spawned = GameObject.Instantiate(_SpawnPrefab);
                _SpawnPrefab.SetActive(sourceWasActive);

                // Otherwise the clone keeps the prefab's own position and rotation.
                if(_SpawnPrefabInCenter)
                {
                    spawned.transform.position = this.gameObject.transform.position;
                }
                if(_SpawnPrefabApplyRotation)
                {
	                spawned.transform.rotation = this.gameObject.transform.rotation;
                }

                CMFungusFlowchartController ff = spawned.GetComponent<CMFungusFlowchartController>();
                if(ff)
                {
                    ff.SetSpeakerGO(_SourceGO);
                }

                spawned.SetActive(inSetActive);
                return spawned;
            }
            return null;
        }

        public override void OnGameTriggerEnter(Collider inCol)
        {
            base.OnGameTriggerEnter(inCol);

            if(inCol.gameObject.tag == "Player")
            {
                // The zone's own object also moves to the highlighted layer while the player is
                // inside.
                _IsPlayerInside = true;
                this.gameObject.layer = LayerMask.NameToLayer("Headliner_Highlighted");


                // While a Fungus flowchart plays or fades out, the entry sound and vibration are
                // skipped, but the player still counts as inside.
                if(!CMFungusFlowchartController.IsFungusPlayingOrFadingOut())
                {
	                if(_PlaySFX && _sfxOnEnter)
	                {
	                    Audio.CMSceneMusicController.PlayUISFX(_sfxOnEnter);
	                }
	                
	                if(_OnEnterVibrate) {
		                HeadlinerVibrator.DoInteractZoneEntered();
	                }
            	}
                
                
            }
        }

        public override void OnGameTriggerExit(Collider inCol)
        {
            base.OnGameTriggerExit(inCol);
            
            if(inCol.gameObject.tag == "Player")
            {
                // Clearing _HasAutoActivated re-arms auto activation; the zone's layer goes to
                // "Default" whatever layer it had before entry.
                _IsPlayerInside = false;
                _HasAutoActivated = false;
                this.gameObject.layer = LayerMask.NameToLayer("Default");
            }
        }
    }
}
