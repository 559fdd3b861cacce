/*
 * Records the day each encounter key spawned and renders that record as tab-indented lines, one
 * per key, joined by newlines with no trailing newline.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
	public class CMStreetEncounterDataState : CMScenarioDataStateBase
	{
		[SerializeField]
		public Dictionary<string, int>	_EntrySpawnDay = new Dictionary<string, int>();

		public override string GetStateLogString()
		{
			string log = string.Empty;
			foreach (string dataKey in _EntrySpawnDay.Keys)
			{
				if (!string.IsNullOrEmpty(log))
					log += "\n";
				log += "\t" + dataKey + " spawned on day " + _EntrySpawnDay[dataKey];
			}
			return log;
		}
	}
}
