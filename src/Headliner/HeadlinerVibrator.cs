using UnityEngine;

namespace Headliner
{
	/// <summary>
	/// Pad rumble for the game's moments: each one shakes the device's motor.
	/// </summary>
	public static class HeadlinerVibrator
	{
		public static void DoExplosion()			{ Handheld.Vibrate(); }
		public static void DoInteractZoneEntered()	{ Handheld.Vibrate(); }
		public static void DoPaperStamped()			{ Handheld.Vibrate(); }
		public static void DoUIPressed()			{ Handheld.Vibrate(); }
		public static void DoUISelect()				{ Handheld.Vibrate(); }
	}
}
