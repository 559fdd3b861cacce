// The last street's outro: a child of the street's day scripts that only the last day enables, holding
// the outro and one typing popper a group of the ending story along the street, each typing its part
// as the player walks into it.
using System.Collections.Generic;
using Headliner;
using HeadlinerEp2;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void StreetOutro()
		{
			GameObject days = Obj("DayScripts");
			Add<CMChildrenScriptEvaluator>(days);
			GameObject lastDay = Obj("_CurrentDay==13", days);
			List<CMHeadlinerEp2StreetGameOutro.CTextPopperInfo> poppers = new List<CMHeadlinerEp2StreetGameOutro.CTextPopperInfo>();
			string[] groups = { "City", "Job", "Life", "Dog", "Epilogue" };
			for (int i = 0; i < groups.Length; ++i)
			{
				GameObject holder = At(Obj("EndText" + groups[i], lastDay), 5f + 8f * i, 3f);
				GameObject popper = Obj("Popper", holder);
				Add<Canvas>(popper);
				Add<BoxCollider>(popper, c => { c.isTrigger = true; c.size = new Vector3(2f, 8f, 10f); });
				Add<CMTypingTextDisplay>(popper, t => { t._uiText = Txt(popper, "txtEndText", ""); t._LetterDuration = 0.03f; t._ClearOnFinish = false; });
				Add<CMStreetTypingTextPopper>(popper);
				poppers.Add(new CMHeadlinerEp2StreetGameOutro.CTextPopperInfo { _Key = groups[i], _Popper = holder });
			}
			Add<CMHeadlinerEp2StreetGameOutro>(lastDay)._TextPoppers = poppers;
		}
	}
}
