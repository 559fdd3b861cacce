// What a menu's animation clips do, for the host's scenes: the child panel named after the animator's
// current state is the one shown; an "Intro" state raises its end event when it has played through.
using UnityEngine;

namespace Host
{
	public class AnimatorPanels : MonoBehaviour
	{
		public Animator _Animator;
		public string _IntroEndMessage = "OnIntroAnimFinished";
		bool _IntroEnded;

		void Update()
		{
			AnimatorStateInfo state = _Animator.GetCurrentAnimatorStateInfo(0);
			foreach (Transform panel in transform)
			{
				bool show = state.IsName(panel.name);
				if (panel.gameObject.activeSelf != show) panel.gameObject.SetActive(show);
			}
			if (!_IntroEnded && state.IsName("Intro") && state.normalizedTime >= 1f)
			{
				_IntroEnded = true;
				_Animator.SendMessage(_IntroEndMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
