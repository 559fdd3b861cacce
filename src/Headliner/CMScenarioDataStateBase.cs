/*
 * Base for scenario state components: names a section after the lowercased type name and wraps it
 * in start and end marker lines. It also returns an empty state log string that subclasses
 * override.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;

namespace Headliner
{
	public class CMScenarioDataStateBase : SerializedMonoBehaviour
	{
		// Functions ------------------------------------------------------
		public virtual string GetSerializedSectionName()
		{
			return GetType().Name.ToLower();
		}

		public string GetSerializedSectionName_Start()
		{
			// For CMNewspaperDataState this gives "\n### cmnewspaperdatastate START ###\n".
			return "\n### " + GetSerializedSectionName() + " START ###\n";
		}

		public string GetSerializedSectionName_End()
		{
			return "\n### " + GetSerializedSectionName() + " END ###\n";
		}
		public virtual string GetStateLogString()
		{
			return string.Empty;
		}
	}
}
