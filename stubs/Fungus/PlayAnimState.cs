// Stand-in for Fungus's PlayAnimState (as the game has it, with SetAnimatior): plays a state on an Animator.
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Animation", "Play Anim State", "Plays a state of an animator according to the state name")]
	[AddComponentMenu("")]
	public class PlayAnimState : Command
	{
		public Animator animator;
		public string stateName = "";

		/// <summary>The animator to play on (the game hands it the speaker's).</summary>
		public virtual void SetAnimatior(Animator inAnimator) { animator = inAnimator; }

		public override void OnEnter()
		{
			if (animator != null && !string.IsNullOrEmpty(stateName)) animator.Play(stateName);
			Continue();
		}

		public override string GetSummary() { return stateName; }
	}
}
