using System.Collections.Generic;
using UnityEngine;
using Headliner.Newspapers;

namespace Headliner
{
	/// <summary>
	/// Office scene: once the scenario info is ready it spawns the day's papers on the desk, links
	/// the stapled pairs and marks every paper shown, and only then reports the scene ready. The
	/// player may leave once every stampable paper is stamped.
	/// </summary>
	public class CMOfficeLogic : CMSceneLogic
	{
		public static new CMOfficeLogic sInstance
		{
			get { return CMSceneLogic.sInstance as CMOfficeLogic; }
		}

		public static new CMOfficeLogic Get()
		{
			return sInstance;
		}

		[Header("Newspapers")]
		public GameObject _NewspaperPrefab;
		// Optional per-template prefabs, matched by name against CNewspaper._Template. Papers whose
		// template has no prefab here use _NewspaperPrefab.
		public GameObject[] _NewspaperTemplatePrefabs;
		public GameObject _NewspapersParent;
		// Papers land at random within this distance (x, y) of the parent.
		public Vector2 _SpawnSpread = new Vector2(2f, 0.5f);

		[Header("Desk")]
		// Drop area of the desk. Without one, everywhere counts as on the table.
		public Collider _Table;
		// Depth between two stacked desk objects; the top one is nearest the camera. Kept small so
		// the whole pile stays within the depth of the desk colliders and triggers.
		public float _StackDepthStep = 0.01f;

		[Header("Stamps")]
		public Sprite _StampMarkOK;
		public Sprite _StampMarkBad;

		protected List<CMOfficeNewspaper> _NewspaperGOs = new List<CMOfficeNewspaper>();
		public List<CMOfficeNewspaper> NewspaperGOs { get { return _NewspaperGOs; } }

		// Desk objects from bottom to top.
		protected List<GameObject> _Stack = new List<GameObject>();
		protected float _StackBaseZ = 0f;

		protected bool _HasSpawnedPapers = false;

		protected bool _IsExiting = false;
		public bool IsExiting { get { return _IsExiting; } }

		public override void Update()
		{
			// Papers are spawned before the scene reports ready, so every OnGameStart already sees
			// them.
			if (!_HasSpawnedPapers && CMScenarioInfo.Get() != null && CMScenarioInfo.Get().IsReady)
			{
				_HasSpawnedPapers = true;
				SpawnNewspapersForToday();
				_IsReady = true;
			}

			base.Update();
		}

		protected void SpawnNewspapersForToday()
		{
			List<CNewspaper> singles;
			List<CNewspaper> linked;
			GetNewspapersForToday(out singles, out linked);

			GameObject parent = _NewspapersParent;
			_StackBaseZ = (parent != null) ? parent.transform.position.z : 0f;

			K.Log.Msg("Office: spawning " + singles.Count + " single and " + linked.Count + " linked papers");

			foreach (CNewspaper paper in singles)
			{
				CMOfficeNewspaper spawned = SpawnAndRegister(paper, parent);
				if (spawned != null)
				{
					spawned.transform.position = GetSpawnPosition(parent);
				}
			}

			// Linked papers come in pairs: [0]+[1], [2]+[3], ...
			for (int i = 0; i + 1 < linked.Count; i += 2)
			{
				CMOfficeNewspaper left = SpawnAndRegister(linked[i], parent);
				CMOfficeNewspaper right = SpawnAndRegister(linked[i + 1], parent);
				if (left == null || right == null)
				{
					continue;
				}

				left._LinkedTo = right;
				right._LinkedTo = left;
				left._LinkedIsLeft = true;
				right._LinkedIsLeft = false;

				// Side by side, the right one a sprite width further on.
				left.transform.position = GetSpawnPosition(parent);
				SpriteRenderer leftSprite = left.GetComponent<SpriteRenderer>();
				float width = (leftSprite != null) ? leftSprite.size.x * left.transform.localScale.x : 1f;
				right.transform.position = left.transform.position + Vector3.right * width;
			}
			if (linked.Count % 2 != 0)
			{
				K.Log.Warn("Office: odd number of linked papers (" + linked.Count + "), last one [" + linked[linked.Count - 1]._ID + "] is not spawned");
			}

			// Stamps and other desk objects sit above the papers.
			foreach (CMOfficeDragable dragable in FindObjectsOfType<CMOfficeDragable>())
			{
				if (dragable.GetComponent<CMOfficeNewspaper>() == null && !_Stack.Contains(dragable.gameObject))
				{
					_Stack.Add(dragable.gameObject);
				}
			}
			RestackDepths();
		}

