/*
 * Tracks per-newspaper progress, status and day shown, in a dictionary keyed by lowercased paper
 * ID, on the scenario progress object. Lookups lowercase their input, so IDs match regardless of
 * case. A paper with no entry reads as Unstamped and not shown. MarkPaperAsShown and ApproveOrBan
 * create entries on first use and stamp the current day. ApproveOrBan also finds the paper through
 * CMNewspaperDataBase on the scenario info object and runs its approve or ban script.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Headliner;

namespace Headliner.Newspapers
{
	[Serializable]
	public class CNewspaperTopic
	{
		public string _ID;
		public string _ParentID;
		public string _Name;
		public Sprite _Icon;
		public Sprite[] _PaperImages;
		public bool _CanBeLinked = true;
	}

	public class CMNewspaperDataState : CMScenarioDataStateBase
	{
		// State
		[SerializeField] public Dictionary<string, CNewspaperState> _NewspaperStates = new Dictionary<string, CNewspaperState>();

		public CNewspaperState GetPaperState(string inID)
		{
			// Keys are stored lowercased, so "Paper_A" and "paper_a" share one entry.
			inID = inID.ToLower();
			if (_NewspaperStates.ContainsKey(inID))
				return _NewspaperStates[inID];
			return null;
		}

		public static CMNewspaperDataState Get()
		{
			if (CMScenarioProgress.sInstance == null)
				return null;
			// Returns null when there is no progress singleton or it lacks this component.
			return CMScenarioProgress.Get().GetComponent<CMNewspaperDataState>();
		}

		public bool PaperStateExists(string inID)
		{
			inID = inID.ToLower();
			return _NewspaperStates.ContainsKey(inID);
		}

		public bool HasBeenShown(string inID)
		{
			inID = inID.ToLower();
			if (!_NewspaperStates.ContainsKey(inID))
				return false;
			// _DayShown starts at -1, so any recorded day, day 0 included, counts as shown.
			return (_NewspaperStates[inID]._DayShown >= 0);
		}

		public bool IsApproved(string inID)
		{
			return (GetPaperStatus(inID) == ENewspaperStatus.Approved);
		}

		public ENewspaperStatus GetPaperStatus(string inID)
		{
			CNewspaperState state = GetPaperState(inID);
			if (state != null)
				return state._Status;
			return ENewspaperStatus.Unstamped;
		}

		public void MarkPaperAsShown(CNewspaper inPaper)
		{
			CNewspaperState state = GetPaperState(inPaper._ID);
			if (state == null)
			{
				state = new CNewspaperState(inPaper);
				// Lowercased to match the lookup in GetPaperState.
				_NewspaperStates.Add(inPaper._ID.ToLower(), state);
			} 

			state._DayShown = CMScenarioProgress.Get().Vars._CurrentDay;
		}

		public void ApproveOrBan(string inID, bool inIsApproved)
		{
			if (CMScenarioInfo.sInstance == null)
			{
				K.Log.Error("Trying to Approve/Ban newspaper [" + inID + "] but Scenario Info isn't initialized");
				return;
			}

			CNewspaper paper = CMScenarioInfo.Get().GetComponent<CMNewspaperDataBase>().GetPaper(inID);

			if (paper == null)
			{
				K.Log.Error("Failed to find newspaper [" + inID + "]");
				return;
			}

			CNewspaperState state = GetPaperState(inID);
			if (state == null)
			{
				state = new CNewspaperState(paper);
				_NewspaperStates.Add(inID.ToLower(), state);
			}

			state._Status = (inIsApproved? ENewspaperStatus.Approved : ENewspaperStatus.Banned);
			// A verdict also stamps the day shown, so HasBeenShown becomes true even if the paper
			// was never marked as shown.
			state._DayShown = CMScenarioProgress.Get().Vars._CurrentDay;

			// The state is written before the script runs, so the new status is already recorded
			// when the script executes.
			if (inIsApproved)
			{
				if (!string.IsNullOrEmpty(paper._ApproveScript))
					CMScenarioProgress.Get().Vars.EffectScript(paper._ApproveScript);
			} 
			else
			{
				if (!string.IsNullOrEmpty(paper._BanScript))
					CMScenarioProgress.Get().Vars.EffectScript(paper._BanScript);
			}
		}


		public override string GetStateLogString()
		{
			string str = string.Empty;
			foreach (CNewspaperState state in _NewspaperStates.Values)
			{
				if (!string.IsNullOrEmpty(str))
					str += "\n";
				// One tab-indented line per paper, such as "\tPaper_A [3]: Approved", using the
				// paper's ID in its original case.
				str += "\t" + state._ID + " [" + state._DayShown + "]: " + state._Status;
			}
			return str;
		}
	}

	// CNewspaperState - Paper State info container
	[Serializable] public class CNewspaperState
	{
		[SerializeField] public string _ID;
		[SerializeField] public ENewspaperStatus _Status;
		[SerializeField] public int _DayShown = -1;

		public CNewspaperState(CNewspaper inPaper)
		{
			// A null paper leaves _ID null.
			if (inPaper == null)
				return;
			_ID = inPaper._ID;
		}
	};
}
