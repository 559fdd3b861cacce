// Stand-in for Fungus's Menu: offers an option (its text and target block) through the active
// MenuDialog and continues at once; the options wait for the player's choice, which runs its block.
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Narrative", "Menu", "Displays a button in a multiple choice menu.")]
	[AddComponentMenu("")]
	public class Menu : Command
	{
		public string text = "Option Text";
		public Block targetBlock;
		public bool hideIfVisited;
		public bool interactable = true;
		/// <summary>When set, this dialog becomes the active one.</summary>
		public MenuDialog setMenuDialog;

		public override void OnEnter()
		{
			if (setMenuDialog != null) MenuDialog.ActiveMenuDialog = setMenuDialog;
			MenuDialog menuDialog = MenuDialog.GetMenuDialog();
			if (menuDialog != null)
			{
				bool hide = hideIfVisited && targetBlock != null && targetBlock.GetExecutionCount() > 0;
				if (!hide) menuDialog.SetActive(true);
				Flowchart flowchart = GetFlowchart();
				string shown = flowchart != null ? flowchart.SubstituteVariables(text) : text;
				menuDialog.AddOption(shown, interactable, hide, targetBlock);
			}
			Continue();
		}

		public override string GetSummary() { return text + " => " + (targetBlock != null ? targetBlock.BlockName : "none"); }
	}
}
