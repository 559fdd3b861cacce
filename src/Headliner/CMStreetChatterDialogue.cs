/*
 * Shows a short run of text lines as speech bubbles over one or more speakers, moving to the next
 * line on a timer that scales with line length. A dialogue begins through StartDialogue, which is
 * called at game start, when a "Player"-tagged collider enters its trigger, or from the static
 * spawn helpers; it registers itself with each speaker and creates one bubble per speaker. While
 * _StartTime is non-negative, OnGameUpdate advances the lines. It ends everything through
 * StopDialogue, which by default unregisters from the speakers and destroys the bubbles and its
 * own object. The spawn helpers build a fresh object with a 5-unit trigger box at the first
 * speaker's position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Sirenix.OdinInspector;

namespace Headliner
{
	public class CMStreetChatterDialogue : CMBaseBehaviour
	{
		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//

		// public objects
		[Header("Speaker")]
		public CMStreetCompDialoguer[] _Speakers = null;
		[Header("The Dialogue")]
		public string[] _Dialogue = null;
		public GameObject _SpeechBubblePrefab = null;
		public bool _PlayOnStart = false;
		protected int _CurrentLine = 0;
		protected float _CurrentLineTimer = 0.0f;

		[Header("Source")]
		public bool _LoadFromTextTable = true;
		public string _TextTableID = string.Empty;
		/// <summary>
		/// When non-empty, one entry is picked at game start and replaces _TextTableID.
		/// </summary>
		public List<string> _RandTextTableID = new List<string>();
		
		// internal objects
		protected List<CMStreetSpeechBubble> _Bubbles = new List<CMStreetSpeechBubble>();
		public bool _AttachToFirstSpeaker = true;

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		protected float _StartTime = -1.0f;
		/// <summary>
		/// Reports playing only for a start time above zero, while the update and trigger checks
		/// test for zero or more.
		/// </summary>
		public bool IsPlaying { get { return _StartTime > 0.0f; } }

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
		public override void OnGameStart()
		{
			base.OnGameStart();
            if(_RandTextTableID != null && _RandTextTableID.Count > 0)
            {
            	_TextTableID = K.Utils.ArrayRandomElement(_RandTextTableID);	
            }
			if(_LoadFromTextTable)
			{
				if(!string.IsNullOrEmpty(_TextTableID))
				{
					// Each line of the table entry becomes one dialogue line; with an empty ID,
					// _Dialogue keeps whatever was assigned, as spawned dialogues rely on.
					_Dialogue = CTextTable.GetBrokenByLine( _TextTableID);
				}
			}
			if(_AttachToFirstSpeaker && _Speakers != null && _Speakers.Length > 0)
			{
				transform.parent = _Speakers[0].transform;
			}
            if(_PlayOnStart)
            {
                if(_Speakers != null) {
	                foreach(CMStreetCompDialoguer speaker in _Speakers)
	                {
	                    // A single speaker that cannot chatter cancels the automatic start; the
	                    // dialogue stays idle and the trigger can still start it later.
	                    if(!speaker.CanChatter())
	                    {
	                        return;
	                    }
	                }
            	}
                StartDialogue();
            }
		}

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();
            
            if(_Speakers != null)
            {
	            // Speakers are checked before timing, so a destroyed speaker (Unity objects
	            // compare equal to null once destroyed) or a dying or dead attacker ends the
	            // dialogue and, with the default kill, destroys this object.
	            for(int ii = 0;ii < _Speakers.Length;ii++)
	            {
	                if(_Speakers[ii] == null)
	                {
	                    StopDialogue();
	                    return;
	                }
	                CMStreetCompAttacker attacker = _Speakers[ii].GetComponent<CMStreetCompAttacker>();
	                if(!!attacker && attacker.IsDyingOrDead())
	                {
	                    StopDialogue();
	                    return;
	                }
	            }
	        }
            if(_StartTime >= 0.0f)
            {
                // When the timer runs out, the next line is chosen; after the last line it runs
                // out once more and the dialogue stops.
                if(_CurrentLineTimer <= 0.0f)
                {
                    _CurrentLine++;
                    if(_CurrentLine >= _Dialogue.Length)
                    {
                        StopDialogue();
                    }
                    else
                    {
                        // Display time is the base duration divided by speed: 3 seconds at speed
                        // 1, 6 at speed 0.5; a speed of zero or less leaves the base unchanged.
                        float dur = Globals.sCfg.GetFloat("GAME.SpeechBubbleBaseDisplayDuration", 3.0f);
                        float speed = Globals.sCfg.GetFloat("GAME.SpeechBubbleSpeed", 1.0f);
                        if(speed > 0.0f)
                        {
                            dur = dur * (1.0f / speed);
                        }
                        // Line length in characters drives the multiplier.
                        float lineLength = _Dialogue[_CurrentLine].Length;
                        float mulmin     = Globals.sCfg.GetFloat("GAME.SpeechBubbleLengthMultiplierMin", 0.75f);
                        float mulmax     = Globals.sCfg.GetFloat("GAME.SpeechBubbleLengthMultiplierMax", 1.5f);
                        float srcmin     = Globals.sCfg.GetFloat("GAME.SpeechBubbleLengthMultiplierMappedValueMin", 20.0f);
                        float srcmax     = Globals.sCfg.GetFloat("GAME.SpeechBubbleLengthMultiplierMappedValueMax", 80.0f);

                        // Maps length from 20..80 characters onto 0.75..1.5: a 50-character line
                        // gives t = 0.5 and a multiplier of 1.125, so 3 s becomes 3.375 s; 20 or
                        // fewer characters give 0.75, and 80 or more give 1.5.
                        float mul = Mathf.Clamp(Mathf.Lerp(mulmin, mulmax, ((lineLength-srcmin) / (srcmax - srcmin))), mulmin, mulmax);

                        dur = dur * mul;

                        // The pause keeps the timer running past the bubble's display time, which
                        // leaves a gap (3.375 + 0.25 = 3.625 s in the example) before the next
                        // line.
                        _CurrentLineTimer = dur + Globals.sCfg.GetFloat("GAME.SpeechBubbleDisplayPause", 0.25f);

                        _Bubbles[_CurrentLine % _Bubbles.Count].Say(_Dialogue[_CurrentLine], dur);
                    }
                    
                }
                else
                {
                    // Counts down by the scene logic's time delta.
                    _CurrentLineTimer -= CMSceneLogic.Get().SceneTimeDelta;
                }
                
            }
        }

        public override void OnGameTriggerEnter(Collider inCol)
        {
            // A running dialogue ignores further trigger entries.
            if(_StartTime >= 0.0f) {
                return;
            }
        
            // Only a "Player"-tagged collider starts it, and only when every speaker can chatter.
            if (inCol.gameObject.tag == "Player") {
                
                if(_Speakers != null) {
	                foreach(CMStreetCompDialoguer speaker in _Speakers)
	                {
	                    if(!speaker.CanChatter())
	                    {
	                        return;
	                    }
	                }
            	}
            	
                StartDialogue();
            }
        }

        /// <summary>
        /// Returns false while playing and true with no speakers; otherwise each speaker must be
        /// non-null, able to chatter and not already playing a dialogue.
        /// </summary>
        public bool CanStartDialogue()
        {
        	if( _StartTime > 0.0f ) {
            	return false;
            }
            
            if(_Speakers == null || _Speakers.Length == 0)
        	{
        		return true;
        	}
        	
        	for(int ii = 0;ii < _Speakers.Length;ii++)
        	{
				if(_Speakers[ii] == null || !_Speakers[ii].CanChatter() || _Speakers[ii].IsPlayingDialogue())
				{
					return false;
				}
			}
			
			return true;
        }

		//--------------------------------------------------------------------------------------//
		//--------------------------------------------------------------------------------------//
        public void StartDialogue()
        {
            if(_StartTime >= 0.0f)
            {
                return;
            }
            
            if(!CanStartDialogue())
            {
            	return;
            }
            
            // The line index and start time are set before the bubbles exist; the line timer keeps
            // its value.
            _CurrentLine = -1;
            _StartTime = CMSceneLogic.Get().SceneTime;
            // With no speakers, one bubble is parented to the dialogue object and speaks for it.
            if(_Speakers == null || _Speakers.Length == 0)
            {
                GameObject go = GameObject.Instantiate(_SpeechBubblePrefab);
                CMStreetSpeechBubble bubble = go.GetComponent<CMStreetSpeechBubble>();
                go.gameObject.transform.parent = this.transform;
                bubble.name = "Bubble";
                bubble._Speaker = this.gameObject;
                _Bubbles.Add(bubble);
            }
            else
            {
                
                for(int ii = 0;ii < _Speakers.Length;ii++)
                {
                	// Each speaker is registered on every start; StopDialogue with kill
                	// unregisters it.
                	_Speakers[ii].SetDialogue(this);
                	
                    // Bubbles are created only for indices not yet covered, so a restart after
                    // StopDialogue(false) reuses the existing ones; odd indices (1, 3, …) get
                    // _IsLeft.
                    if(_Bubbles.Count <= ii)
                    {
                        GameObject go = GameObject.Instantiate(_SpeechBubblePrefab);
                        CMStreetSpeechBubble bubble = go.GetComponent<CMStreetSpeechBubble>();
                        bubble._IsLeft = ((ii % 2) == 1);
                        bubble.name = "Bubble" + ii;
                        bubble._Speaker = _Speakers[ii].gameObject;
                        _Bubbles.Add(bubble);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the start time and silences every bubble. With inKill false, speakers and bubbles
        /// are kept so the same dialogue can start again. With inKill true, speakers are
        /// unregistered, the bubble objects and this object are destroyed, and both collections are
        /// set to null.
        /// </summary>
        public void StopDialogue(bool inKill = true)
        {
            _StartTime = -1.0f;
            foreach(CMStreetSpeechBubble bubble in _Bubbles)
            {
                bubble.StopSaying();
            }
            if(inKill)
            {
                if(_Speakers != null)
                {
                    for(int ii = 0;ii < _Speakers.Length;ii++)
                    {
                    	if(_Speakers[ii] == null) {
                            // A null speaker is logged and skipped so the rest are still
                            // unregistered.
                            K.Log.Msg(K.Unity.GetHierarchicalName(this.gameObject) + " has null speakers");
                    		continue;
                    	}
                        _Speakers[ii].UnsetDialogue(this);
                    }
                }
                _Speakers = null;
	            for(int ii = 0;ii < _Bubbles.Count;ii++)
	            {
	            	GameObject.Destroy(_Bubbles[ii].gameObject);	
	            }
	            _Bubbles = null;
                GameObject.Destroy(this.gameObject);
            }
        }

    	//--------------------------------------------------------------------------------------//
    	//--------------------------------------------------------------------------------------//
    	public static CMStreetChatterDialogue SpawnDialogue(
    		string inDialogue, 
    		GameObject inSpeaker,
    		GameObject inSpeechBubblePrefab = null)
    	{
    		// Wraps the single line and the single speaker in one-element arrays for the main
    		// overload.
    		return SpawnDialogue(	new string[] { inDialogue},
    								new GameObject[] { inSpeaker }, 
    								inSpeechBubblePrefab);
    	}
    	public static CMStreetChatterDialogue SpawnDialogue(
    		string[] inDialogue, 
    		GameObject inSpeaker,
    		GameObject inSpeechBubblePrefab = null)
    	{
    		return SpawnDialogue(inDialogue, new GameObject[] { inSpeaker }, inSpeechBubblePrefab);
    	}
    	
    	public static CMStreetChatterDialogue SpawnAndStartDialogue(
    		string inDialogue, 
    		GameObject inSpeaker,
    		GameObject inSpeechBubblePrefab = null)
    	{
    		// StartDialogue can still refuse through CanStartDialogue; the returned dialogue then
    		// stays idle until its trigger starts it.
    		CMStreetChatterDialogue dialogue = SpawnDialogue(new string[] { inDialogue}, new GameObject[] { inSpeaker }, inSpeechBubblePrefab);
            if(dialogue != null)
                dialogue.StartDialogue();
    		return dialogue;
    	}
    	public static CMStreetChatterDialogue SpawnAndStartDialogue(
    		string[] inDialogue, 
    		GameObject inSpeaker,
    		GameObject inSpeechBubblePrefab = null)
    	{
    		CMStreetChatterDialogue dialogue = SpawnDialogue(inDialogue, new GameObject[] { inSpeaker }, inSpeechBubblePrefab);
            if(dialogue != null)
                dialogue.StartDialogue();
    		return dialogue;
    	}
    	
    	/// <summary>
    	/// Returns null when no scene logic instance exists, or when any speaker lacks a
    	/// CMStreetCompDialoguer; a count mismatch between found components and given speakers
    	/// detects this.
    	/// </summary>
    	public static CMStreetChatterDialogue SpawnDialogue(
    		string[] inDialogue, 
    		GameObject[] inSpeakers,
    		GameObject inSpeechBubblePrefab = null)
    	{
            if(Globals.sCfg.GetBool("LOG.LogSpawnedDialogues", false))
            {
                K.Log.Msg("Spawning Dialogue " + (inDialogue.Length > 0 ? inDialogue[0] : " NULL " ));
            }
            if(CMSceneLogic.sInstance == null)
            {
                return null;
            }
			
			List<CMStreetCompDialoguer> dialoguers = null;
			if(inSpeakers != null && inSpeakers.Length > 0)
			{
				dialoguers = new List<CMStreetCompDialoguer>();
				
				for(int ii = 0;ii < inSpeakers.Length;ii++)
				{
					CMStreetCompDialoguer dialoguer = inSpeakers[ii].GetComponent<CMStreetCompDialoguer>();
					if(!!dialoguer)
					{
						dialoguers.Add(dialoguer);
					}
				}
				
				if(dialoguers.Count != inSpeakers.Length)
				{
					K.Log.Error("Trying to spawn dialogue but its speakers don't have dialoguers! First Line: " + inDialogue[0]);
					return null;
				}
			}
			
            GameObject dialogueGO = new GameObject();
            dialogueGO.name = "Dialogue";
            // Placed at the first speaker, or at the origin when there are no speakers.
            dialogueGO.transform.position = inSpeakers != null && inSpeakers.Length > 0 ? inSpeakers[0].transform.position : Vector3.zero;
            
            CMStreetChatterDialogue dialogue = dialogueGO.AddComponent<CMStreetChatterDialogue>();
            dialogue._Dialogue = inDialogue;
            dialogue._Speakers = dialoguers == null ? null : dialoguers.ToArray();
            // Without an explicit prefab, the scenario's default speech bubble prefab is used.
            dialogue._SpeechBubblePrefab = inSpeechBubblePrefab == null ? CMScenarioInfo.Get()._SpeechBubblePrefab : inSpeechBubblePrefab;

            // A 5×5×5 trigger lets a player entering the area start the dialogue through
            // OnGameTriggerEnter.
            BoxCollider trigger = dialogueGO.AddComponent<BoxCollider>();
            trigger.size = new Vector3(5,5,5);
            trigger.isTrigger = true;
            
            K.Log.Msg("dialogue spawned!");
            return dialogue;
        }
    }
}
