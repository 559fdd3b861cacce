/*
 * Spawns an item, holds it at a hand bone while the "Throw" animation plays, and releases it after
 * a delay, either at a target or with a velocity based on facing. The held item's references are
 * cleared on release, so OnUpdate's second part ends the state once the animation has played and
 * nothing is held. If the state is left before release, OnExit drops the item. Throwing can start
 * a panic on release, and a state marked as a crime reports itself on every exit.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI
{
    public class CMStreetAI_Throw : CMStreetAI_Base
    {
        [Header("General Settings")]
        public GameObject _PrefabToThrow;
        public bool _ThrowCausesPanic;
        public bool _IsCrime;

        [Header("Throw Mode: At Target")]
        public GameObject _ThrowTarget;
        /// <summary>
        /// SetThrowTarget sets this together with the target; otherwise it stays as configured.
        /// </summary>
        public bool _ThrowAtTarget;

        [Header("Throw Mode: With Velocity")]
        public Vector3 _ThrowVector = new Vector3(1.0f, 1.5f, 0.0f);
        public float _ThrowForce = 10.0f;
        public Vector3 _ThrowAngularVelocity = new Vector3(0.0f, 0.0f, -240f);

        /// <summary>
        /// Non-null only while the item is held; cleared once thrown.
        /// </summary>
        protected GameObject _ThrowableGO;
        protected IStreetThrowable _ThrowableInterface;
        protected Rigidbody _ThrowableRB;

        [Header("Holding in Hand")]
        public float _ThrowDetachDelay = 0.8f;
        public string _HoldGOName = "Hand_R";
        public Vector3 _HoldPosition = Vector3.zero;
        public Vector3 _HoldRotation = Vector3.zero;
        public Vector3 _HoldScale = Vector3.one;


        protected GameObject _HoldGO;

        /// <summary>
        /// Scene time at entry, used to time the release.
        /// </summary>
        protected float _EnterTime = -1.0f;

        protected NavMeshAgent _myNavMeshAgent;
        protected Animator _myAnimator;

        public override void OnInitialize()
        {
            base.OnInitialize();

            _myAnimator = GetComponent<Animator>();
            _myNavMeshAgent = GetComponent<NavMeshAgent>();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _myNPC.StopCurrentMovement();

            _myNPC._AutoUpdateAnimator = false;

            if (_myAnimator)
            {
                _myAnimator.CrossFade("Throw", 0.01f);
            }

            _EnterTime = CMSceneLogic.Get().SceneTime;

            if (_PrefabToThrow)
            {
                _ThrowableGO = Object.Instantiate(_PrefabToThrow);
                _ThrowableGO.SetActive(true);
                _ThrowableRB = _ThrowableGO.GetComponent<Rigidbody>();
                // Kinematic keeps physics from moving the item while it is being placed at the
                // hand each frame.
                if (_ThrowableRB)
                {
                    _ThrowableRB.isKinematic = true;
                }

                _ThrowableInterface = _ThrowableGO.GetComponent<IStreetThrowable>();

                // Find the hand or whatever bone in the NPC
                if (!string.IsNullOrEmpty(_HoldGOName))
                {
                    // Falls back to the thrower itself if no child has that name; with an empty
                    // name, _HoldGO is not assigned here.
                    _HoldGO = K.Unity.GetGameObjectChildRecursive(gameObject, _HoldGOName);
                    if (_HoldGO == null)
                    {
                        _HoldGO = gameObject;
                    }
                }
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            float timeSinceEnter = CMSceneLogic.Get().SceneTime - _EnterTime;
            if (_ThrowableGO)
            {
                if (_HoldGO)
                {
                    // The item is created without a parent, so setting local values places it in
                    // world space at the bone plus the offset.
                    _ThrowableGO.transform.localPosition = _HoldGO.transform.position + _HoldPosition;
                    _ThrowableGO.transform.localRotation = _HoldGO.transform.rotation * Quaternion.Euler(_HoldRotation);
                    _ThrowableGO.transform.localScale = _HoldScale;
                }

                if (timeSinceEnter >= _ThrowDetachDelay)
                {
                    // Throw thingie

                    if (_ThrowCausesPanic)
                    {
                        CMStreetLogic.Get().PanicStart(gameObject.transform.position);
                    }

                    // Unparenting keeps the item from following the thrower once released.
                    _ThrowableGO.transform.parent = null;

                    Vector3 velocity;

                    Vector3 direction = new Vector3(Mathf.Sign(gameObject.transform.forward.x) * _ThrowVector.x, _ThrowVector.y, _ThrowVector.z);
                    // Example: facing +x with the default vector (1, 1.5, 0) and force 10 gives
                    // about (5.55, 8.32, 0).
                    velocity = direction.normalized * _ThrowForce;

                    // An IStreetThrowable component takes over the release; the raw rigid body is
                    // used only without one.
                    if (_ThrowableInterface != null)
                    {
                        _ThrowableGO.transform.parent = null;
                        if(_ThrowAtTarget)
                        {
                            _ThrowableInterface.ThrownAt(_ThrowTarget);
                        }
                        else
                        {
                            _ThrowableInterface.ThrownWithVelocity(velocity, _ThrowAngularVelocity);
                        }
                        
                    }
                    else if (_ThrowableRB)
                    {
                        _ThrowableRB.isKinematic = false;
                        // Angular velocity is given in degrees per second and converted, so -240
                        // becomes about -4.19 rad/s.
                        _ThrowableRB.angularVelocity = _ThrowAngularVelocity * Mathf.Deg2Rad;
                        _ThrowableRB.velocity = velocity;
                    }

                    // Dropping the references hands the item off; OnExit will no longer touch it.
                    _ThrowableGO = null;
                    _ThrowableRB = null;
                    _ThrowableInterface = null;
                }
            }

            // Return to idle when anim ends
            if (_ThrowableGO == null && _myAnimator)
            {
                AnimatorStateInfo curState = _myAnimator.GetCurrentAnimatorStateInfo(0);

                // normalizedTime is read from whatever state layer 0 is in at that moment.
                if (curState.normalizedTime >= 1.0f)
                {
                    _myBrain.ChangeState(null);
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            _myNPC._AutoUpdateAnimator = true;

            // Only an item still held, because the state ended before the release delay, is
            // dropped here.
            if (_ThrowableGO != null)
            {
                if (_ThrowableInterface != null)
                {
                    _ThrowableInterface.DropThrowable(gameObject);
                }
                else if (_ThrowableRB)
                {
                    _ThrowableRB.isKinematic = false;
                }
            }

            // Runs on every exit with the flag set, whether or not the item was thrown.
            if (_IsCrime)
            {
                // DontRequireReceiver lets the message go out even when no component handles it.
                SendMessage("MsgICommitedACime", SendMessageOptions.DontRequireReceiver);
                CMStreetLogic.Get().OnCrimeCommited(gameObject.transform.position, gameObject);
            }
        }


        public void SetThrowTarget(GameObject inTarget)
        {
            // Switches the release to the ThrownAt path, which only an IStreetThrowable on the
            // item can use.
            _ThrowAtTarget = true;
            _ThrowTarget = inTarget;
        }
    }

}
