using System;
using System.IO;
using HeadlinerEp2;
using Xunit;

namespace Game.Tests
{
	public class StreetNpcTests
	{
		const string ToStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnLoadOrStart\\nseconds 3\\n";
		// From a save, through the boss's office, turning down his offer, to the street.
		const string ToDayStreet = "seconds 16\\nclick uiMainMenu/Panels/Main/btnContinue\\nseconds 2\\npress Submit\\npress Submit\\npress Submit\\npress Submit\\n"
			+ "click FungusStage(Clone)/MenuDialog/ButtonPanel/Option2\\nframes 2\\npress Submit\\nseconds 3\\n";

		/// <summary>A saved game on the day, its vars set as given, played to the street and on by the script.</summary>
		static string OnDay(int inDay, Action<CMHeadlinerEp2ScenarioVars> inVars, string inScript)
		{
			HostRun host = new HostRun();
			World.NewGame(Path.Combine(host.Dir, "persistent"));
			World.Vars._CurrentDay = inDay;
			World.Vars._Money = 10;
			inVars?.Invoke(World.Vars);
			World.SaveGameMan().SaveGame();
			return host.Run(ToDayStreet + inScript);
		}

		[Theory]
		[InlineData(4, 0, "")]
		[InlineData(5, 0, "")]
		[InlineData(5, 1, "")]
		[InlineData(6, 0, "")]
		[InlineData(7, 0, "")]
		[InlineData(9, 1, "")]
		[InlineData(11, 0, "")]
		[InlineData(12, 0, "")]
		public void Explore(int inDay, int inPolice, string inX)
		{
			string log = OnDay(inDay, v => { v._Police = inPolice; v._BroEnding = CMHeadlinerEp2ScenarioVars.EBroEnding.Suicide; }, "screen\\nhold RightArrow 3\\nseconds 1\\nscreen\\nhold RightArrow 2\\nseconds 2\\nscreen\\nwhere StreetScenes/_CurrentDay==12/Brother\\nseconds 3\\nscreen\\nsounds\\nwhere StreetScenes/_CurrentDay==12/Brother\\nhold RightArrow 3\\nseconds 3\\nscreen\\nseconds 10\\nscreen\\n" + inX);
			File.WriteAllText("/tmp/i11/day" + inDay + "_" + inPolice + ".log", log);
		}
	}
}
