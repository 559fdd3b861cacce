/*
 * On Start, logs the requested action. When the build is running under Steam, it then unlocks or
 * clears the named achievement, clears all achievements, or sets the stat named by _AchievementID
 * to _StatValue. Without build info or Steam, it only logs.
 */
using UnityEngine;
using Steamworks;
using Sirenix.OdinInspector;

namespace Headliner
{
	public class COnActivateSetAchievement : MonoBehaviour
	{
		public enum EActionType
		{
			Unlock,
			Clear,
			ClearAll,
			SetStatValue
		}

		public string _AchievementID;
		public int _StatValue;
		public EActionType _Action;

		void Start()
		{
			K.Log.Msg("COnActivateSetAchievement: " + _AchievementID+" = "+_Action.ToString()+" ["+_StatValue+"]");
			if (CGameBuildInfo.sInstance == null || !CGameBuildInfo.Get().IsSteamAndRunning())
				return;

			if (_Action == EActionType.Unlock)
			{
				CAchievements.UnlockAchievement(_AchievementID);
			}
			else if (_Action == EActionType.Clear)
			{
				CAchievements.ClearAchievement(_AchievementID);
			}
			else if (_Action == EActionType.ClearAll)
			{
				CAchievements.ClearAllAchievements();
			}
			else if (_Action == EActionType.SetStatValue)
			{
				CAchievements.SetStat(_AchievementID, _StatValue);
			}

		}
	}
}
