// The build's own flags, as a tester, press, demo or PAX build is made: the environment variable
// HOST_BUILD names the flags to set ("_IsTesterBuild _IsDemo"; "!_ShowPreStartTesterNotice" clears
// one). Only these: the Steam flags are not among them, so the Steam build's licence check stays.
using System;
using Headliner;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static readonly string[] sBuildFlags = { "_IsDemo", "_IsPAXDemo", "_IsTesterBuild", "_ShowPreStartTesterNotice", "_ShowPressBuildNotice" };

		static void SetBuildFlags(CGameBuildInfo inInfo)
		{
			foreach (string word in (Environment.GetEnvironmentVariable("HOST_BUILD") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				string flag = word.TrimStart('!');
				if (Array.IndexOf(sBuildFlags, flag) < 0) Debug.Log("Host: no build flag " + flag);
				else typeof(CGameBuildInfo).GetField(flag).SetValue(inInfo, !word.StartsWith("!"));
			}
		}
	}
}
