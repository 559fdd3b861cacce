/*
 * Dog component holding the behavior shared by the dog AI states. It moves the dog through a
 * NavMeshAgent, with speed scaled by mood, feed and age from the scenario variables. It also plays
 * prefixed animation cross-fades, and barks whose pitch drops with age and which are throttled by
 * a cooldown. OnGameStart has to run before the other members, since it caches the animator,
 * agent, brain and variables they read. Conversation start and end messages swap the brain into a
 * conversation state and back to its default.
 */
using UnityEngine;
using UnityEngine.AI;

namespace HeadlinerEp2 {
	public class CMHeadlinerEp2CompDoggo : Headliner.CMStreetEntityCompBase {

		/// <summary>
		/// Brain state used during conversations; if left empty, it is fetched or added on the
		/// first conversation start.
		/// </summary>
		public Headliner.AI.CMStreetAI_Base _ConvoAiState;

		[Header("Doggo Setings")]
		public float _AnimFadeTime = 0.25f;
		public string _AnimNameBase = "Beagle";
		public float _RunSpeedMax = 3f;

		[Header("Conversation")]
		public bool _ConvoChangeAIState = true;

		[Header("Sounds")]
		public AudioClip[] _sfxBark;
		public AudioClip[] _sfxWhimper;
		public AudioClip[] _sfxAngry;
		/// <summary>
		/// Pitch at _PitchAgeMin and at _PitchAgeMax respectively; ages in between are
		/// interpolated.
		/// </summary>
		public float _PitchValMin = 1f;
		public float _PitchValMax = 0.75f;
		public int _PitchAgeMin = 0;
		public int _PitchAgeMax = 10;

		public float _SfxPauseTime = 2f;
		/// <summary>
		/// Counts down every update; while it is above zero, PlaySfx plays nothing.
		/// </summary>
		protected float _SfxPauseTimeCounter;

		[Header ("RunTime")]
		public string _AnimCurrent = string.Empty;
		/// <summary>
		/// Position recorded at game start.
		/// </summary>
		public Vector3 _SpawnPos;


		protected Animator _myAnimator;
		protected NavMeshAgent _myNavMeshAgent;
		protected CMHeadlinerEp2ScenarioVars _ScenarioVars;
		protected Headliner.AI.CMStreetCompAIBrain _myBrain;

		public bool _DebugLog = false;

		public int GetMood() {
			return _ScenarioVars._DogMood;
		}
		public int GetFeed() {
			return _ScenarioVars._DogFeed;
		}
		public int GetAge() {
			return _ScenarioVars._DogAge;
		}


		/// <summary>
		/// True only when a conversation is running and its speaker is this object.
		/// </summary>
		public bool IsInConvo() {
			return Headliner.CMFungusFlowchartController.CurrentConvo != null && Headliner.CMFungusFlowchartController.CurrentConvo.SpeakerGO == gameObject;
		}

		public override void OnGameStart() {
			base.OnGameStart();

			_myAnimator = K.Unity.GetChildComponentRecursive<Animator>(gameObject);
			_myNavMeshAgent = GetComponent<NavMeshAgent> ();
			_myBrain = GetComponent<Headliner.AI.CMStreetCompAIBrain> ();

			_ScenarioVars = CMHeadlinerEp2ScenarioProgress.Get ().Vars;
			_SpawnPos = transform.position;
		}

		/// <summary>
		/// Each update sets Move as agent speed over the maximum run speed, so a slowed dog shows a
		/// slower gait. It also halts the dog while it speaks and counts down the sound cooldown.
		/// </summary>
		public override void OnGameUpdate() {
			base.OnGameUpdate();

			// Update me animations
			_myAnimator.SetFloat("Move", GetCurrentSpeed() / _RunSpeedMax);

			if (IsInConvo () && IsMoving ()) {
				StopMoving ();
			}

			_SfxPauseTimeCounter -= Headliner.CMSceneLogic.Get ().SceneTimeDelta;
		}

		/// <summary>
		/// Passing null to the brain's ChangeState is how this code returns the dog to its default
		/// AI logic.
		/// </summary>
		public void ChangeBehaviorAI() {
			if (_myBrain) {
				_myBrain.ChangeState (null);
			}
		}

		public void SetAnim(string inName, bool inForce = false) {
			if (_AnimCurrent != inName || inForce) {
				if (_DebugLog) {
					K.Log.Msg ("Doggo setting anim to:" + _AnimNameBase + inName);
				}
				_AnimCurrent = inName;
				_myAnimator.CrossFade (_AnimNameBase + inName, _AnimFadeTime);
			} else {
				if (_DebugLog) {
					K.Log.Msg ("Doggo SKIPPED setting anim (same as current) to:" + _AnimNameBase + inName);
				}
			}
		}
		public void SetAnimDefault(bool inForce = false) {
			SetAnim ("IdleMouthClosed", inForce);
		}


