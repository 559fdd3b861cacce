/*
 * Extends the script evaluator with Ep2 commands: one effect that adds today's money bonus to
 * current and total money, and three checks for two office display toggles and a first
 * cop-character playthrough. Commands match case-insensitively because each hook upper-cases the
 * name. InnerVerify accepts the same four names. Each hook returns false for names it does not
 * handle.
 */
using Headliner;
using Sirenix.OdinInspector;
using UnityEngine;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2ScriptEvaluator : CScriptEvaluator
	{
		//========================================================
		public static CMHeadlinerEp2ScriptEvaluator Get()
		{
			// Returns null rather than throwing when the registered evaluator is a different
			// subclass.
			if (CScriptEvaluator.sInstance == null || (!(CScriptEvaluator.sInstance is CMHeadlinerEp2ScriptEvaluator)))
				return null;

			return (CMHeadlinerEp2ScriptEvaluator)CScriptEvaluator.sInstance;
		}

		//========================================================
		protected override bool InnerEffect(string inCommand, string[] inParams)
		{
			inCommand = inCommand.ToUpper();
			if (inCommand == "APPLY_MONEY_BONUS")
			{
				// APPLY_MONEY_BONUS:
				if (CMScenarioProgress.sInstance != null)
				{
					CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
					if (vars)
					{
						// The same bonus is added to both totals; it is not reset here, so each
						// call adds it again.
						vars._Money += vars._MoneyBonusToday;
						vars._MoneyTotal += vars._MoneyBonusToday;
						return true;
					}
					else
					{
						LogError("Scenario Progress doesn't have Vars!", inCommand + " " + K.Utils.ArrayToStr(inParams, ", "));
					}
				}
				else
				{
					LogError("Scenario Progress is not ready!", inCommand + " " + K.Utils.ArrayToStr(inParams, ", "));
				}
			}

			// Also reached after the bonus could not be applied, so a failed APPLY_MONEY_BONUS
			// returns false after logging.
			return false;
		}

		//========================================================
		protected override bool InnerCheck(string inCommand, string[] inParams, out bool oReturn)
		{
			inCommand = inCommand.ToUpper();
			oReturn = false;

			CMHeadlinerEp2ScenarioVars vars = null;
			if (CMScenarioProgress.sInstance)
				vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;

			CHeadlinerEp2PersistentData persistentData = (CHeadlinerEp2PersistentData)CPersistentData.Get();

			if (inCommand == "H2_OFFICE_SHOW_TOPIC_INFLUENCES")
			{
				if (CMHeadlinerEp2ScenarioInfo.sInstance != null)
				{
					oReturn = CMHeadlinerEp2ScenarioInfo.Get()._OfficeTopicInfluencesEnable;
				}
				else
				{
					LogError("Scenario Info is not ready!", inCommand + " " + K.Utils.ArrayToStr(inParams, ", "));
				}
				// True means the command was recognised; the answer is in oReturn, which stays
				// false when scenario info is missing.
				return true;
			}

			if (inCommand == "H2_OFFICE_SHOW_CITY_BIAS")
			{
				if (CMHeadlinerEp2ScenarioInfo.sInstance != null)
				{
					oReturn = CMHeadlinerEp2OfficeCityBiasBoxController.ShouldShowToday();
				}
				else
				{
					LogError("Scenario Info is not ready!", inCommand + " " + K.Utils.ArrayToStr(inParams, ", "));
				}
				return true;
			}

			if (inCommand == "H2_IS_FIRST_COP_PLAYTHRU")
			{
				if (persistentData && vars)
				{
					// True only when the cop character is unlocked in this run and no game has yet
					// been completed with it.
					oReturn = vars._UnlockedCopChar && persistentData._GamesCompletedWithCopChar == 0;
				}
				else
				{
					LogError("Scenario Vars or PErsistent Data is not ready!", inCommand + " " + K.Utils.ArrayToStr(inParams, ", "));
				}
				return true;
			}

			return false;
		}

		//========================================================
		protected override bool InnerVerify(string inCommand, string[] inParams)
		{
			inCommand = inCommand.ToUpper();

			if (inCommand == "APPLY_MONEY_BONUS" ||
				inCommand == "H2_OFFICE_SHOW_TOPIC_INFLUENCES" ||
				inCommand == "H2_OFFICE_SHOW_CITY_BIAS" ||
				inCommand == "H2_IS_FIRST_COP_PLAYTHRU")
			{
				return true;
			}
			return false;
		}
	}
}