		protected CMOfficeNewspaper SpawnAndRegister(CNewspaper inPaper, GameObject inParent)
		{
			CMOfficeNewspaper paper = SpawnNewspaper(inPaper, inParent);
			if (paper == null)
			{
				K.Log.Error("Office: failed to spawn paper [" + inPaper._ID + "]");
				return null;
			}

			_NewspaperGOs.Add(paper);
			_Stack.Add(paper.gameObject);
			if (CMNewspaperDataState.Get() != null)
			{
				CMNewspaperDataState.Get().MarkPaperAsShown(inPaper);
			}
			return paper;
		}

		protected Vector3 GetSpawnPosition(GameObject inParent)
		{
			Vector3 pos = (inParent != null) ? inParent.transform.position : Vector3.zero;
			pos.x += UnityEngine.Random.Range(-_SpawnSpread.x, _SpawnSpread.x);
			pos.y += UnityEngine.Random.Range(-_SpawnSpread.y, _SpawnSpread.y);
			return pos;
		}

		/// <summary>
		/// The day's papers: singles, and linked ones as consecutive pairs. The base office has
		/// none; scenario offices pick them.
		/// </summary>
		protected virtual void GetNewspapersForToday(out List<CNewspaper> ioSinglePapers, out List<CNewspaper> ioLinkedPapers)
		{
			ioSinglePapers = new List<CNewspaper>();
			ioLinkedPapers = new List<CNewspaper>();
		}

		/// <summary>
		/// Instantiates the paper's prefab under inParent and fills it from the data.
		/// </summary>
		protected virtual CMOfficeNewspaper SpawnNewspaper(CNewspaper inPaper, GameObject inParent)
		{
			GameObject prefab = _NewspaperPrefab;
			if (_NewspaperTemplatePrefabs != null && !string.IsNullOrEmpty(inPaper._Template))
			{
				foreach (GameObject template in _NewspaperTemplatePrefabs)
				{
					if (template != null && template.name.ToLower() == inPaper._Template.ToLower())
					{
						prefab = template;
						break;
					}
				}
			}
			if (prefab == null)
			{
				K.Log.Error("Office: no newspaper prefab for paper [" + inPaper._ID + "] template [" + inPaper._Template + "]");
				return null;
			}

			GameObject go = (inParent != null) ? Instantiate(prefab, inParent.transform) : Instantiate(prefab);
			go.name = "Newspaper_" + inPaper._ID;
			CMOfficeNewspaper paper = go.GetComponent<CMOfficeNewspaper>();
			if (paper == null)
			{
				K.Log.Error("Office: newspaper prefab " + prefab.name + " has no CMOfficeNewspaper");
				Destroy(go);
				return null;
			}
			paper.InitFromData(inPaper);
			return paper;
		}

		/// <summary>
		/// Puts the object on top of the desk pile (nearest the camera). A linked paper takes its
		/// partner along.
		/// </summary>
		public void BringToTop(GameObject inObject)
		{
			if (inObject == null)
			{
				return;
			}

			_Stack.Remove(inObject);
			_Stack.Add(inObject);

			CMOfficeNewspaper paper = inObject.GetComponent<CMOfficeNewspaper>();
			if (paper != null && paper._LinkedTo != null)
			{
				_Stack.Remove(paper._LinkedTo.gameObject);
				_Stack.Add(paper._LinkedTo.gameObject);
			}

			RestackDepths();
		}

		protected void RestackDepths()
		{
			_Stack.RemoveAll(inGO => inGO == null);

			// Toward the camera is -z for a camera looking along +z, and +z for one looking back.
			float toCamera = (Camera.main != null && Camera.main.transform.forward.z < 0f) ? 1f : -1f;
			for (int i = 0; i < _Stack.Count; i++)
			{
				Vector3 pos = _Stack[i].transform.position;
				pos.z = _StackBaseZ + toCamera * _StackDepthStep * i;
				_Stack[i].transform.position = pos;
			}
		}

		/// <summary>
		/// Whether the object's position lies over the desk, in the camera's view plane (x, y).
		/// </summary>
		public bool IsOnTable(GameObject inObject)
		{
			if (_Table == null)
			{
				return true;
			}

			Bounds bounds = _Table.bounds;
			Vector3 pos = inObject.transform.position;
			return pos.x >= bounds.min.x && pos.x <= bounds.max.x && pos.y >= bounds.min.y && pos.y <= bounds.max.y;
		}

