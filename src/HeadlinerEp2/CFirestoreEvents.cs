/*
 * Adds scenario details to the parameters sent when a ping fires: the current day on day start,
 * and the end-game text on game end. Both keys start with the _ExtraParamPrefix taken from
 * CPingster.
 */
using Headliner;
using System.Collections.Generic;
using UnityEngine;
using K;
using Sirenix.OdinInspector;

namespace HeadlinerEp2
{
	//========================================================
	public class CMOnActivatePingster_DayStart : COnActivatePingServer
	{
		protected override void PrepareParams(ref Dictionary<string, string> ioParams)
		{
			// With no scenario progress or vars, no day parameter is added.
			if (CMScenarioProgress.sInstance != null && CMScenarioProgress.sInstance.Vars != null)
			{
				CMScenarioVars vars = CMScenarioProgress.sInstance.Vars;
				ioParams.Add(CPingster.Get()._ExtraParamPrefix + "scenario_day", vars._CurrentDay.ToString());
			}
		}
	}

	//========================================================
	public class CMOnActivatePingster_EndGame : COnActivatePingServer
	{
		protected override void PrepareParams(ref Dictionary<string, string> ioParams)
		{
			Headliner.CMEndTextDataState endTextData = CMScenarioProgress.Get().GetComponent<CMEndTextDataState>();
			// Only added once the end text has been built; newlines become semicolons so the text
			// fits in one value.
			if (endTextData.HasBeenBuilt)
				ioParams.Add(CPingster.Get()._ExtraParamPrefix + "endgame_text", endTextData._EndFullText.Replace("\n", ";"));

		}
	}
}
