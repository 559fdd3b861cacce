/*
 * Plays short text barks in a speech bubble: a bark ID picks a group, a random line from that
 * group's text table entry is shown through the dialoguer's bubble prefab, and playback is gated
 * by config, the dialoguer's chatter permission and a minimum gap.
 */
using UnityEngine;
using System;
using Headliner.Audio;

namespace Headliner
{
	public class CMStreetCompBubbleSpeaker : CMStreetEntityCompBase
	{
		//	Data:
		[Serializable]
		public class
				CBarkGroup
		{
			[SerializeField]	public string			_ID;
			[SerializeField]	public string			_TextTableID;
		}

		//	Self references:
		protected CMStreetCompDialoguer	_myDialoguer;

		//	Config:
		[Header("Barks")]
		public bool		 _PlayBarks = true;
		/// <summary>
		/// Default minimum gap in seconds between barks; a config key overrides it on every call.
		/// </summary>
		public float		_Dealy = 0.5f;
		public CBarkGroup[]		_Barks;

		//	Run time:
		protected float	_LastPlayTime = -1;
		

		//	MonoBehaviour:
		public override void
				OnGameStart()
		{
			base.OnGameStart();
			_PlayBarks = Globals.sCfg.GetBool("STREET.NPCBubbleSpeakerEable", _PlayBarks);
			_myDialoguer = GetComponent<CMStreetCompDialoguer>();
		}


		public bool
				HasBark(string inID)
		{
			// Both sides are lowercased, so the match ignores case.
			inID = inID.ToLower();

			for (int i = 0; i < _Barks.Length; i++)
			{
				var bark = _Barks[i];
				if (bark._ID.ToLower() == inID)
				{
					return true;
				}
			}

			return false;
		}

		public void
				PlayBark(string inID)
		{
			if (!_PlayBarks)
			{
				return;
			}

			if (_myDialoguer == null || !_myDialoguer.CanChatter())
			{
				return;
			}

			// With a 0.5 delay and a last play at 10.0, a call at 10.3 is dropped. The starting -1
			// lets the first bark through.
			if (CMSceneLogic.Get().SceneTime - _LastPlayTime < Globals.sCfg.GetFloat("STREET.NPCSpeakerDelay", _Dealy))
			{
				return;
			}

			inID = inID.ToLower();
			string	barkLine = null;

			for (int i = 0; i < _Barks.Length; i++)
			{
				var bark = _Barks[i];
				// There is no break, so if IDs repeat, the last matching group wins.
				if (bark._ID.ToLower() == inID)
				{
					string[] lines = CTextTable.GetBrokenByLine(bark._TextTableID);
					barkLine = K.Utils.ArrayRandomElement(lines);
				}
			}

			// Reached when no group matches, or when the chosen line is null.
			if (barkLine == null)
			{
				K.Log.Error("Invalid BubbleBark ID [" + inID + "], called by" + K.Unity.GetHierarchicalName(gameObject));
				return;
			}

			CMStreetChatterDialogue.SpawnAndStartDialogue(barkLine, gameObject, _myDialoguer._SpeechBubblePrefab);
			// The time is stored only after a bubble spawns, so a failed lookup does not start the
			// cooldown.
			_LastPlayTime = CMSceneLogic.Get().SceneTime;
		}
	}
}
