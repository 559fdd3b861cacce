/*
 * Holds one achievement's definition and its progress, decides when it counts as unlocked, and
 * picks localized text and icons for display. Progress lives in a separate CAchievementState so it
 * can be stored apart from the definition. Case-insensitive string maps are defined for
 * definitions and for states.
 */
using System;
using UnityEngine;
using Steamworks;

using K;

namespace K.Achievements
{
	[Serializable]
	public class CAchievement
	{
		public EType _Type;
		protected bool _IsUnlocked;
		/// <summary>
		/// A non-empty value marks the achievement as tracked through a Steam stat; see
		/// IsSteamStatTracked.
		/// </summary>
		public string _SteamStat = null;

		[Header( "Display" )]
		public Texture2D _IconLocked;
		public Texture2D _IconUnlocked;
		public string _Title;
		public string _Description;
		

		public string _ID = "NULL_ACHIEVEMENT";
		public int _ProgressMax = 1;
		public string _ShowProgressIfUnlockedID = string.Empty;

		protected CAchievementState _State = new CAchievementState();



		public CAchievement()
		{
		}

		public bool IsSteamStatTracked()
		{
			return !String.IsNullOrEmpty( _SteamStat );
		}

		public CAchievementState State
		{
			get { return _State; }
			set { _State = value; }
		}

		public bool Unlocked
		{
			// Reports unlocked when the flag is set or progress reached the maximum; the setter
			// changes only the flag.
			get { return _IsUnlocked || ( State._Progress >= _ProgressMax ); }
			set { _IsUnlocked = value; }
		}

		public int GetProgress()
		{
			return ( State != null ) ? State._Progress : 0;
		}

		public float GetProgressPercent()
		{
			// Example: progress 3 with _ProgressMax 4 gives 0.75; progress above the maximum is
			// clamped to 1.
			return ( State != null ) ? Mathf.Clamp01( (float)( State._Progress ) / _ProgressMax ) : 0.0f;
		}

		public bool AddProgress( int inAmount )
		{
			if( _State != null )
			{
				_State._Progress += inAmount;
			}
			return CheckUnlocked();
		}

		public bool SetProgress( int inProgress )
		{
			if( _State != null )
			{
				_State._Progress = inProgress;
			}
			return CheckUnlocked();
		}

		public bool SetProgressIfBigger( int inProgress )
		{
			if( _State != null && _State._Progress < inProgress )
			{
				_State._Progress = inProgress;
			}
			return CheckUnlocked();
		}

		public void SetProgressNoUnlock( int inProgress )
		{
			if( _State != null )
			{
				_State._Progress = inProgress;
			}
		}

		protected bool CheckUnlocked()
		{
			// Returns true only when the achievement becomes unlocked by this call, so callers can
			// react once; later calls return false.
			if( !_IsUnlocked && _State != null && _State._Progress >= _ProgressMax )
			{
				_IsUnlocked = true;
				return true;
			}
			return false;
		}

		public Texture GetCurrentIcon()
		{
			// Reads only the stored flag, so progress alone does not switch the icon until
			// CheckUnlocked or the Unlocked setter sets it.
			if( !_IsUnlocked && _IconLocked != null )
			{
				return _IconLocked;
			}

			return _IconUnlocked;
		}

		public string GetTitleLocalized()
		{
			if( Headliner.Globals.sCfg.GetBool( "LOCALIZATION.ShouldLocalizeAchievements", true ) )
			{
				// The lookup key is the ID plus "_title" in the "achievements" table; without that
				// entry or with localization turned off, the stored title is used.
				if( Lang.HasStr( "achievements", _ID + "_title", true ) )
				{
					return Lang.GetStr( "achievements", _ID + "_title" );
				}
			}
			return _Title;
		}

		public string GetDescriptionLocalized()
		{
			if( Headliner.Globals.sCfg.GetBool( "LOCALIZATION.ShouldLocalizeAchievements", true ) )
			{
				if( Lang.HasStr( "achievements", _ID + "_description", true ) )
				{
					return Lang.GetStr( "achievements", _ID + "_description" );
				}
			}
			return _Description;
		}
	}

	[Serializable]
	public class CAchievementState
	{
		public int _Progress = 0;

		public CAchievementState()
		{

		}
	}


	[Serializable] public class CStrAchievementKVP : CKeyValuePair<string, CAchievement> { }
	[Serializable] public class CStrAchievementMap : CMap<CStrAchievementKVP, string, CAchievement>
	{
		/// <summary>
		/// Keys are compared ignoring case, so "Ach_1" and "ACH_1" are the same entry.
		/// </summary>
		public CStrAchievementMap() : base( StringComparer.OrdinalIgnoreCase ) { }
	}

	[Serializable] public class CStrAchievementStateKVP : CKeyValuePair<string, CAchievementState> { }
	[Serializable] public class CStrAchievementStateMap : CMap<CStrAchievementStateKVP, string, CAchievementState>
	{
		public CStrAchievementStateMap() : base( StringComparer.OrdinalIgnoreCase ) { }
	}

}
