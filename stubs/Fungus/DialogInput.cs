// Stand-in for Fungus's DialogInput: on a SayDialog, turns Submit (or Cancel), or a mouse click, into
// "next line" for its listeners (the Writer); ignored while a menu shows options.
using UnityEngine;

namespace Fungus
{
	public class DialogInput : MonoBehaviour
	{
		public ClickMode clickMode = ClickMode.ClickAnywhere;
		public bool cancelEnabled = true;
		public bool ignoreMenuClicks = true;

		[System.NonSerialized] protected bool dialogClickedFlag;
		[System.NonSerialized] protected bool nextLineInputFlag;
		[System.NonSerialized] protected float ignoreClickTimer;
		protected Writer writer;

		protected virtual void Awake() { writer = GetComponent<Writer>(); }

		internal void SetWriter(Writer inWriter) { writer = inWriter; }

		public virtual void SetNextLineFlag() { nextLineInputFlag = true; }

		/// <summary>For ClickOnDialog: the dialog was clicked (hook a Button's onClick to it).</summary>
		public virtual void SetDialogClickedFlag() { dialogClickedFlag = true; }

		protected virtual void Update()
		{
			if (writer == null) writer = GetComponent<Writer>();

			if (writer != null && writer.IsWriting)
			{
				if (Input.GetButtonDown("Submit") || (cancelEnabled && Input.GetButtonDown("Cancel")))
				{
					SetNextLineFlag();
				}
			}

			switch (clickMode)
			{
				case ClickMode.Disabled:
					break;
				case ClickMode.ClickAnywhere:
					if (Input.GetMouseButtonDown(0)) SetNextLineFlag();
					break;
				case ClickMode.ClickOnDialog:
					if (dialogClickedFlag)
					{
						SetNextLineFlag();
						dialogClickedFlag = false;
					}
					break;
			}

			if (ignoreClickTimer > 0) ignoreClickTimer = Mathf.Max(ignoreClickTimer - Time.deltaTime, 0);

			if (ignoreMenuClicks && MenuDialog.ActiveMenuDialog != null && MenuDialog.ActiveMenuDialog.IsActive() && MenuDialog.ActiveMenuDialog.DisplayedOptionsCount > 0)
			{
				dialogClickedFlag = false;
				nextLineInputFlag = false;
			}

			if (nextLineInputFlag)
			{
				foreach (IDialogInputListener listener in gameObject.GetComponentsInChildren<IDialogInputListener>()) listener.OnNextLineEvent();
				nextLineInputFlag = false;
			}
		}
	}
}
