/*
 * Starts the CMTypingTextDisplay on the same GameObject the first time a Player-tagged collider
 * enters this trigger; later entries and all exits do nothing.
 */
using UnityEngine;

namespace Headliner
{
    /// <summary>
    /// Simple pop all command
    /// </summary>
    public class CMStreetTypingTextPopper : CMBaseBehaviour
    {
        protected bool _HasTriggered = false;

        private CMTypingTextDisplay _myTextTyper;

        public override void Awake()
        {
            base.Awake();

            _myTextTyper = GetComponent<CMTypingTextDisplay>();
        }

        public override void OnGameTriggerEnter(Collider inCol)
        {
            if (_HasTriggered)
                return;

            if (inCol.gameObject.tag == "Player")
            {
                // The flag is set before typing starts, so only one entry ever triggers it.
                _HasTriggered = true;

                _myTextTyper.StartTyping();
            }
        }

        public override void OnGameTriggerExit(Collider inCol)
        {
        }
    }
}
