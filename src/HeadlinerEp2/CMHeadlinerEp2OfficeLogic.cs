/*
 * Drives the Ep2 office scene: it picks which newspapers land on the desk each day, decorates each
 * spawned paper, shows a city-bias bar panel and lets the player leave through the door.
 * CMHeadlinerEp2OfficeLogic overrides base office hooks. GetNewspapersForToday fills the singles
 * and linked lists from the newspaper data using scripts, quotas and weighted random picks.
 * SpawnNewspaper swaps the Evie author and toggles topic-influence icons. The bias box reads
 * scenario progress vars at game start, scales paired bars and flickers its canvas alpha on each
 * update. The door trigger polls the base office logic until all papers are processed, then
 * enables hover and click, and a click calls OnWantToExit on the Ep2 singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Headliner;
using Headliner.Audio;
using Headliner.Newspapers;
using K;
using Image = UnityEngine.UI.Image;

namespace HeadlinerEp2
{
    //----------- CLASSES -----------//
    public class CMHeadlinerEp2OfficeCityBiasBoxController : CMBaseBehaviour
    {
		/// <summary>
		/// Each topic has a pro and a neg bar, and InitBars shows at most one bar of each pair,
		/// scaled by that topic's bias.
		/// </summary>
		[SerializeField] public Image _BarNationalismPro;
		[SerializeField] public Image _BarNationalismNeg;

		[SerializeField] public Image _BarHealthPro;
		[SerializeField] public Image _BarHealthNeg;

        [SerializeField] public Image _BarAlcoholPro;
        [SerializeField] public Image _BarAlcoholNeg;

        [SerializeField] public Image _BarPolicePro;
        [SerializeField] public Image _BarPoliceNeg;

		/// <summary>
		/// Taken from the nationalism neg bar's canvas in Awake; the flicker changes the alpha of
		/// this canvas's CanvasGroup, so everything under the canvas flickers together.
		/// </summary>
		protected Canvas _TheCanvas;
		protected CanvasGroup _CanvasGroup;
		
		/// <summary>
		/// When false in the scene, Awake destroys the box before any bar or canvas lookup.
		/// </summary>
		public bool _ShouldBeEnabled = true;
		/// <summary>
		/// Returns false if the Ep2 scenario info singleton is missing. The scenario flag can be
		/// overridden by the OFFICE.ShowCityBiasBox config key, and both thresholds are inclusive:
		/// show-from-day 3 shows the box on day 3 and after.
		/// </summary>
		public static bool ShouldShowToday()
		{
			if( CMHeadlinerEp2ScenarioInfo.sInstance == null )
				return false;

			var enabled = CMHeadlinerEp2ScenarioInfo.Get()._OfficeCityBiasBoxEnable;
			var showFromDay     		  = CMHeadlinerEp2ScenarioInfo.Get()._ShowCityBiasFromDay;
			
			var showFromPlaythru 		  = CMHeadlinerEp2ScenarioInfo.Get()._ShowCityBiasFromPlaythruN;
			
			enabled     		  = Globals.sCfg.GetBool( "OFFICE.ShowCityBiasBox", enabled );
			
			var vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
			return enabled && vars._CurrentDay >= showFromDay && vars._PlaythruN >= showFromPlaythru;
		}
		
		[Header( "Flicker" )]
		public bool 	_EnableFlicker = true;
		public float 	_FlickerAlphaMin = 0.5f;
		public float    _FlickerAlphaMax = 1f;
		public float 	_FlickerDelay	 = 0.1f;
		/// <summary>
		/// Seconds until the next alpha change; counted down in OnGameUpdate.
		/// </summary>
		protected float _FlicerTimer = 1f;
		
		public override void Awake()
		{
			base.Awake();
			if( !_ShouldBeEnabled )
			{
				K.Log.Msg( "CityBias box disabled, destryoing." );
				Destroy( gameObject );
				return;
			}

			// All bars start hidden; InitBars later shows only the bar matching each bias sign.
			_TheCanvas = _BarNationalismNeg.canvas;
			_CanvasGroup = _TheCanvas.GetComponent<CanvasGroup>();
			
			_BarNationalismPro.gameObject.SetActive(false);
			_BarNationalismNeg.gameObject.SetActive(false);
			
			_BarHealthPro.gameObject.SetActive(false);
			_BarHealthNeg.gameObject.SetActive(false);
			
			_BarAlcoholPro.gameObject.SetActive(false);
			_BarAlcoholNeg.gameObject.SetActive(false);

			_BarPolicePro.gameObject.SetActive(false);
			_BarPoliceNeg.gameObject.SetActive(false);
			
			// The first alpha change happens after one full delay.
			_FlicerTimer = _FlickerDelay;
		}
		
		public override void OnGameStart()
		{
			base.OnGameStart();
			// A box that is not due today removes itself here, so neither the bars nor the flicker
			// run.
			if( !ShouldShowToday() )
			{
				K.Log.Msg( "CityBiasBox destryoing - not enabled today" );
				Destroy( gameObject );
				return;
			}
			
			var vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
			var natVal = vars._Nationalism;
			// With the config key absent this defaults to true, so nationalism is drawn with its
			// sign inverted; SpawnNewspaper applies the same flip to the nationalism topic icons.
			if( Globals.sCfg.GetBool( "GAME.FlipPaperEffectNationalism", true ) )
			{
				natVal*=-1;
			}
			
			InitBars( natVal, _BarNationalismPro, _BarNationalismNeg );
			
			InitBars( vars._Alcohol, _BarAlcoholPro, _BarAlcoholNeg );
			InitBars( vars._Health, _BarHealthPro, _BarHealthNeg );
			
			InitBars( vars._Police, _BarPolicePro, _BarPoliceNeg );
		}

		protected void InitBars( int inBias, Image inBarPro, Image inBarNeg )
		{
			// The bias is divided by half of _NewsBiasDaysToUse and clamped. With 10 days the
			// divisor is 5, so bias 3 gives 0.6, and bias -7 gives -1.4, which is clamped to -1.
			float barVal =  Mathf.Clamp( inBias / ( CMHeadlinerEp2ScenarioInfo.Get()._NewsBiasDaysToUse/2.0f ), -1, 1 );
			
			Vector3 localScalePro = inBarPro.rectTransform.localScale;
			localScalePro.x = Mathf.Abs( barVal );
			inBarPro.rectTransform.localScale = localScalePro;
			
			// The neg bar reuses the pro bar's freshly set scale and only mirrors x, so its y and
			// z follow the pro bar.
			Vector3 localScaleNeg = inBarPro.rectTransform.localScale;
			localScaleNeg.x = -Mathf.Abs( barVal );
			inBarNeg.rectTransform.localScale = localScaleNeg;
			
			// A bias of exactly zero leaves both bars hidden.
			inBarPro.gameObject.SetActive( barVal > 0f );
			inBarNeg.gameObject.SetActive( barVal < 0f );
		}

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();
			
			if( _EnableFlicker )
			{
				_FlicerTimer -= CMSceneLogic.Get().SceneTimeDelta;
				if( _FlicerTimer <= 0 )
				{
					// Each wait is jittered to 75 to 125 percent of the delay, so a delay of 0.1
					// gives 0.075 to 0.125 seconds and the flicker never pulses at a fixed rate.
					_FlicerTimer = _FlickerDelay * UnityEngine.Random.Range( 0.75f, 1.25f );
					_CanvasGroup.alpha = UnityEngine.Random.Range( _FlickerAlphaMin, _FlickerAlphaMax );
				}
			}
		}
    }

    /// <summary>
    /// Exit door for the office. Once every paper has been processed, hovering turns the door 45
    /// degrees with a one-off sound, and clicking asks the Ep2 office logic to exit.
    /// </summary>
    public class CMHeadlinerEp2OfficeDoorTrigger : CMBaseBehaviour
    {
	    public GameObject _DoorMesh;
	    public AudioClip  _SfxOpen;
	    protected bool    _PlayedSfx;

	    /// <summary>
	    /// Local pose of the door mesh, recorded at game start.
	    /// </summary>
	    protected Vector3    _SpawnPos;
	    protected Quaternion _SpawnRot;
	    /// <summary>
	    /// Latched: once HasProcessedAllPapers returns true the flag is never cleared, so polling
	    /// stops.
	    /// </summary>
	    protected bool       _CanExit;
	    public override void OnGameStart()
	    {
			base.OnGameStart();
			
			_SpawnPos = _DoorMesh.transform.localPosition;
			_SpawnRot = _DoorMesh.transform.localRotation;
	    }

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();
			if( !_CanExit )
				_CanExit = CMOfficeLogic.Get().HasProcessedAllPapers();
		}

		private void OnMouseDown()
		{
			if( !_CanExit )
				return;
			
			CMHeadlinerEp2OfficeLogic.Get().OnWantToExit();
		}

		private void OnMouseEnter()
		{
			if( !_CanExit )
				return;

			// The rotation is relative, so enter and exit each turn the door by 45 degrees in
			// opposite directions.
			_DoorMesh.transform.Rotate( new Vector3( 0, 45, 0 ) );
			
			if( _SfxOpen && !_PlayedSfx )
			{
				CMSceneMusicController.PlaySFX( _SfxOpen );
				// This flag stops the sound from repeating until the pointer leaves; OnMouseExit
				// clears it.
				_PlayedSfx = true;
			}
		}

		private void OnMouseExit()
		{
			if( !_CanExit )
				return;

			_PlayedSfx = false;
			_DoorMesh.transform.Rotate( new Vector3( 0, -45, 0 ) );
		}
    }

    /// <summary>
    /// Ep2 office logic: it replaces the base daily paper selection and adds per-paper author and
    /// topic-icon changes at spawn.
    /// </summary>
    public class CMHeadlinerEp2OfficeLogic : CMOfficeLogic
    {
		protected CMHeadlinerEp2ScenarioInfo		_ScenarioInfo;
		protected CMHeadlinerEp2ScenarioProgress	_ScenarioProgress;
		protected CMNewspaperData					_NewspaperData;

		[Header( "DebugLog" )]
		public bool _DebugLog;
		protected void DebugLog( string inMsg )
		{
			if( _DebugLog )
				Log.Msg( inMsg );
		}

		/// <summary>
		/// Read once in Awake from the progress vars; SpawnNewspaper uses it to decide whether to
		/// swap the Evie author.
		/// </summary>
		protected bool _IsEvieStillWorking = true;
		
		public override void Awake()
		{
			base.Awake();
			
			Log.Msg( "CMHeadlinerEp2OfficeLogic awakes!" );
			
			_ScenarioInfo = CMHeadlinerEp2ScenarioInfo.Get();
			_ScenarioProgress = CMHeadlinerEp2ScenarioProgress.Get();
			// The newspaper data comes from a component on the base CMScenarioInfo, not from the
			// Ep2 scenario info.
			_NewspaperData = CMScenarioInfo.Get().GetComponent<CMNewspaperData>();

			_IsEvieStillWorking = _ScenarioProgress.Vars.IsEvieStillWorking();
			
			Log.Msg( "Evie Working: " + ( !_IsEvieStillWorking ? "no" : "yes" ) );
		}
		
		public override void OnGameStart()
		{
			base.OnGameStart();
		}
		
		/// <summary>
		/// Fills both lists for the current day in stages: linked must-shows, random linked pairs
		/// up to the quota, remaining must-shows as singles, random singles spread over topics,
		/// then notes. Linked papers are always added as consecutive pairs.
		/// </summary>
		protected override void GetNewspapersForToday(out List<CNewspaper> ioSinglePapers, out List<CNewspaper> ioLinkedPapers )
		{
			ioSinglePapers = new List<CNewspaper>();
			ioLinkedPapers = new List<CNewspaper>();
			
			int day	= _ScenarioProgress.Vars._CurrentDay;

			var officeData = _ScenarioInfo.GetComponent<CMNewspaperQuotasData>();
			
			var minSingles = -1;
			var maxSingles = -1;
			officeData.GetShowCountForDay( day, out minSingles, out maxSingles );
			// Unity's int Random.Range excludes the max, so min 2 and max 5 give 2, 3 or 4, and
			// equal bounds give that value.
			int toAddSingles = UnityEngine.Random.Range( minSingles, maxSingles );
			
			int toAddLinkedPairs = 0;
			if( officeData._EnableLinked )
			{
				var minLinked = -1;
				var maxLinked = -1;
				officeData.GetLinkedCountForDay( day, out minLinked, out maxLinked );
				// Only non-negative bounds are used; otherwise the linked quota stays zero.
				if( minLinked >= 0 && maxLinked >= 0 )
				{
					toAddLinkedPairs = UnityEngine.Random.Range( minLinked, maxLinked );
				}
			}
			toAddLinkedPairs *= 2; // need to get 2 papers for each

			Log.Msg( "Getting Newspaper for Day " + day + ": Singles: " + toAddSingles + ", Linked: " + toAddLinkedPairs );

			var mustShowsPapers = new List<CNewspaper>();
			var potentialSinglePapers = new List<CNewspaper>();
			var linkablePapers = new List<CNewspaper>();
			var notePapers = new List<CNewspaper>();
			var allPapersTopics = new List<string>();
			// Papers already shown, or failing their day or requirement script, are dropped. A
			// kept stampable must-show goes into both the must-show and singles pools, so later
			// steps remove placed papers from every pool.
			foreach( var newspaper in _NewspaperData._Newspapers )
			{
				if( newspaper.HasBeenShown() )
					continue;
				
				if( !string.IsNullOrEmpty( newspaper._DayScript )
				    && !CMHeadlinerEp2ScriptEvaluator.Get().CheckDayReq( newspaper._DayScript ) )
					continue;
				
				if( !string.IsNullOrEmpty( newspaper._ReqScript )
				    && !CMHeadlinerEp2ScriptEvaluator.Get().Check( newspaper._ReqScript ) )
					continue;

				// Must-show papers that cannot be stamped go only to notePapers, which are
				// appended to the singles at the end whatever the quotas.
				if( newspaper._MustShow && !newspaper._IsStampable )
				{
					notePapers.Add( newspaper );
					continue;
				}

				if( newspaper._MustShow )
				{
					mustShowsPapers.Add( newspaper );
				}

				if( newspaper._CanBeLinked )
				{
					linkablePapers.Add( newspaper );
				}

				potentialSinglePapers.Add( newspaper );
				
				// Topics are kept in first-seen order without duplicates; this order drives the
				// topic-spread pass for singles.
				if( !allPapersTopics.Contains( newspaper._Topic ) )
				{
					allPapersTopics.Add( newspaper._Topic );
				}
			}

			// A working copy: topics are struck off here as papers using them are placed, while
			// allPapersTopics stays whole for the round-robin.
			var currAvailableTopics = new List<string>();
			foreach( var topic in allPapersTopics )
			{
				currAvailableTopics.Add( topic );
			}
			
			try
			{
				//----------------------------------------------------
				// Grab must show papers
				Log.Msg( ">> Starting with pool: MustShows[" + mustShowsPapers.Count + "], Linkable[" + linkablePapers.Count + "], singles[" + potentialSinglePapers.Count + "], allTopics["+allPapersTopics.Count+"]" );
				for( int i = 0; i < mustShowsPapers.Count; i++ )
				{
					var paper = mustShowsPapers[i];
					
					// Skips a must-show that is already present as the partner of an earlier
					// must-show.
					if( ioLinkedPapers.Contains( paper ) )
						continue;
					
					if( !string.IsNullOrEmpty( paper._MustLinkToID ) )
					{
						// The partner is looked up across all newspaper data, so it can be a paper
						// that the filter above dropped.
						var paper2 = _NewspaperData.GetPaper( paper._MustLinkToID );
						if( paper2 == null )
						{
							Log.Error( "Office Day " + day + ": Must show paper [" + paper._ID + "] could not find the linked to paper of ID [" + paper._MustLinkToID + "]" );
						}
						else
						{
							ioLinkedPapers.Add( paper );
							ioLinkedPapers.Add( paper2 );
						}
					}
				}

				// Linked must-shows can meet or exceed the linked quota, in which case the random
				// loop below adds nothing.
				foreach( var paper in ioLinkedPapers )
				{
					mustShowsPapers.Remove( paper );
					potentialSinglePapers.Remove( paper );
					linkablePapers.Remove( paper );
					currAvailableTopics.Remove( paper._Topic );
				}
				Log.Msg( ">> Added all linked must shows. We have [" + ioSinglePapers.Count + "] singles and [" + ioLinkedPapers.Count + "] linked. Remaining potential pool: MustShows[" + mustShowsPapers.Count + "], Linkable[" + linkablePapers.Count + "], singles[" + potentialSinglePapers.Count + "], allTopics["+allPapersTopics.Count+"]" );
				
				//----------------------------------------------------
				// Grab other papers to get to our linked quota
				var loopy = 100;
				// Each successful pass adds two papers, removes both from every pool and strikes
				// their topics from the topic spread.
				while( ioLinkedPapers.Count < toAddLinkedPairs )
				{
					var paper1 = GetRandomWeightedNewspaper( linkablePapers, null, null, "Random Linkable Paper A" );
					// An empty pool ends the loop below the quota, as a missing paper2 does.
					if( paper1 == null )
						break;
					// A paper that is already linked is rolled again.
					if( ioLinkedPapers.Contains( paper1 ) )
						continue;
					
					CNewspaper paper2 = null;
					// A fixed partner takes precedence over a random one. If the fixed partner
					// cannot be found, paper1 is removed from the linkable pool so it is not
					// rolled again.
					if( !string.IsNullOrEmpty( paper1._MustLinkToID ) )
					{
						var foundPartner = _NewspaperData.GetPaper( paper1._MustLinkToID );
						if( foundPartner == null )
						{
							Log.Error( "Office Day " + day + ": Linkable paper [" + paper1._ID + "] could not find the linked to paper of ID [" + paper1._MustLinkToID + "]" );
							linkablePapers.Remove( paper1 );
							continue;
						}
						paper2 = foundPartner;
					}
					if( paper2 == null )
					{
						// The random partner is any other linkable paper, weighted, with no topic
						// filter.
						paper2 = GetRandomWeightedNewspaper( linkablePapers, null, paper1, "Random Linkable Paper B" );
					}

					if( paper2 == null )
					{
						break;
					}
					
					ioLinkedPapers.Add( paper1 );
					ioLinkedPapers.Add( paper2 );

					mustShowsPapers.Remove( paper1 );
					mustShowsPapers.Remove( paper2 );
					potentialSinglePapers.Remove( paper1 );
					potentialSinglePapers.Remove( paper2 );
					linkablePapers.Remove( paper1 );
					linkablePapers.Remove( paper2 );
					currAvailableTopics.Remove( paper1._Topic );
					currAvailableTopics.Remove( paper2._Topic );
					// This counter only logs a warning after 100 pairs; it does not stop the loop.
					if( loopy-- < 0 )
					{
						Log.Warn("Office Day " + day + " [ERROR]: Failed to find linked papers after x iterations, with " + linkablePapers.Count + " linkable papers" );
					}
				}
				
				Log.Msg( ">> Added random linked. We have [" + ioSinglePapers.Count + "] singles and [" + ioLinkedPapers.Count + "] linked. Remaining potential pool: MustShows[" + mustShowsPapers.Count + "], Linkable[" + linkablePapers.Count + "], singles[" + potentialSinglePapers.Count + "], allTopics["+allPapersTopics.Count+"]" );
				
				// Must-shows left unlinked become singles unconditionally, so the singles count
				// can exceed toAddSingles.
				foreach( var paper in mustShowsPapers )
				{
					ioSinglePapers.Add( paper );
					potentialSinglePapers.Remove( paper );
					currAvailableTopics.Remove( paper._Topic );
				}
				Log.Msg( ">> Added single must-shows. We have [" + ioSinglePapers.Count + "] singles and [" + ioLinkedPapers.Count + "] linked. Remaining potential pool: MustShows[" + mustShowsPapers.Count + "], Linkable[" + linkablePapers.Count + "], singles[" + potentialSinglePapers.Count + "], allTopics["+allPapersTopics.Count+"]" );

				//----------------------------------------------------
				// Grab other singles to get to our quota
				int loopySingles = 100;
				int replaceIdx = 0;
				// The first pass takes one weighted paper per unused topic in first-seen order and
				// drops each topic whether or not a paper was found. Later passes go round-robin
				// over all topics through replaceIdx, wrapping to zero. For example, topics A and
				// B with a quota of 4 and nothing placed give A, B, A, B.
				while( ioSinglePapers.Count < toAddSingles )
				{
					if( potentialSinglePapers.Count == 0 )
					{
						Log.Warn("Office Day " + day + " [ERROR]: We ran out of single papers for count " + toAddSingles + "! We only found " + ioSinglePapers.Count + " singles and " + ioLinkedPapers.Count + " linked." );
						break;
					}
					
					if( currAvailableTopics.Count > 0 )
					{
						string topic = currAvailableTopics[0];
						var newSingle = GetRandomWeightedNewspaper(potentialSinglePapers, topic, null, "Random Single Paper in topic " + topic );
						if( newSingle != null )
						{
							potentialSinglePapers.Remove( newSingle );
							ioSinglePapers.Add( newSingle );
						}
                        currAvailableTopics.RemoveAt( 0 );
					}
					else
					{
						// just add some more papers till we're done.
						var topic = allPapersTopics[replaceIdx];
						replaceIdx++;
						if( replaceIdx >= allPapersTopics.Count )
							replaceIdx = 0;

						var newSingle = GetRandomWeightedNewspaper(potentialSinglePapers, topic, null, "Random Single Paper for random topic [" + topic + "]" );
						if( newSingle != null )
						{
							potentialSinglePapers.Remove( newSingle );
							ioSinglePapers.Add( newSingle );
						}
					}
					
					// Like the linked counter, this only warns and does not break.
					if( loopySingles-- < 0 )
					{
						Log.Warn("Office Day " + day + " [ERROR]: Failed to find random single papers after x iterations, with " + potentialSinglePapers.Count + " papers" );
					}
				}
					
				Log.Msg( ">> Added random singles. We have [" + ioSinglePapers.Count + "] singles and [" + ioLinkedPapers.Count + "] linked, [" + notePapers.Count + "] notes. Remaining potential pool: MustShows[" + mustShowsPapers.Count + "], Linkable[" + linkablePapers.Count + "], singles[" + potentialSinglePapers.Count + "], allTopics["+allPapersTopics.Count+"]" );
			}
			catch( Exception e )
			{
				Log.Error( "Office Day " + day + ": GetNewspapersForToday threw an exception: " + e );
				
				Log.Msg( ">> We have [" + ioSinglePapers.Count + "] singles and [" + ioLinkedPapers.Count + "] linked, [" + notePapers.Count + "] notes. Remaining potential pool: MustShows[" + mustShowsPapers.Count + "], Linkable[" + linkablePapers.Count + "], singles[" + potentialSinglePapers.Count + "], allTopics["+allPapersTopics.Count+"]" );
				
				// The fallback keeps whatever was already placed and tops the singles up with
				// uniform random picks from the remaining pool, ignoring weights, topics and
				// must-show status.
				while( ioSinglePapers.Count < toAddSingles && potentialSinglePapers.Count > 0 )
				{
					var newspaper = Utils.ArrayRandomElement(potentialSinglePapers);
					ioSinglePapers.Add( newspaper );
					potentialSinglePapers.Remove( newspaper );
				}
			}

			// Add the Must-not-stamp papers
			foreach( var paper in notePapers )
			{
				// This runs after both the normal and the exception path, so notes are added every
				// time.
				ioSinglePapers.Add( paper );
			}
		}
		
		/// <summary>
		/// Makes a weighted pick from inPapers, filtering by topic case-insensitively when a topic
		/// is given and excluding inIgnorePaper by reference. Returns null on empty input or an
		/// empty filtered set, with a warning except in the PAX demo build.
		/// </summary>
		protected CNewspaper GetRandomWeightedNewspaper( List<CNewspaper> inPapers, string inTopic, CNewspaper inIgnorePaper, string inErrorStr )
		{
			if( inPapers.Count == 0 )
			{
				if( !CGameBuildInfo.sInstance._IsPAXDemo )
				{
					Log.Warn("Office [ERROR]: GetRandomWeightedNewspaper(), passed in papers list is empty: " + inErrorStr );
				}
				return null;
			}

			if( !string.IsNullOrEmpty( inTopic ) )
			{
				inTopic = inTopic.ToLower();
			}

			List<CNewspaper> possiblePapers = new List<CNewspaper>();
			var totalWeights = 0f;
			for( int i = 0; i < inPapers.Count; i++ )
			{
				if( inPapers[i] == inIgnorePaper )
					continue;
				
				if( !string.IsNullOrEmpty( inTopic ) && inPapers[i]._Topic.ToLower() != inTopic )
					continue;
				
				possiblePapers.Add( inPapers[i] );
				totalWeights += inPapers[i]._Weight;
			}

			if( possiblePapers.Count == 0 )
			{
				if( !CGameBuildInfo.sInstance._IsPAXDemo )
				{
					Log.Warn("Office [ERROR]: GetRandomWeightedNewspaper(), possible papers list is empty after filtering [" + inPapers.Count + "] papers by topic [" + inTopic + "]: " + inErrorStr);
				}
				return null;
			}
			
			// A lone candidate is returned without a roll.
			if( possiblePapers.Count == 1 )
			{
				return possiblePapers[0];
			}
			
			// The roll is walked down by each weight. With weights 1 and 3 the total is 4, and a
			// roll of 2.5 leaves 1.5 after the first paper and -1.5 after the second, so the
			// second is picked. All-zero weights pick the first candidate.
			var rnd = UnityEngine.Random.Range( 0f, totalWeights );
			for( int i = 0; i < possiblePapers.Count; i++ )
			{
				rnd -= possiblePapers[i]._Weight;
				if( rnd <= 0 )
				{
					return possiblePapers[i];
				}
			}
			
			// Reached only when float rounding leaves the roll above zero after the last
			// subtraction.
			return possiblePapers[possiblePapers.Count-1];
		}

		protected override CMOfficeNewspaper SpawnNewspaper( CNewspaper inPaper, GameObject inParent )
		{
			var spawned = base.SpawnNewspaper( inPaper, inParent );
			
			// just do an in-place replace with evie's swap to standin
			if( !_IsEvieStillWorking && inPaper._Author.ToLower() == "evie" )
			{
				var authorStand = CMNewspaperDataBase.Get().GetAuthor( "evie_standin" );
				if( authorStand == null )
				{
					Log.Error( "ACK, failed to find evie_standin author to swap evie!" );
				}
				else
				{
					// Children are found by name, and a missing child is skipped.
					var authorName = K.Unity.GetChildComponentRecursive<Text>( spawned.gameObject, "Author" );
					var authorPic  = K.Unity.GetChildComponentRecursive<Image>( spawned.gameObject, "AuthorImage" );
					if( authorName )
					{
						authorName.text = "<b>" + CTextPreparer.Get().Prepare( authorStand._Name, "NewspaperAuthorName" ) + "</b>\n" +
						                  "<i>" + CTextPreparer.Get().Prepare( authorStand._Tagline, "NewspaperAuthorTag" ) + "</i>";
					}

					if( authorPic )
					{
						authorPic.sprite = authorStand._Image;
					}
				}
			}
			
			//Topic Influence
			var showFromDay = CMHeadlinerEp2ScenarioInfo.Get()._ShowTopicInfluenceFromDay;
			// Topic icons show from the configured day onward, inclusive, and both the
			// OFFICE.ShowTopicEffects config key (default true) and the scenario flag must allow
			// them.
			var enabled = CMHeadlinerEp2ScenarioProgress.Get().Vars._CurrentDay >= showFromDay;
			if( !Globals.sCfg.GetBool( "OFFICE.ShowTopicEffects", true ) || 
			    !CMHeadlinerEp2ScenarioInfo.Get()._OfficeTopicInfluencesEnable )
			{
				enabled = false;
			}
			
			var TopicInfluencePro = K.Unity.GetChildComponentRecursive<Image>( spawned.gameObject, "TopicInfluencePro" );
			var TopicInfluenceNeg = K.Unity.GetChildComponentRecursive<Image>( spawned.gameObject, "TopicInfluenceNeg" );
			
			var finalEffectVal = inPaper._TopicEffect;
			// This is the same flip the bias box applies, matched on the topic "_nationalism"
			// case-insensitively, so the icon and bar signs agree.
			if( Globals.sCfg.GetBool( "GAME.FlipPaperEffectNationalism", true ) && inPaper._Topic.ToLower() == "_nationalism" )
			{
				finalEffectVal*=-1;
			}
			
			// A zero effect, or icons being disabled, hides both icons.
			if( enabled && finalEffectVal > 0 )
			{
				if( TopicInfluencePro )
					TopicInfluencePro.gameObject.SetActive(true);
				
				if( TopicInfluenceNeg )
					TopicInfluenceNeg.gameObject.SetActive(false);
			}
			else if( enabled && finalEffectVal < 0 )
			{
				if( TopicInfluencePro )
					TopicInfluencePro.gameObject.SetActive(false);
				
				if( TopicInfluenceNeg )
					TopicInfluenceNeg.gameObject.SetActive(true);
			}
			else
			{
				if( TopicInfluencePro )
					TopicInfluencePro.gameObject.SetActive(false);
				
				if( TopicInfluenceNeg )
					TopicInfluenceNeg.gameObject.SetActive(false);
			}
			
			return spawned;
		}

        /// <summary>
        /// Hides the base Get and casts the shared base instance, so it throws an invalid cast if a
        /// different office logic subclass is active and returns null if none is set.
        /// </summary>
        public static new CMHeadlinerEp2OfficeLogic Get()
        {
            return (CMHeadlinerEp2OfficeLogic)sInstance;
        }
    }
}
