// Stand-in for Fungus's Character: the speaker of a Say, with the name and colour its SayDialog shows.
using UnityEngine;

namespace Fungus
{
	public class Character : MonoBehaviour
	{
		public string nameText = "";
		public Color nameColor = Color.white;

		public virtual string NameText { get { return nameText; } }
		public virtual Color NameColor { get { return nameColor; } }

		/// <summary>Replaces the shown name.</summary>
		public virtual void SetStandardText(string standardText) { nameText = standardText; }
	}
}
