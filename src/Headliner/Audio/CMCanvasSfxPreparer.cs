/*
 * Gives UI controls their hover and click sounds when OnGameStart runs, after the base call. It
 * uses the same wiring as the vibration preparer: each Button, Slider, Toggle and InputField
 * returned by K.Unity.GetChildComponentRecursiveAll gets an EventTrigger, reused or added. Select
 * and PointerEnter play _SfxButtonEnter, and Submit and PointerClick play _SfxButtonDown, both
 * through CMSceneMusicController.PlayUISFX. PlayUISFX returns null and plays nothing when no music
 * controller instance exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace  Headliner.Audio
{
	public class CMCanvasSfxPreparer : CMBaseBehaviour
	{
		/// <summary>
		/// An unassigned clip leaves its event silent, because the handlers below test the clip
		/// before playing.
		/// </summary>
		public AudioClip _SfxButtonEnter;
		public AudioClip _SfxButtonDown;

        public override void OnGameStart()
		{
			base.OnGameStart ();

            SetToObject<Button>();
            SetToObject<Slider>();
            SetToObject<Toggle>();
            SetToObject<InputField>();
		}


        protected void SetToObject<MyType>()
			where MyType : Component
        {
            // Triggers are appended, so a second OnGameStart on the same hierarchy would make each
            // event play its sound twice.
            List<MyType> controls = K.Unity.GetChildComponentRecursiveAll<MyType>(gameObject);
            foreach (MyType control in controls)
            {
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
				entry.callback.AddListener((data) => { OnButtonPressed <MyType>(data); });
				ev.triggers.Add(entry);

				entry = new EventTrigger.Entry ();
				entry.eventID = EventTriggerType.PointerClick;
				entry.callback.AddListener((data) => { OnButtonPressed<MyType> (data); });
				ev.triggers.Add(entry);
            }
        }

        protected void OnButtonEnter ()
        {
            // Unity's object-to-bool conversion is false for a null or destroyed clip, so this
            // test skips both cases.
            if (_SfxButtonEnter)
            {
                CMSceneMusicController.PlayUISFX(_SfxButtonEnter);
            }
        }

        protected void OnButtonPressed ()
        {
            if (_SfxButtonDown)
            {
                CMSceneMusicController.PlayUISFX(_SfxButtonDown);
            }
        }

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
