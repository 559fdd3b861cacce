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
			// The order matters: the line is localized first so that tags inside translated text
			// also get replaced.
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
			ioStr = CLocalizer.GetLine(inObjectName, ioStr);
		}

		//========================================================
		public void Taggelize(ref string ioStr)
		{
			// Before progress exists the tags are left in the text as they are.
			if (CMHeadlinerEp2ScenarioProgress.Get() == null || CMHeadlinerEp2ScenarioProgress.Get().Vars == null)
			{
				return;
			}
			CMHeadlinerEp2ScenarioVars v = CMHeadlinerEp2ScenarioProgress.Get().Vars;

			Headliner.CMNewspaperQuotasData quotaData = CMHeadlinerEp2ScenarioInfo.Get().GetComponent<Headliner.CMNewspaperQuotasData>();

			// Supported Pronouns:
			string heShe = (v._PlayerPronoun == EPronoun.He) ? "he" : (v._PlayerPronoun == EPronoun.She) ? "she" : "they";
			string himHer = (v._PlayerPronoun == EPronoun.He) ? "him" : (v._PlayerPronoun == EPronoun.She) ? "her" : "them";
			string broSis = (v._PlayerPronoun == EPronoun.He) ? "bro" : (v._PlayerPronoun == EPronoun.She) ? "sis" : "kid";
			string brotherSister = (v._PlayerPronoun == EPronoun.He) ? "brother" : (v._PlayerPronoun == EPronoun.She) ? "sister" : "sibling";
			string manWoman = (v._PlayerPronoun == EPronoun.He) ? "man" : (v._PlayerPronoun == EPronoun.She) ? "woman" : "person";
			string mrsOrMx = (v._PlayerPronoun == EPronoun.He) ? "mr" : (v._PlayerPronoun == EPronoun.She) ? "ms" : "mx";
			// The they form of this tag becomes an empty string.
			string sirOrMsam = (v._PlayerPronoun == EPronoun.He) ? "sir" : (v._PlayerPronoun == EPronoun.She) ? "m'am" : string.Empty;

			// The capitalized tag gives a capitalized value and the lowercase-initial tag a
			// lowercase one, so a translator picks the case per tag.
			ioStr = ioStr.Replace("[PlayerFirstName]", Capitalize(v._PlayerFirstName, true));
			ioStr = ioStr.Replace("[playerFirstName]", Capitalize(v._PlayerFirstName, false));
			ioStr = ioStr.Replace("[PlayerLastName]", Capitalize(v._PlayerLastName, true));
			ioStr = ioStr.Replace("[playerLastName]", Capitalize(v._PlayerLastName, false));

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

			// Both the MrOrMs and MrOrMrs spellings are accepted and give the same word.
			ioStr = ioStr.Replace("[PlayerIsMrOrMs]", Capitalize(mrsOrMx, true));
			ioStr = ioStr.Replace("[playerIsMrOrMs]", Capitalize(mrsOrMx, false));
			ioStr = ioStr.Replace("[PlayerIsMrOrMrs]", Capitalize(mrsOrMx, true));
			ioStr = ioStr.Replace("[playerIsMrOrMrs]", Capitalize(mrsOrMx, false));
			ioStr = ioStr.Replace("[PlayerIsSirOrMam]", Capitalize(sirOrMsam, true));
			ioStr = ioStr.Replace("[playerIsSirOrMam]", Capitalize(sirOrMsam, false));

			ioStr = ioStr.Replace("[playerMoney]", v._Money.ToString());
			ioStr = ioStr.Replace("[playerMoneyBonusToday]", v._MoneyBonusToday.ToString());
			ioStr = ioStr.Replace("[playerDoNotFillText]", v._PlayerDoNotFilledText);

			int quotaMin, quotaMax;
			// The quota range comes from the newspaper quota data for the current day.
			quotaData.GetApprovalCountForDay(v._CurrentDay, out quotaMin, out quotaMax);
			ioStr = ioStr.Replace("[newspaperQuotaMin]", quotaMin.ToString());
			ioStr = ioStr.Replace("[newspaperQuotaMax]", quotaMax.ToString());

			ioStr = ioStr.Replace("[DoggoName]", Capitalize(v._DogName, true));

			string dronnAddrName = "Master";
			// HACK: We can't have 'fake' Loc strings, since Dronno is written 
			// by us, we can suuper control his tone consistently across languages
			{
				if (CLocalizer.sInstance.CurrentLanguage == "japanese")
				{
					// Values 0 to 3 pick a form of address; any other value gets the most
					// elaborate form.
					if (v._DronnoAddresser == 0)
						dronnAddrName = "ご主人様";
					else if (v._DronnoAddresser == 1)
						dronnAddrName = v._PlayerFirstName;
					else if (v._DronnoAddresser == 2)
						dronnAddrName = v._PlayerFirstName + "様";
					else if (v._DronnoAddresser == 3)
						dronnAddrName = v._PlayerFirstName + "ちゃん";
					else
						dronnAddrName = "第3代皇帝" + v._PlayerFirstName;
				}
				else if (CLocalizer.sInstance.CurrentLanguage == "english")
				{
					if (v._DronnoAddresser == 0)
						dronnAddrName = "Master";
					else if (v._DronnoAddresser == 1)
						dronnAddrName = v._PlayerFirstName;
					else if (v._DronnoAddresser == 2)
						dronnAddrName = "Master " + v._PlayerFirstName;
					else if (v._DronnoAddresser == 3)
						dronnAddrName = v._PlayerFirstName + "-chan";
					else
						dronnAddrName = "Lord Master " + v._PlayerFirstName + " the Third";
				}
				else // Else localize it!
				{
					if (v._DronnoAddresser == 0)
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "Master");
					else if (v._DronnoAddresser == 1)
						dronnAddrName = v._PlayerFirstName;
					else if (v._DronnoAddresser == 2)
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "Master [PlayerFirstName].");
					else if (v._DronnoAddresser == 3)
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "[PlayerFirstName]-chan.");
					else
						dronnAddrName = CLocalizer.GetLine("DronnoHome", "Lord Master [PlayerFirstName] the Third.");

					// The GetLine results contain the tag, so it is replaced here; Taggelize has
					// already handled its own tags earlier.
					dronnAddrName = dronnAddrName.Replace("[PlayerFirstName]", v._PlayerFirstName);
				}
			}

			ioStr = ioStr.Replace("[DronnoAddresser]", dronnAddrName);

			if (CMHeadlinerEp2ScenarioInfo.sInstance != null)
				ioStr = ioStr.Replace("[currency]", CMHeadlinerEp2ScenarioInfo.Get().CurrencySymbol);

			// Falls back to the documents folder path, then to the player's first name, when the
			// environment has no user name.
			string envUserName = System.Environment.UserName;
			if (string.IsNullOrEmpty(envUserName))
			{
				envUserName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				if (string.IsNullOrEmpty(envUserName))
					envUserName = Capitalize(v._PlayerFirstName, true);
			}
			ioStr = ioStr.Replace("[EnvironmentUsername]", envUserName);
		}
	}
}
