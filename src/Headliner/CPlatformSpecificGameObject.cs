/*
 * Deactivates or removes its GameObject in Awake when _PC is false. _Behavior picks between the
 * two: Enable_Disable calls SetActive(false), which leaves the object in place for later
 * reactivation, and Destroy removes it at once with DestroyImmediate.
 */
using UnityEngine;

namespace Headliner
{
    public class CPlatformSpecificGameObject : MonoBehaviour
    {
        public enum EBehavior
        {
            Enable_Disable,
            Destroy
        }

        [Header("Enable On")]
        public bool _PC = true;
        public bool _NintendoSwich;
        public bool _NintendoSwichInEditor = true;

        public EBehavior _Behavior;
        
        // Use this for initialization
        void Awake()
        {
            bool theEnable = false;
            theEnable = _PC;

            if (!theEnable)
            {
                if(_Behavior == EBehavior.Enable_Disable)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    DestroyImmediate(gameObject);
                }
            }
        }
    }
}
