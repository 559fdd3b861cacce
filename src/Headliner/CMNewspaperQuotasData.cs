/*
 * Serves per-day newspaper quotas from a list indexed by day number: minimum and maximum counts
 * for shown papers, linked articles and approvals. Each accessor returns -1 for both bounds when
 * its feature flag is off, the day is negative, or the day lies past the list. Otherwise it reads
 * the entry at that index. Start overlays both flags from global config and then sets the ready
 * flag that the scenario info component polls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Headliner
{
	public class CMNewspaperQuotasData : CMScenarioDataBase
	{
		// Quotas, defined per day
		public bool _EnableQuotas = true;
		/// <summary>
		/// Gates only GetLinkedCountForDay, while _EnableQuotas gates the show and approval
		/// lookups.
		/// </summary>
		public bool _EnableLinked = true;
		[Sirenix.OdinInspector.ListDrawerSettings(ShowIndexLabels = true, ShowPaging = false)]
		public List<CDayQuotaInfo> _Quotas = new List<CDayQuotaInfo>();

		[System.Serializable]
		public class CDayQuotaInfo
		{
			[Sirenix.OdinInspector.HorizontalGroup("Singles")]
			public int _ShowMin = 3;
			[Sirenix.OdinInspector.HorizontalGroup("Singles")]
			public int _ShowMax = 5;
			[Sirenix.OdinInspector.HorizontalGroup("Linked")]
			public int _LinkedMin = -1;
			[Sirenix.OdinInspector.HorizontalGroup("Linked")]
			public int _LinkedMax = -1;

			[Sirenix.OdinInspector.HorizontalGroup("Approvals")]
			public int _ApproveMin = -1;
			[Sirenix.OdinInspector.HorizontalGroup("Approvals")]
			public int _ApproveMax = -1;
		};

		// Data Access Methods --------------------------------------------
		public void GetShowCountForDay(int inDay, out int oMin, out int oMax)
		{
			if (_EnableQuotas == false || inDay < 0)
			{
				oMax = -1;
				oMin = -1;
				return;
			}

			// With 3 entries, day 3 or later yields -1/-1, and day 2 reads the third entry.
			if (_Quotas != null && inDay >= _Quotas.Count)
			{
				oMin = -1;
				oMax = -1;
				return;
			}

			oMin = _Quotas[inDay]._ShowMin;
			oMax = _Quotas[inDay]._ShowMax;
		}

		public void GetApprovalCountForDay(int inDay, out int oMin, out int oMax)
		{
			if (_EnableQuotas == false || inDay < 0)
			{
				oMax = -1;
				oMin = -1;
				return;
			}

			if (_Quotas != null && inDay >= _Quotas.Count)
			{
				oMin = -1;
				oMax = -1;
				return;
			}

			oMin = _Quotas[inDay]._ApproveMin;
			oMax = _Quotas[inDay]._ApproveMax;
		}


		public void GetLinkedCountForDay(int inDay, out int oMin, out int oMax)
		{
			// Checks _EnableLinked rather than _EnableQuotas, so linked limits can stay active
			// while the other quotas are off.
			if (_EnableLinked == false || inDay < 0)
			{
				oMax = -1;
				oMin = -1;
				return;
			}

			if (_Quotas != null && inDay >= _Quotas.Count)
			{
				oMin = -1;
				oMax = -1;
				return;
			}

			oMin = _Quotas[inDay]._LinkedMin;
			oMax = _Quotas[inDay]._LinkedMax;
		}



		// Behavior -------------------------------------------------------
		public void Start()
		{
			// The inspector value is the default when the config key is absent.
			_EnableQuotas = Globals.sCfg.GetBool("OFFICE.EnableQuotas", _EnableQuotas);
			_EnableLinked = Globals.sCfg.GetBool("OFFICE.EnableLinkedArticles", _EnableLinked);

			_IsReady = true;
		}
	}
}
