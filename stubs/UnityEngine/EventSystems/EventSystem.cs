// Stand-in for UnityEngine.EventSystems.EventSystem: the current one and its selection (select and deselect
// events). Its Update is also the standalone input module's keyboard part: the Horizontal and Vertical axes
// (arrows, WASD, the pad) move the selection to the nearest Selectable that way (automatic navigation), once
// as the axis leaves zero (no repeat while held); then Submit and Cancel go to the selected object.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static List<EventSystem> sSystems = new List<EventSystem>();
		[System.NonSerialized] GameObject _Selected;
		[System.NonSerialized] bool _Selecting;
		[System.NonSerialized] Vector2 _LastMove;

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

		/// <summary>The selection moves along the stronger of the two axes, to the Selectable found that way.</summary>
		void Navigate(Vector2 move)
		{
			Vector3 dir = Mathf.Abs(move.x) > Mathf.Abs(move.y) ? new Vector3(Mathf.Sign(move.x), 0f, 0f) : new Vector3(0f, Mathf.Sign(move.y), 0f);
			Selectable from = _Selected.GetComponent<Selectable>();
			Selectable to = from != null ? from.FindSelectable(dir) : null;
			if (to != null) SetSelectedGameObject(to.gameObject);
		}

		protected virtual void OnEnable() { sSystems.Add(this); }
		protected virtual void OnDisable() { sSystems.Remove(this); }
		protected virtual void Start() { if (firstSelectedGameObject != null && _Selected == null) SetSelectedGameObject(firstSelectedGameObject); }
		protected virtual void Update()
		{
			Vector2 move = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")), last = _LastMove;
			_LastMove = move;
			if (current != this || _Selected == null) return;
			if (move != Vector2.zero && last == Vector2.zero) Navigate(move);
			if (Input.GetButtonDown("Submit")) ExecuteEvents.Execute(_Selected, new BaseEventData(this), ExecuteEvents.submitHandler);
			if (Input.GetButtonDown("Cancel")) ExecuteEvents.Execute(_Selected, new BaseEventData(this), ExecuteEvents.cancelHandler);
		}
	}
}
