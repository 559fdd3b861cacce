/*
 * Game HUD for this episode; it adds nothing to CMGameHUD.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using Fungus;

using Headliner;


namespace HeadlinerEp2
{
	public class CMHeadlinerEp2GameHUDLogic : CMGameHUD
	{
	}
}
