/*
 * Hooks haptic feedback onto UI controls when Start runs. For every Button, Slider, Toggle and
 * InputField that K.Unity.GetChildComponentRecursiveAll returns for this GameObject, it reuses or
 * adds an EventTrigger and appends four entries. Select and PointerEnter call
 * HeadlinerVibrator.DoUISelect, and Submit and PointerClick call HeadlinerVibrator.DoUIPressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace  Headliner.Audio
{
	public class CCanvasVibrationPreparer : MonoBehaviour
	{

        public void Start ()
		{
            SetToObject<Button>();
            SetToObject<Slider>();
            SetToObject<Toggle>();
            SetToObject<InputField>();
		}


        /// <summary>
        /// Entries are appended and never replaced, so running this twice over the same controls
        /// adds a second set, and each event then fires its handler twice.
        /// </summary>
        protected void SetToObject<MyType>()
			where MyType : Component
		{
            List<MyType> controls = K.Unity.GetChildComponentRecursiveAll<MyType>(gameObject);
            foreach (MyType control in controls)
            {
                // An existing EventTrigger is reused, so any entries already on it stay and run
                // alongside these.
                EventTrigger ev = control.GetComponent<EventTrigger>();
                if (ev == null)
                {
                    ev = control.gameObject.AddComponent<EventTrigger>();
                }

				EventTrigger.Entry entry = new EventTrigger.Entry ();
				entry.eventID = EventTriggerType.Select;
				entry.callback.AddListener((data) => { OnButtonEnter<MyType> (data); });
				ev.triggers.Add(entry);

				entry = new EventTrigger.Entry ();
				entry.eventID = EventTriggerType.PointerEnter;
				entry.callback.AddListener((data) => { OnButtonEnter<MyType> (data); });
				ev.triggers.Add(entry);

				entry = new EventTrigger.Entry ();
				entry.eventID = EventTriggerType.Submit;
				entry.callback.AddListener((data) => { OnButtonPressed<MyType> (data); });
				ev.triggers.Add(entry);

				entry = new EventTrigger.Entry ();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback.AddListener((data) => { OnButtonPressed<MyType> (data); });
				ev.triggers.Add(entry);
            }
        }

        protected void OnButtonEnter ()
        {
            HeadlinerVibrator.DoUISelect();
        }

        protected void OnButtonPressed ()
        {
            HeadlinerVibrator.DoUIPressed();
        }

        /// <summary>
        /// The type parameter and event data are ignored; these wrappers only give the lambdas a
        /// target that takes BaseEventData.
        /// </summary>
        void OnButtonEnter<MyType>(BaseEventData data) where MyType : Component
        {
			OnButtonEnter ();
        }

        void OnButtonPressed<MyType>(BaseEventData data) where MyType : Component
        {
			OnButtonPressed ();
        }


	}
}
