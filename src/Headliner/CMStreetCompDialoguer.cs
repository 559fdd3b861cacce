/*
 * Tracks the single street dialogue this NPC is in and whether it may start chatter. Callers
 * register a dialogue with SetDialogue and release it with UnsetDialogue. A panic, sent by
 * CMStreetNPC.PanicStart through SendMessage, stops the current dialogue and turns chatter off.
 */
using UnityEngine;

namespace Headliner
{
	////////////////////////////////////////////////////////////////////////////////
	public class CMStreetCompDialoguer : CMStreetEntityCompBase
	{
		//////////
		public GameObject _SpeechBubblePrefab;

		//////////
		protected CMStreetChatterDialogue _Dialogue					= null;

		public bool _CanChatter										= true;

		/////
		public CMStreetChatterDialogue Dialogue
		{
			get { return _Dialogue; }
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool CanChatter()
		{
			return _CanChatter;
		}

		////////////////////////////////////////////////////////////////////////////////
		public bool IsPlayingDialogue()
		{
			return _Dialogue != null;
		}

		////////////////////////////////////////////////////////////////////////////////
		public void StopDialogue()
		{
			if( _Dialogue != null )
				_Dialogue.StopDialogue( true );
		}

		////////////////////////////////////////////////////////////////////////////////
		public void SetDialogue( CMStreetChatterDialogue inDialoge )
		{
			_Dialogue = inDialoge;
		}

		////////////////////////////////////////////////////////////////////////////////
		public void UnsetDialogue( CMStreetChatterDialogue inDialoge )
		{
			// The slot is cleared only when the caller's dialogue is the current one, so an older
			// dialogue ending late cannot drop a newer one.
			if( _Dialogue == inDialoge )
			{
				_Dialogue = null;
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		public void MsgPanicStart()
		{
			StopDialogue();

			// Nothing in this class sets _CanChatter back to true, so the NPC stays out of chatter
			// after a panic.
			_CanChatter = false;
		}
	}
}
