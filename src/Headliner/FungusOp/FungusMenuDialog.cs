/*
 * Extends the Fungus menu dialog so each option's text goes through the text preparer and has its
 * square and curly brackets turned into round ones before it is added. Each frame, if vertical
 * input arrives while nothing is selected, it selects the first available button through a child
 * selector component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Headliner.FungusOp
{
	public class FungusMenuDialog : Fungus.MenuDialog
	{
		protected override bool AddOption(string text, bool interactable, bool hideOption, UnityEngine.Events.UnityAction action)
		{
			text = CTextPreparer.Get().Prepare(text, CMFungusFlowchartController.CurrentConvoNameForTextPreparer);
			// Brackets become parentheses, so "[Leave]" shows as "(Leave)".
			text = text.Replace("[", "(").Replace("]", ")").Replace("{", "(").Replace("}", ")");
			return base.AddOption(text, interactable, hideOption, action);
		}
		public void Update()
		{
			if (Inputter.GetAxisVerticalOrArrows() != 0.0f && EventSystem.current.currentSelectedGameObject==null)
			{
				K.Log.Msg("selecting first...");
				FungusMenuDialog_SelectFirstAvailableButton aSelectfirst = K.Unity.GetChildComponentRecursive<FungusMenuDialog_SelectFirstAvailableButton>(this.gameObject);
				if (aSelectfirst)
				{
					aSelectfirst.DoTheThing();
					K.Log.Msg("Done!");
				}
			}
		}
	}
}