		/// <summary>
		/// Whether stamping inPaper with inStamp keeps today's approvals within the quota: never
		/// above the maximum, and still able to reach the minimum with the papers left. A linked
		/// partner gets the opposite verdict and is counted too. A bound of -1 means none. When
		/// neither verdict fits, the stamp is allowed so the day can still be finished.
		/// </summary>
		public bool QuotasStampCheck(CMOfficeNewspaper inPaper, CMOfficeStamp inStamp)
		{
			CMNewspaperQuotasData quotas = (CMScenarioInfo.Get() != null) ? CMScenarioInfo.Get().GetComponent<CMNewspaperQuotasData>() : null;
			if (quotas == null || inPaper == null || inStamp == null)
			{
				return true;
			}

			int approveMin;
			int approveMax;
			quotas.GetApprovalCountForDay(CMScenarioProgress.Get().Vars._CurrentDay, out approveMin, out approveMax);
			if (approveMin < 0 && approveMax < 0)
			{
				return true;
			}

			bool isOk = inStamp._StamperType == CMOfficeStamp.EType.Ok;
			if (FitsApprovalQuota(inPaper, isOk, approveMin, approveMax))
			{
				return true;
			}
			if (!FitsApprovalQuota(inPaper, !isOk, approveMin, approveMax))
			{
				K.Log.Warn("Office: no verdict on paper [" + inPaper._Data._ID + "] fits the approval quota " + approveMin + ".." + approveMax + ", allowing the stamp");
				return true;
			}

			K.Log.Msg("Office: stamp " + inStamp._StamperType + " on paper [" + inPaper._Data._ID + "] refused by the approval quota " + approveMin + ".." + approveMax);
			return false;
		}

		protected bool FitsApprovalQuota(CMOfficeNewspaper inPaper, bool inIsOk, int inMin, int inMax)
		{
			CMOfficeNewspaper partner = (inPaper._LinkedTo != null && !inPaper._LinkedTo._WasStamped) ? inPaper._LinkedTo : null;

			int approved = 0;
			int remaining = 0;
			foreach (CMOfficeNewspaper paper in _NewspaperGOs)
			{
				if (!paper._Data.IsStampable())
				{
					continue;
				}
				if (paper._WasStamped)
				{
					if (paper._Data.GetStatus() == ENewspaperStatus.Approved)
					{
						approved++;
					}
				}
				else if (paper != inPaper && paper != partner)
				{
					remaining++;
				}
			}

			// The stamped paper takes the verdict, its unstamped partner the opposite one.
			if (inIsOk && inPaper._Data.IsStampable())
			{
				approved++;
			}
			if (!inIsOk && partner != null && partner._Data.IsStampable())
			{
				approved++;
			}

			return (inMax < 0 || approved <= inMax) && (inMin < 0 || approved + remaining >= inMin);
		}

		/// <summary>
		/// True once every stampable paper has been stamped. Notes and letters need no stamp.
		/// </summary>
		public bool HasProcessedAllPapers()
		{
			foreach (CMOfficeNewspaper paper in _NewspaperGOs)
			{
				if (paper._Data.IsStampable() && !paper._WasStamped)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Stamped share of the stampable papers, 0..1. With nothing to stamp it is 1.
		/// </summary>
		public float GetStampedPapersCountAsPercent()
		{
			int total = 0;
			int stamped = 0;
			foreach (CMOfficeNewspaper paper in _NewspaperGOs)
			{
				if (!paper._Data.IsStampable())
				{
					continue;
				}
				total++;
				if (paper._WasStamped)
				{
					stamped++;
				}
			}
			return (total == 0) ? 1f : ((float)stamped / total);
		}

		/// <summary>
		/// Leaves for _NextScene through the scene fade, once every paper is processed. Further
		/// calls do nothing.
		/// </summary>
		public virtual void OnWantToExit()
		{
			if (_IsExiting)
			{
				return;
			}
			if (!HasProcessedAllPapers())
			{
				K.Log.Msg("Office: can't exit yet, papers left to stamp");
				return;
			}

			_IsExiting = true;
			K.Log.Msg("Office: exiting to " + _NextScene);
			FadeOutAndTransitionToNext();
		}
	}
}
