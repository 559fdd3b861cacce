// Stand-in for UnityEngine.EventSystems.EventSystem: the current one and its selection (select and deselect
// events). Its Update is also the standalone input module's keyboard part: Submit and Cancel go to the
// selected object. There is no arrow-key navigation between Selectables.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static List<EventSystem> sSystems = new List<EventSystem>();
		[System.NonSerialized] GameObject _Selected;
		[System.NonSerialized] bool _Selecting;

		public static EventSystem current { get { return sSystems.Count > 0 ? sSystems[0] : null; } }
		public GameObject firstSelectedGameObject { get; set; }
		public GameObject currentSelectedGameObject { get { return _Selected; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (_Selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
			if (selected == _Selected) return;
			_Selecting = true;
			try
			{
				ExecuteEvents.Execute(_Selected, pointer, ExecuteEvents.deselectHandler);
				_Selected = selected;
				ExecuteEvents.Execute(_Selected, pointer, ExecuteEvents.selectHandler);
			}
			finally { _Selecting = false; }
		}

		protected virtual void OnEnable() { sSystems.Add(this); }
		protected virtual void OnDisable() { sSystems.Remove(this); }
		protected virtual void Start() { if (firstSelectedGameObject != null && _Selected == null) SetSelectedGameObject(firstSelectedGameObject); }
		protected virtual void Update()
		{
			if (current != this || _Selected == null) return;
			if (Input.GetButtonDown("Submit")) ExecuteEvents.Execute(_Selected, new BaseEventData(this), ExecuteEvents.submitHandler);
			if (Input.GetButtonDown("Cancel")) ExecuteEvents.Execute(_Selected, new BaseEventData(this), ExecuteEvents.cancelHandler);
		}
	}
}
