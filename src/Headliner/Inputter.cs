using UnityEngine;

namespace Headliner
{
	/// <summary>
	/// The game's one door to the input: named buttons, axes that also read the arrows, the mouse,
	/// and whether the player is using the pointer (the mouse was used last) or the keys and pad.
	/// </summary>
	public static class Inputter
	{
		private static bool sPointerMode = true;
		private static Vector3 sLastMousePosition;

		public static bool GetButtonDown_Submit()		{ return Input.GetButtonDown("Submit"); }
		public static bool GetButtonUp_Submit()			{ return Input.GetButtonUp("Submit"); }
		public static bool GetButtonDown_Cancel()		{ return Input.GetButtonDown("Cancel"); }
		public static bool GetButtonUp_Cancel()			{ return Input.GetButtonUp("Cancel"); }
		public static bool GetButtonUp_Pause()			{ return Input.GetButtonUp("Pause"); }
		public static bool GetButtonUp_ExitOffice()		{ return Input.GetButtonUp("ExitOffice"); }

		public static float GetAxisHorizontalOrArrows()	{ return Mathf.Clamp(Input.GetAxis("Horizontal"), -1.0f, 1.0f); }
		public static float GetAxisVerticalOrArrows()	{ return Mathf.Clamp(Input.GetAxis("Vertical"), -1.0f, 1.0f); }

		public static bool GetMouseButtonDown(int inButton)	{ return Input.GetMouseButtonDown(inButton); }
		public static bool GetMouseButton(int inButton)		{ return Input.GetMouseButton(inButton); }

		public static bool IsAnyKey()					{ return Input.anyKey; }

		/// <summary>
		/// A click or a mouse move turns pointer mode on; any other input down turns it off.
		/// </summary>
		public static bool IsPointerMode()
		{
			bool mouseUsed = Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.mousePosition != sLastMousePosition;
			sLastMousePosition = Input.mousePosition;
			if (mouseUsed)
			{
				sPointerMode = true;
			}
			else if (Input.anyKeyDown)
			{
				sPointerMode = false;
			}
			return sPointerMode;
		}
	}
}
