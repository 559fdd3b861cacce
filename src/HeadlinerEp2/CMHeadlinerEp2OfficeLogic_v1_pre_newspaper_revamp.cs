/*
 * Chooses each office day's newspapers and sets up each paper as it is spawned.
 * GetNewspapersForToday draws random single and linked counts from the scenario quotas and filters
 * the newspaper pool. It keeps must-show papers apart and sorts the rest into per-topic buckets.
 * It draws linked pairs first and then one single per topic, both through
 * PopWeightedNewspaperFromList, which removes each pick from its bucket. SpawnNewspaper replaces
 * the author block on Evie's papers once she no longer works there and sets the topic influence
 * icons.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using Headliner;
using Headliner.Newspapers;
using System;
using TMPro;
using UnityEngine.UI;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2OfficeLogic_v1_pre_newspaper_revamp : CMOfficeLogic
	{
		protected CMHeadlinerEp2ScenarioInfo _ScenarioInfo = null;
		protected CMHeadlinerEp2ScenarioProgress _ScenarioProgress = null;
		protected CMNewspaperData _NewspaperData = null;

		[Header("DebugLog")]
		public bool _DebugLog = false;	

		protected bool _IsEvieStillWorking = true;	

		protected void DebugLog(string inMsg)
		{
			if(_DebugLog)
			{
				K.Log.Msg(inMsg);
			}
		}

		public override void Awake()
		{		
			base.Awake();
			
			K.Log.Msg("CMHeadlinerEp2OfficeLogic awakes!");
			
			// GetNewspapersForToday and SpawnNewspaper read these cached singletons, so Awake must
			// run before them; the newspaper pool is a component on the scenario info object.
			_ScenarioInfo = CMHeadlinerEp2ScenarioInfo.Get();
			_ScenarioProgress = CMHeadlinerEp2ScenarioProgress.Get();
			_NewspaperData = CMScenarioInfo.Get().GetComponent<CMNewspaperData>();

			_IsEvieStillWorking = _ScenarioProgress.Vars.IsEvieStillWorking();
			K.Log.Msg("Evie Working: " + (_IsEvieStillWorking ? "yes" : "no"));		
		}

		public override void OnGameStart()
		{
			base.OnGameStart();	
		}

		/// <summary>
		/// Fills ioSinglePapers with every eligible must-show paper plus up to count weighted
		/// random picks, at most one per topic, and fills ioLinkedPapers with up to linkCount
		/// pairs. Linked pairs are drawn before singles, so any paper they take is already gone
		/// from the topic buckets the singles loop reads.
		/// </summary>
		protected override void GetNewspapersForToday(out List<CNewspaper> ioSinglePapers, out List<CNewspaper> ioLinkedPapers)
		{
			CMNewspaperQuotasData scenarioQuotas = _ScenarioInfo.GetComponent<CMNewspaperQuotasData>();
			int day = _ScenarioProgress.Vars._CurrentDay;

			// get count how many to pop
			int showMinCount = -1;
			int showMaxCount = -1;
			scenarioQuotas.GetShowCountForDay(day, out showMinCount, out showMaxCount);
			// The int overload of UnityEngine.Random.Range excludes the max: bounds 2 and 4 give 2
			// or 3, and equal bounds give that value.
			int count = UnityEngine.Random.Range(showMinCount, showMaxCount);

			// get count how many to pop
			int linkMinCount = 0;
			int linkMaxCount = 0;
			int linkCount = 0;
			// With linking off, or a negative bound from the quota data, linkCount stays 0 and the
			// pair loop never runs.
			if(scenarioQuotas._EnableLinked)
			{
				linkMinCount = -1;
				linkMaxCount = -1;
				scenarioQuotas.GetLinkedCountForDay(day, out linkMinCount, out linkMaxCount);
				if(linkMinCount >= 0 && linkMaxCount >= 0)
				{
					linkCount = UnityEngine.Random.Range(linkMinCount, linkMaxCount);
				}
			}
			K.Log.Msg("Getting Newspaper for Day " + day + ": Singles: " + count + ", Linked: " + linkCount);

			// get all topics
			int mustShowCount = 0;
			List<CNewspaper> newspapers = _NewspaperData._Newspapers;
			ioSinglePapers = new List<CNewspaper>();
			List<string> allTopics = new List<string>();
			Dictionary<string, List<CNewspaper>> allPapersByTopic = new Dictionary<string, List<CNewspaper>>();
			foreach(CNewspaper paper in newspapers)
			{
				if(paper.HasBeenShown())
				{
					continue;
				}

				if(!string.IsNullOrEmpty(paper._DayScript) && CMHeadlinerEp2ScriptEvaluator.Get().CheckDayReq(paper._DayScript) == false)
				{
					continue;
				}

				if(!string.IsNullOrEmpty(paper._ReqScript) && CMHeadlinerEp2ScriptEvaluator.Get().Check(paper._ReqScript) == false)
				{
					continue;
				}

				// Must-show papers skip the topic buckets and the random quota; mustShowCount
				// later raises the singles cap so they don't use up random slots.
				if(paper._MustShow)
				{
					ioSinglePapers.Add(paper);
					mustShowCount++;
					continue;
				}

				if(!allPapersByTopic.ContainsKey(paper._Topic))
				{
					allPapersByTopic.Add(paper._Topic, new List<CNewspaper>());
				}
				allPapersByTopic[paper._Topic].Add(paper);
				if(!allTopics.Contains(paper._Topic))
				{
					allTopics.Add(paper._Topic);
				}
			}

			DebugLog("All Topics: " + allTopics.Count + ", allPapersByTopic: " + allPapersByTopic.Count);

			DebugLog("Getting Linked...");
			ioLinkedPapers = new List<CNewspaper>();
			{
				// pop linked first
				int maxTries = 100;
				// maxTries drops on every pass, accepted or retried, so at most 100 passes run in
				// total: a linkCount of 3 with 98 rejected draws yields only 2 pairs.
				for (int i = 0; i < linkCount; i++)
				{
					// With no topics left there is nothing to pair.
					if((--maxTries) < 0 || allTopics.Count == 0)
					{
						break;
					}
					// Both picks can land on the same topic, in which case two papers come from
					// one bucket, so that bucket needs two.
					string topicA = allTopics[UnityEngine.Random.Range(0, allTopics.Count)];
					string topicB = allTopics[UnityEngine.Random.Range(0, allTopics.Count)];
					if(allPapersByTopic[topicA].Count > 0 && allPapersByTopic[topicB].Count > (topicA == topicB ? 1 : 0)
						&& _NewspaperData.CanTopicBeLinked(topicA) && _NewspaperData.CanTopicBeLinked(topicB))
					{
						PopWeightedNewspaperFromList(ioLinkedPapers, allPapersByTopic[topicA], 1, topicA, true);
						PopWeightedNewspaperFromList(ioLinkedPapers, allPapersByTopic[topicB], 1, topicB, true);
					}
					else
					{
						// try again
						i--;
					}
				}
				DebugLog("Got " + ioLinkedPapers.Count + " linked papers");

				// now all the rest
				DebugLog("Getting singles...");
				foreach(KeyValuePair<string, List<CNewspaper>> pair in allPapersByTopic)
				{
					// Example: a count of 3 with 2 must-show papers stops once the list holds 5.
					if(ioSinglePapers.Count >= count + mustShowCount)
					{
						break;
					}

					// check if topic is already processed
					bool inUse = false;
					foreach(CNewspaper paper in ioSinglePapers)
					{
						if(paper._Topic == pair.Key)
						{
							inUse = true;
							break;
						}
					}
					if(inUse)
					{
						continue;
					}
					PopWeightedNewspaperFromList(ioSinglePapers, pair.Value, 1, pair.Key);
				}
			}
		}

		/// <summary>
		/// Removes up to inMaxCount papers from inPapers by weighted random choice and appends them
		/// to ioSelectedPapers, so the caller's list shrinks too. With inIsLinked set, only papers
		/// with _CanBeLinked enter the weighted draw.
		/// </summary>
		protected void PopWeightedNewspaperFromList(List<CNewspaper> ioSelectedPapers, List<CNewspaper> inPapers, int inMaxCount = 1, string inTopic = "", bool inIsLinked = false)
		{
			if(inPapers.Count == 0)
			{
				if (!CGameBuildInfo.sInstance._IsPAXDemo)
				{
					K.Log.Msg("Office [ERROR]: Failed to Pop " + (!inIsLinked ? "UNLINKED" : "LINKED") + "  NewsPaper [" + inTopic + "]: no papers in topic!");
				}
				return;
			}

			List<CNewspaper> possiblePapers = new List<CNewspaper>();
			float maxWeight = 0.0f;
			for(int i = 0; i < inPapers.Count; i++)
			{
				if (inIsLinked && !inPapers[i]._CanBeLinked) continue;

				possiblePapers.Add(inPapers[i]);
				maxWeight += inPapers[i]._Weight;
			}

			for(int sel = 0; sel < inMaxCount; sel++)
			{
				// Walks the list subtracting weights until rand reaches zero: weights 2, 1, 1
				// total 4, and rand 2.5 leaves 0.5 after the first and -0.5 after the second, so
				// the second paper is chosen.
				float rand = UnityEngine.Random.Range(0.0f, maxWeight);
				bool found = false;
				for(int i = 0; i < possiblePapers.Count; i++)
				{
					rand -= possiblePapers[i]._Weight;
					if(rand <= 0.0f)
					{
						CNewspaper chosen = possiblePapers[i];
						ioSelectedPapers.Add(chosen);
						maxWeight -= chosen._Weight;
						possiblePapers.Remove(chosen);
						inPapers.Remove(chosen);
						found = true;
						break;
					}
				}

				// Reached when no paper used up rand, for example when no paper passed the linked
				// filter or float rounding left rand just above zero; the fallback takes
				// inPapers[0] without the _CanBeLinked check.
				if(!found)
				{
					K.Log.Msg("Office [ERROR]: failed to select random " + (!inIsLinked ? "UNLINKED" : "LINKED") + " weighted paper [" + inTopic + "]: maxWeight " + maxWeight + ", leftover weight " + rand
						+ ", possiblePapers: " + possiblePapers.Count + ", will try to add first from inPapers[" + inPapers.Count + "]");
					if(inPapers.Count > 0)
					{
						ioSelectedPapers.Add(inPapers[0]);
						inPapers.RemoveAt(0);
					}
				}
			}
		}

		protected override CMOfficeNewspaper SpawnNewspaper(CNewspaper inPaper, GameObject inParent)
		{
			CMOfficeNewspaper spawned = base.SpawnNewspaper(inPaper, inParent);	

			if(!this._IsEvieStillWorking)
			{
				// The author comparison ignores case; only the name text and portrait on the
				// spawned object change, not inPaper's data.
				if(inPaper._Author.ToLower() == "evie")
				{
					CNewspaperAuthor eviesub = CMNewspaperDataBase.Get().GetAuthor("evie_standin");
					if(eviesub == null)
					{
						K.Log.Error("ACK, failed to find evie_standin author to swap evie!");
					}
					else
					{
						Text txt_Name = K.Unity.GetChildComponentRecursive<Text>(spawned.gameObject, "Author");
						Image img_Portrait = K.Unity.GetChildComponentRecursive<Image>(spawned.gameObject, "AuthorImage");

						if(txt_Name)
							txt_Name.text = "<b>" + CTextPreparer.Get().Prepare(eviesub._Name) + "</b>\n<i>" + CTextPreparer.Get().Prepare(eviesub._Tagline) + "</i>";
						if(img_Portrait)
							img_Portrait.sprite = eviesub._Image;
					}
				}
			}

			// Icons appear only from _ShowTopicInfluenceFromDay on, and never when the
			// OFFICE.ShowTopicEffects setting (default true) or the scenario's office influence
			// flag is off.
			int showInfluenceDay = CMHeadlinerEp2ScenarioInfo.Get()._ShowTopicInfluenceFromDay;
			bool showInfluence = CMHeadlinerEp2ScenarioProgress.Get().Vars._CurrentDay >= showInfluenceDay;
			if(!Globals.sCfg.GetBool("OFFICE.ShowTopicEffects", true) || CMHeadlinerEp2ScenarioInfo.Get()._OfficeTopicInfluencesEnable == false)
				showInfluence = false;

			Image img_EffectPro = K.Unity.GetChildComponentRecursive<Image>(spawned.gameObject, "TopicInfluencePro");
			Image img_EffectNeg = K.Unity.GetChildComponentRecursive<Image>(spawned.gameObject, "TopicInfluenceNeg");

			int effect = inPaper._TopicEffect;
			// Example: a _TopicEffect of 2 on the _nationalism topic becomes -2 and shows the
			// negative icon while GAME.FlipPaperEffectNationalism is on (default true).
			if(Globals.sCfg.GetBool("GAME.FlipPaperEffectNationalism", true))
			{
				if(inPaper._Topic.ToLower() == "_nationalism")
					effect *= -1;
			}
			if(showInfluence && effect > 0)
			{				
				if(img_EffectPro) img_EffectPro.gameObject.SetActive(true);
				if(img_EffectNeg) img_EffectNeg.gameObject.SetActive(false);
			}
			else if(showInfluence && effect < 0)
			{
				if(img_EffectPro) img_EffectPro.gameObject.SetActive(false);
				if(img_EffectNeg) img_EffectNeg.gameObject.SetActive(true);
			}
			else
			{
				if(img_EffectPro) img_EffectPro.gameObject.SetActive(false);
				if(img_EffectNeg) img_EffectNeg.gameObject.SetActive(false);
			}

			return spawned;

		}

		public new static CMHeadlinerEp2OfficeLogic Get()
		{
			return (CMHeadlinerEp2OfficeLogic)CMOfficeLogic.sInstance;
		}
	}
}
