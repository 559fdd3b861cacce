// Stand-in for UnityEngine.UI.ToggleGroup: the active, enabled Toggles whose group it is; at most one is on.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }

		Toggle[] Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this).ToArray(); }
		internal bool AnyOtherOn(Toggle toggle) { return Toggles().Any(t => t != toggle && t.isOn); }
		internal void NotifyToggleOn(Toggle toggle) { foreach (Toggle t in Toggles()) if (t != toggle) t.isOn = false; }
	}
}
