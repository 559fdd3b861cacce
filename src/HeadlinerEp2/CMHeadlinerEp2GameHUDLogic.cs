using UnityEngine;
using UnityEngine.EventSystems;

using Fungus;

using Headliner;
using Headliner.Environs;
using Headliner.Font;
using Headliner.Graph;
using Headliner.Stage;


namespace HeadlinerEp2
{
	/// <summary>
	/// Episode-specific HUD with no behaviour of its own beyond CMGameHUD.
	/// </summary>
	public class CMHeadlinerEp2GameHUDLogic : CMGameHUD
	{
	}
}
