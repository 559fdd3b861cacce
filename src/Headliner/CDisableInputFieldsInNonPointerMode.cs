/*
 * Keeps the listed InputFields interactable only in pointer mode and re-checks every frame. With
 * _AutoFill, Start replaces the list with all InputFields found under this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using K;

namespace Headliner
{
    public class CDisableInputFieldsInNonPointerMode : MonoBehaviour
    {
        public List<InputField> _Fields;
        public bool _AutoFill = true;
        void Start()
        {
            if(_AutoFill)
            {
                _Fields = Unity.GetChildComponentRecursiveAll<InputField>(gameObject);
            }
        }

        void Update()
        {
            bool isPointerMode = Inputter.IsPointerMode();
            foreach(InputField field in _Fields)
            {
                // A focused field is left as it is, so a field being edited is not switched off
                // when the mode changes.
                if(field.isFocused == false)
                {
                    field.interactable = isPointerMode;
                }
            }
        }
    }
}
