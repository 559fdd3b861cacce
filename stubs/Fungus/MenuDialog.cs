// Stand-in for Fungus's MenuDialog: shows a Button per menu option (its child Text holds the option's
// text; buttons are made under the dialog when it has too few). Clicking one clears the options, hides
// the dialog and runs the option's block.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fungus
{
	public class MenuDialog : MonoBehaviour
	{
		[System.NonSerialized] List<Button> _UsedButtons = new List<Button>();

		/// <summary>The dialog Menu commands use; when unset (or destroyed) the first active one in the scene.</summary>
		public static MenuDialog ActiveMenuDialog { get; set; }

		public static MenuDialog GetMenuDialog()
		{
			if (ActiveMenuDialog == null) ActiveMenuDialog = FindObjectOfType<MenuDialog>();
			return ActiveMenuDialog;
		}

		protected virtual void Awake() { Clear(); }

		public virtual bool IsActive() { return gameObject.activeInHierarchy; }
		public virtual void SetActive(bool state) { gameObject.SetActive(state); }

		public virtual int DisplayedOptionsCount
		{
			get
			{
				int n = 0;
				foreach (Button b in _UsedButtons)
				{
					if (b != null && b.gameObject.activeSelf) ++n;
				}
				return n;
			}
		}

		/// <summary>Hides every option button and forgets its action.</summary>
		public virtual void Clear()
		{
			foreach (Button b in GetComponentsInChildren<Button>(true))
			{
				b.onClick.RemoveAllListeners();
				b.gameObject.SetActive(false);
			}
			_UsedButtons.Clear();
		}

		/// <summary>Offers an option that runs targetBlock when chosen.</summary>
		public virtual bool AddOption(string text, bool interactable, bool hideOption, Block targetBlock)
		{
			UnityAction action = delegate
			{
				if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
				Clear();
				SetActive(false);
				Flowchart flowchart = targetBlock != null ? targetBlock.GetFlowchart() : null;
				if (flowchart != null) flowchart.StartCoroutine(CallBlock(targetBlock));
			};
			return AddOption(text, interactable, hideOption, action);
		}

		protected virtual bool AddOption(string text, bool interactable, bool hideOption, UnityAction action)
		{
			if (hideOption) return false;
			Button button = null;
			foreach (Button b in GetComponentsInChildren<Button>(true))
			{
				if (!_UsedButtons.Contains(b))
				{
					button = b;
					break;
				}
			}
			if (button == null) button = NewButton();
			_UsedButtons.Add(button);

			button.gameObject.SetActive(true);
			button.interactable = interactable;
			Text label = button.GetComponentInChildren<Text>(true);
			if (label != null) label.text = text;
			button.onClick.RemoveAllListeners();
			if (action != null) button.onClick.AddListener(action);
			Debug.Log("Menu: " + text);
			return true;
		}

		Button NewButton()
		{
			Transform parent = transform;
			foreach (Button b in GetComponentsInChildren<Button>(true))
			{
				parent = b.transform.parent;
				break;
			}
			GameObject go = new GameObject("Option" + _UsedButtons.Count);
			go.transform.SetParent(parent, false);
			Button button = go.AddComponent<Button>();
			GameObject label = new GameObject("Text");
			label.transform.SetParent(go.transform, false);
			label.AddComponent<Text>();
			return button;
		}

		// The block starts at the next coroutine step, after this frame's input has been read, so the
		// click that chose it doesn't also take its first line.
		static IEnumerator CallBlock(Block block)
		{
			yield return null;
			if (block == null) yield break;
			if (block.IsExecuting()) block.Stop();
			Flowchart flowchart = block.GetFlowchart();
			if (flowchart != null) flowchart.ExecuteBlock(block);
		}
	}
}
