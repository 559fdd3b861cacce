/*
 * Turns raw text into display text in three passes: translation through CLocalizer, then
 * replacement of bracketed tags with player and scenario values, then ReplaceStrings.
 * PrepareNoLocalize skips only the first pass. Most tags come in a capitalised and a lower-case
 * spelling; for a She player, [PlayerHeShe] gives "She" and [playerHeShe] gives "she". Tag
 * replacement is skipped entirely when scenario progress or its vars are missing, which leaves the
 * tags in the text.
 */
using K;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2TextPreparer : Headliner.CTextPreparer
	{
		//========================================================
		public static CMHeadlinerEp2TextPreparer Get() { return (CMHeadlinerEp2TextPreparer)Headliner.CTextPreparer.sInstance; }

		//========================================================
		public override string Prepare(string inText, string inObjectName)
		{
			// Translation runs first so that tags inside translated lines are still replaced.
			Localize(ref inText, inObjectName);
			Taggelize(ref inText);
			ReplaceStrings(ref inText);
			return inText;
		}

		//========================================================
		public override string PrepareNoLocalize(string inText)
		{
			Taggelize(ref inText);
			ReplaceStrings(ref inText);
			return inText;
		}

		//========================================================
		public void Localize(ref string ioStr, string inObjectName)
		{
			// GetLine returns the original text when no translation applies, so untranslated text
			// passes through.
			ioStr = CLocalizer.GetLine(inObjectName, ioStr);
		}

		//========================================================
		public void Taggelize(ref string ioStr)
		{
			if (CMHeadlinerEp2ScenarioProgress.Get() == null || CMHeadlinerEp2ScenarioProgress.Get().Vars == null)
			{
				return;
			}
			CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;

			// Needs scenario info with a quotas component; only progress and vars are checked
			// above.
			Headliner.CMNewspaperQuotasData quotaData = CMHeadlinerEp2ScenarioInfo.Get().GetComponent<Headliner.CMNewspaperQuotasData>();

			// Supported Pronouns:
			string heShe = (vars._PlayerPronoun == EPronoun.He) ? "he" : (vars._PlayerPronoun == EPronoun.She) ? "she" : "they";
			string himHer = (vars._PlayerPronoun == EPronoun.He) ? "him" : (vars._PlayerPronoun == EPronoun.She) ? "her" : "them";
			string broSis = (vars._PlayerPronoun == EPronoun.He) ? "bro" : (vars._PlayerPronoun == EPronoun.She) ? "sis" : "kid";
			string brotherSister = (vars._PlayerPronoun == EPronoun.He) ? "brother" : (vars._PlayerPronoun == EPronoun.She) ? "sister" : "sibling";
			string manWoman = (vars._PlayerPronoun == EPronoun.He) ? "man" : (vars._PlayerPronoun == EPronoun.She) ? "woman" : "person";
			string mrsOrMx = (vars._PlayerPronoun == EPronoun.He) ? "mr" : (vars._PlayerPronoun == EPronoun.She) ? "ms" : "mx";
			// They has no matching honorific here, so [PlayerIsSirOrMam] becomes empty for it.
			string sirOrMsam = (vars._PlayerPronoun == EPronoun.He) ? "sir" : (vars._PlayerPronoun == EPronoun.She) ? "m'am" : string.Empty;

			ioStr = ioStr.Replace("[PlayerFirstName]", Capitalize(vars._PlayerFirstName, true));
			ioStr = ioStr.Replace("[playerFirstName]", Capitalize(vars._PlayerFirstName, false));
			ioStr = ioStr.Replace("[PlayerLastName]", Capitalize(vars._PlayerLastName, true));
			ioStr = ioStr.Replace("[playerLastName]", Capitalize(vars._PlayerLastName, false));

			ioStr = ioStr.Replace("[PlayerHimHer]", Capitalize(himHer, true));
			ioStr = ioStr.Replace("[playerHimHer]", Capitalize(himHer, false));
			ioStr = ioStr.Replace("[PlayerHeShe]", Capitalize(heShe, true));
			ioStr = ioStr.Replace("[playerHeShe]", Capitalize(heShe, false));
			ioStr = ioStr.Replace("[PlayerIsBroOrSis]", Capitalize(broSis, true));
			ioStr = ioStr.Replace("[playerIsBroOrSis]", Capitalize(broSis, false));
			ioStr = ioStr.Replace("[PlayerIsBrotherOrSister]", Capitalize(brotherSister, true));
			ioStr = ioStr.Replace("[playerIsBrotherOrSister]", Capitalize(brotherSister, false));
			ioStr = ioStr.Replace("[PlayerIsManOrWoman]", Capitalize(manWoman, true));
			ioStr = ioStr.Replace("[playerIsManOrWoman]", Capitalize(manWoman, false));

			ioStr = ioStr.Replace("[PlayerIsMrOrMs]", Capitalize(mrsOrMx, true));
			ioStr = ioStr.Replace("[playerIsMrOrMs]", Capitalize(mrsOrMx, false));
			// Both the MrOrMs and MrOrMrs spellings map to the same word.
			ioStr = ioStr.Replace("[PlayerIsMrOrMrs]", Capitalize(mrsOrMx, true));
			ioStr = ioStr.Replace("[playerIsMrOrMrs]", Capitalize(mrsOrMx, false));
			ioStr = ioStr.Replace("[PlayerIsSirOrMam]", Capitalize(sirOrMsam, true));
			ioStr = ioStr.Replace("[playerIsSirOrMam]", Capitalize(sirOrMsam, false));

			ioStr = ioStr.Replace("[playerMoney]", vars._Money.ToString());
			ioStr = ioStr.Replace("[playerMoneyBonusToday]", vars._MoneyBonusToday.ToString());
			ioStr = ioStr.Replace("[playerDoNotFillText]", vars._PlayerDoNotFilledText);

			int quotaMin, quotaMax;
			// The current day's approval range fills both quota tags.
			quotaData.GetApprovalCountForDay(vars._CurrentDay, out quotaMin, out quotaMax);
			ioStr = ioStr.Replace("[newspaperQuotaMin]", quotaMin.ToString());
			ioStr = ioStr.Replace("[newspaperQuotaMax]", quotaMax.ToString());

			ioStr = ioStr.Replace("[DoggoName]", Capitalize(vars._DogName, true));

			// Default address; replaced below by language and by _DronnoAddresser, where 0 to 3
			// pick set forms and any other value picks the longest title.
			string dronnAddrName = "Master";
			// HACK: We can't have 'fake' Loc strings, since Dronno is written 
			// by us, we can suuper control his tone consistently across languages
			{
				// Japanese and English use fixed strings here; other languages look up the English
				// phrases under the object "DronnoHome".
				if (CLocalizer.sInstance.CurrentLanguage == "japanese")
				{
					if (vars._DronnoAddresser == 0)
						dronnAddrName = "ご主人様";
					else if (vars._DronnoAddresser == 1)
						dronnAddrName = vars._PlayerFirstName;
					else if (vars._DronnoAddresser == 2)
						dronnAddrName = vars._PlayerFirstName + "様";
					else if (vars._DronnoAddresser == 3)
						dronnAddrName = vars._PlayerFirstName + "ちゃん";
					else
						dronnAddrName = "第3代皇帝" + vars._PlayerFirstName;
				}
				else if (CLocalizer.sInstance.CurrentLanguage == "english")
				{
					if (vars._DronnoAddresser == 0)
						dronnAddrName = "Master";
					else if (vars._DronnoAddresser == 1)
						dronnAddrName = vars._PlayerFirstName;
					else if (vars._DronnoAddresser == 2)
						dronnAddrName = "Master " + vars._PlayerFirstName;
					else if (vars._DronnoAddresser == 3)
						dronnAddrName = vars._PlayerFirstName + "-chan";
					else
						dronnAddrName = "Lord Master " + vars._PlayerFirstName + " the Third";
				}
				else // Else localize it!
				{
					if (vars._DronnoAddresser == 0)
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "Master");
					else if (vars._DronnoAddresser == 1)
						dronnAddrName = vars._PlayerFirstName;
					else if (vars._DronnoAddresser == 2)
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "Master [PlayerFirstName].");
					else if (vars._DronnoAddresser == 3)
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "[PlayerFirstName]-chan.");
					else
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "Lord Master [PlayerFirstName] the Third.");

					// Translated phrases still hold the name tag, so it is filled here with the
					// raw first name; case 1 has no tag and passes through unchanged.
					dronnAddrName = dronnAddrName.Replace("[PlayerFirstName]", vars._PlayerFirstName);
				}
			}

			ioStr = ioStr.Replace("[DronnoAddresser]", dronnAddrName);

			// [currency] stays in the text when no scenario info exists.
			if (CMHeadlinerEp2ScenarioInfo.sInstance != null)
				ioStr = ioStr.Replace("[currency]", CMHeadlinerEp2ScenarioInfo.Get().CurrencySymbol);

			string envUserName = System.Environment.UserName;
			// Fallback order: OS user name, then the Documents folder path, then the capitalised
			// player first name.
			if (string.IsNullOrEmpty(envUserName))
			{
				envUserName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				if (string.IsNullOrEmpty(envUserName))
					envUserName = Capitalize(vars._PlayerFirstName, true);
			}
			ioStr = ioStr.Replace("[EnvironmentUsername]", envUserName);
		}
	}
}
