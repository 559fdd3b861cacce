/*
 * Adds nothing of its own; all behaviour comes from CMChildrenScriptEvaluator.
 */
using HeadlinerEp2;
using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2StreetEncounterPicker : CMChildrenScriptEvaluator
	{
	}
}
