// Stand-in for the pointer part of the UI input module (not part of Unity's API): the host clicks, types
// into and sets UI objects as a player would, and asks whether a UI element can be seen.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public static class UIInput
	{
		static GameObject sHovered;

		/// <summary>A left click on the object: the pointer moves onto it (exit, enter), goes down (selecting a
		/// Selectable), up, and clicks the nearest handler up the hierarchy (Button, Toggle, EventTrigger...).
		/// False when the object is inactive, under a CanvasGroup that blocks raycasts, or nothing handled the click.</summary>
		public static bool Click(GameObject target)
		{
			if (!Reachable(target)) return false;
			EventSystem es = EventSystem.current;
			PointerEventData e = new PointerEventData(es) { position = Input.mousePosition, button = PointerEventData.InputButton.Left, clickCount = 1 };
			Hover(target, e);
			if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, e);
			GameObject press = ExecuteEvents.ExecuteHierarchy(target, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			ExecuteEvents.Execute(press, e, ExecuteEvents.pointerUpHandler);
			GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			return click != null && click == press && ExecuteEvents.Execute(click, e, ExecuteEvents.pointerClickHandler);
		}

		/// <summary>The player clicks into the InputField, its text becomes text, and the edit ends (onEndEdit).</summary>
		public static bool Type(GameObject target, string text)
		{
			InputField field = Reachable(target) ? target.GetComponent<InputField>() : null;
			if (field == null || !Usable(field)) return false;
			Click(target);
			field.Focus();
			Guard(() => { field.text = text; field.EndEdit(); });
			return true;
		}

		/// <summary>The value a player gives a control on the object: an InputField's text, a Toggle's isOn (true/false,
		/// by clicking it), a Slider's value (a number), a colour picker's colour (#rrggbb, picked with the pointer), a Dropdown's option
		/// (its text, or else its index).</summary>
		public static bool Set(GameObject target, string value)
		{
			if (!Reachable(target)) return false;
			if (target.GetComponent<InputField>() != null) return Type(target, value);
			Toggle toggle = target.GetComponent<Toggle>();
			if (toggle != null)
			{
				bool on;
				if (!TryBool(value, out on) || !Usable(toggle)) return false;
				if (toggle.isOn != on) Click(target);
				return toggle.isOn == on;
			}
			Slider slider = target.GetComponent<Slider>();
			if (slider != null)
			{
				float f;
				if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) || !Usable(slider)) return false;
				Select(target);
				Guard(() => slider.value = f);
				return true;
			}
			UI.Extensions.ColorPicker.ColorPickerControl picker = target.GetComponent<UI.Extensions.ColorPicker.ColorPickerControl>();
			if (picker != null)
			{
				Color c;
				if (!ColorUtility.TryParseHtmlString(value, out c)) return false;
				Guard(() => picker.CurrentColor = c);
				return true;
			}
			Dropdown dropdown = target.GetComponent<Dropdown>();
			if (dropdown != null)
			{
				int i = dropdown.options.FindIndex(o => o.text == value);
				if (i < 0 && !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return false;
				if (i < 0 || i >= dropdown.options.Count || !Usable(dropdown)) return false;
				Select(target);
				Guard(() => dropdown.value = i);
				return true;
			}
			return false;
		}

		/// <summary>Whether a player could see the element: active and enabled, under no disabled Canvas, and with
		/// a non-zero alpha (its colour's, its CanvasRenderer's and its CanvasGroups').</summary>
		public static bool IsVisible(Component c)
		{
			if (c == null || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) return false;
			float alpha = CanvasGroup.Alpha(c.transform);
			if (c is Graphic g) alpha *= g.color.a;
			CanvasRenderer cr = c.GetComponent<CanvasRenderer>();
			if (cr != null) alpha *= cr.GetAlpha();
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Canvas canvas = t.GetComponent<Canvas>();
				if (canvas != null && !canvas.enabled) return false;
			}
			return alpha > 0f;
		}

		static bool Reachable(GameObject target) { return target != null && target.activeInHierarchy && CanvasGroup.Allow(target.transform, g => g.blocksRaycasts); }
		static bool Usable(Selectable s) { return s.IsActive() && s.IsInteractable(); }
		static void Select(GameObject target) { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(target); }
		static void Guard(Action a) { try { a(); } catch (Exception ex) { Debug.LogException(ex); } }
		static bool TryBool(string s, out bool on)
		{
			s = s.Trim().ToLowerInvariant();
			on = s == "true" || s == "1" || s == "on" || s == "yes";
			return on || s == "false" || s == "0" || s == "off" || s == "no";
		}

		static List<GameObject> Chain(GameObject g)
		{
			List<GameObject> list = new List<GameObject>();
			for (Transform t = g == null ? null : g.transform; t != null; t = t.parent) list.Add(t.gameObject);
			return list;
		}
		static void Hover(GameObject target, PointerEventData e)
		{
			List<GameObject> before = Chain(sHovered), now = Chain(target);
			foreach (GameObject g in before) if (!now.Contains(g)) ExecuteEvents.Execute(g, e, ExecuteEvents.pointerExitHandler);
			foreach (GameObject g in now) if (!before.Contains(g)) ExecuteEvents.Execute(g, e, ExecuteEvents.pointerEnterHandler);
			sHovered = target;
		}
	}
}