		public void MoveTo(Vector3 inPos) {
			_myNavMeshAgent.isStopped = false;
			_myNavMeshAgent.destination = inPos;

			float moveSpeed = _RunSpeedMax;
			// Tiers are checked from worst to mildest and the first match wins; feed -1, mood 2
			// and age 3 hit the second tier, giving 3 * 0.7 = 2.1.
			if (GetFeed () <= -2 || GetMood () <= -2 || GetAge () >= 10) {
				moveSpeed *= .5f;
			} else if (GetFeed () <= -1 || GetMood () < 0 || GetAge () >= 8) {
				moveSpeed *= .7f;
			} else if (GetFeed () <= 0 || GetMood () <= 1 || GetAge () >= 6) {
				moveSpeed *= .85f;
			}
			_myNavMeshAgent.speed = moveSpeed;

			// Not forced, so the idle clip is only requested when a different clip is current.
			SetAnimDefault (false);
		}

		public void MoveToPlayer() {
			// Skips a new path when the dog is already within the agent's stopping distance of the
			// player.
			if (!IsNextToPlayer()) {
				MoveTo (Headliner.CMStreetLogic.PlayerGO.transform.position);
			}
		}

		public bool IsNextToPlayer() {
			float dist = (Headliner.CMStreetLogic.PlayerGO.transform.position - transform.position).magnitude;
			return dist <= _myNavMeshAgent.stoppingDistance;
		}

		public void StopMoving() {
			_myNavMeshAgent.isStopped = true;
			// Pointing the destination at the current position means that un-stopping the agent
			// later does not head back to the old target.
			_myNavMeshAgent.destination = transform.position;
		}

		public bool IsMoving() {
			// Checks the agent's velocity, so a stopped agent does not count as moving.
			return (GetCurrentSpeed () > 0.1f);
		}

		public bool HasReachedDestination() {
			// Requires an active path, so an agent with no path never reports arrival.
			return _myNavMeshAgent.hasPath && _myNavMeshAgent.remainingDistance <= _myNavMeshAgent.stoppingDistance;
		}

		public float GetCurrentSpeed() {
			if (!_myNavMeshAgent)
				return 0;
			return _myNavMeshAgent.velocity.magnitude;
		}
		public float GetCurrentSpeedNormalized() {
			if (!_myNavMeshAgent)
				return 0;
			return _myNavMeshAgent.velocity.magnitude / _RunSpeedMax;
		}


		public void PlaySfxBark() {
			PlaySfx (K.Utils.ArrayRandomElement (_sfxBark));
		}
		public void PlaySfxWhimper() {
			PlaySfx (K.Utils.ArrayRandomElement (_sfxWhimper));
		}
		public void PlaySfxAngry() {
			PlaySfx (K.Utils.ArrayRandomElement (_sfxAngry));
		}

		protected void PlaySfx(AudioClip inClip) {
			// Once a clip plays, further requests are dropped for _SfxPauseTime seconds.
			if (_SfxPauseTimeCounter > 0)
				return;
			
			// Without a music controller nothing plays and the cooldown is not restarted.
			if (Headliner.Audio.CMSceneMusicController.Get() != null) {
				EazyTools.SoundManager.Audio sfx = Headliner.Audio.CMSceneMusicController.PlaySFX (inClip, transform);
				
				// Maps age into 0..1 between the pitch ages; with the defaults, age 5 gives 0.5
				// and pitch Lerp(1, 0.75, 0.5) = 0.875, and Mathf.Lerp clamps, so age 12 still
				// gives 0.75.
				float ageProg = (float)(GetAge () - _PitchAgeMin) / (_PitchAgeMax - _PitchAgeMin);
				float pitch = Mathf.Lerp (_PitchValMin, _PitchValMax, ageProg);
				sfx.SetPitch (pitch);
				sfx.audioSource.maxDistance *= 2;
				
				_SfxPauseTimeCounter = _SfxPauseTime;
			}
		}


		public void MsgFungusConvoStarted(Headliner.CMFungusFlowchartController.CConvoMessageParams inParams) {
			// Reacts only when this dog is the speaker and conversation-driven state switching is
			// enabled.
			if (_myBrain && inParams._SpeakerGO == gameObject && _ConvoChangeAIState) {
				if (_DebugLog) {
					K.Log.Msg ("Doggo Convo Started!");
				}

				if (_ConvoAiState == null) { // We haven't grabbed the convo AI yet, so do so no w
					_ConvoAiState = _myBrain.GetOrAddState<AI.CMHeadlinerEp2StreetAI_Dog_Conversation>();
				}

				_myBrain.ChangeState (_ConvoAiState);
			}
		}

		public void MsgFungusConvoEnded(Headliner.CMFungusFlowchartController.CConvoMessageParams inParams) {
			if (_myBrain && inParams._SpeakerGO == gameObject && _ConvoChangeAIState) {
				if (_DebugLog) {
					K.Log.Msg ("Doggo Convo Finished!");
				}

				// Forced, so the idle clip replays even if it is already the current one.
				SetAnimDefault (true);

				// Reset to default AI logic
				if (_ConvoAiState != null) {
					_myBrain.ChangeState (null);
				}
			}
		}
	}
}
