/*
 * Extends the Fungus say dialog so story text and character names pass through the text preparer
 * before display. Story text also has its square and curly brackets swapped for parentheses. When
 * the story text object has a HyphenationJpn component, that component's formatted output is shown
 * instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Fungus;

namespace Headliner.FungusOp
{
	public class FungusSayDialogue : SayDialog
	{
		
		public override void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, 
			bool stopVoiceover, bool waitForVO, AudioClip voiceOverClip, System.Action onComplete)
		{
			text = CTextPreparer.Get().Prepare(text, CMFungusFlowchartController.CurrentConvoNameForTextPreparer);
			text = text.Replace("[", "(").Replace("]", ")").Replace("{", "(").Replace("}", ")");

			// This is looked up on every Say. When the component exists, the formatted text is
			// sent and the plain call below is skipped.
			HyphenationJpn hyph = StoryText.gameObject.GetComponent<HyphenationJpn>();

			if (hyph != null)
			{
				base.Say(hyph.GetTextFormate(text), clearPrevious, waitForInput, fadeWhenDone, stopVoiceover, waitForVO, voiceOverClip, onComplete);
				return;
			}
			base.Say
				(
					text,
					clearPrevious, waitForInput, fadeWhenDone, stopVoiceover, waitForVO, voiceOverClip, onComplete
				);
		}

		public override void SetCharacterName(string name, Color color)
		{
			// Names use the fixed context "CharacterName" instead of the current conversation, and
			// they keep their brackets.
			name = CTextPreparer.Get().Prepare(name, "CharacterName");
			base.SetCharacterName(name, color);
		}
	}
}
