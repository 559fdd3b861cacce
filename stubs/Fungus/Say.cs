// Stand-in for Fungus's Say: writes its text, with its character's name, through the active SayDialog
// and continues when the line is done (on the next-line input when waitForClick).
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Narrative", "Say", "Writes text in a dialog box.")]
	[AddComponentMenu("")]
	public class Say : Command
	{
		[TextArea(5, 10)] public string storyText = "";
		public Character character;
		public bool extendPrevious;
		public bool fadeWhenDone = true;
		public bool waitForClick = true;
		/// <summary>When set, this dialog becomes the active one.</summary>
		public SayDialog setSayDialog;

		public override void OnEnter()
		{
			if (setSayDialog != null) SayDialog.ActiveSayDialog = setSayDialog;
			SayDialog sayDialog = SayDialog.GetSayDialog();
			Flowchart flowchart = GetFlowchart();
			string text = flowchart != null ? flowchart.SubstituteVariables(storyText) : storyText;
			if (sayDialog == null)
			{
				string name = character != null ? character.NameText : "";
				Debug.Log(!string.IsNullOrEmpty(name) ? "Say: " + name + ": " + text : "Say: " + text);
				Continue();
				return;
			}
			sayDialog.SetActive(true);
			sayDialog.SetCharacter(character);
			sayDialog.Say(text, !extendPrevious, waitForClick, fadeWhenDone, true, false, null, delegate { Continue(); });
		}

		public override string GetSummary() { return (character != null ? character.NameText + ": " : "") + storyText; }
	}
}
