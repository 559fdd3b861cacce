// Stand-in for Fungus's SayDialog: shows a Say's character name and text in its name and story Text
// components, then its Writer holds the line until its DialogInput gives the next-line input.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fungus
{
	public class SayDialog : MonoBehaviour
	{
		public Text nameText;
		public Text storyText;

		[NonSerialized] protected string currentName = "";

		/// <summary>The dialog Say commands use; when unset (or destroyed) the first active one in the scene.</summary>
		public static SayDialog ActiveSayDialog { get; set; }

		public static SayDialog GetSayDialog()
		{
			if (ActiveSayDialog == null) ActiveSayDialog = FindObjectOfType<SayDialog>();
			return ActiveSayDialog;
		}

		public virtual Text StoryText { get { return storyText; } }

		public virtual Writer GetWriter()
		{
			Writer w = GetComponent<Writer>();
			if (w == null) w = gameObject.AddComponent<Writer>();
			return w;
		}

		protected virtual void Awake()
		{
			Writer w = GetWriter();
			foreach (DialogInput input in GetComponents<DialogInput>()) input.SetWriter(w);
		}

		public virtual void SetActive(bool state) { gameObject.SetActive(state); }

		/// <summary>Shows the character's name, or no name for none.</summary>
		public virtual void SetCharacter(Character character)
		{
			if (character == null)
			{
				currentName = "";
				if (nameText != null) nameText.text = "";
				return;
			}
			SetCharacterName(character.NameText, character.NameColor);
		}

		public virtual void SetCharacterName(string name, Color color)
		{
			currentName = name ?? "";
			if (nameText != null)
			{
				nameText.text = currentName;
				nameText.color = color;
			}
		}

		/// <summary>Writes the text (after the previous one unless clearPrevious) and calls onComplete when the line is done.</summary>
		public virtual void Say(string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone,
			bool stopVoiceover, bool waitForVO, AudioClip voiceOverClip, Action onComplete)
		{
			text = text ?? "";
			if (storyText != null) storyText.text = clearPrevious ? text : storyText.text + text;
			Debug.Log(currentName.Length > 0 ? "Say: " + currentName + ": " + text : "Say: " + text);

			Writer writer = GetWriter();
			if (GetComponent<DialogInput>() == null) gameObject.AddComponent<DialogInput>();
			foreach (DialogInput input in GetComponents<DialogInput>()) input.SetWriter(writer);
			writer.Write(waitForInput, onComplete);
		}
	}
}
