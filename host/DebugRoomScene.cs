// The debug room (the main menu's debug button, with DEBUG.EnableDebugScreen set): the scenario info and
// progress as the scene holds them (a second copy gives way to one already kept), a ready scene logic, the
// conversation tester (a button per conversation of its lists, and the debug screen's button), controls
// bound to scenario vars, and an object whose click returns to the main menu.
using System.Collections.Generic;
using Fungus;
using Headliner;
using Headliner.Debug;
using Headliner.FungusOp;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void DebugRoom()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject info = Object.Instantiate(CGameBuildInfo.Get()._ScenarioInfoPrefab.gameObject);
			info.name = "ScenarioInfo";
			Object.Instantiate(CGameBuildInfo.Get()._ScenarioInfoProgressPrefab.gameObject, info.transform).name = "ScenarioProgress";
			Add<CMSceneLogic>(Obj("DebugRoomLogic"))._SetAsReady = true;
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			Add<Camera>(cam);

			GameObject canvas = Obj("uiConvoTester");
			Add<Canvas>(canvas);
			CMHeadlinerEp2ConvoTesterScreen tester = Add<CMHeadlinerEp2ConvoTesterScreen>(canvas);
			tester._BroConvosContainer = ConvoList(canvas, "BroConvos", "Bro");
			tester._EvieConvosContainer = ConvoList(canvas, "EvieConvos", "Evie");
			tester._RudyConvosContainer = ConvoList(canvas, "RudyConvos", "Rudy");
			tester._MiscConvosContainer = ConvoList(canvas, "MiscConvos", "Misc");
			tester._BroConvos = new List<GameObject> { TesterConvo("convoBroFavor", "Bro", "_Money+=20", "Could you pick something up for me?", "Here, for your trouble.") };
			tester._EvieConvos = new List<GameObject> { TesterConvo("convoEvieCoffee", "Evie", null, "Coffee after work?") };
			tester._RudyConvos = new List<GameObject> { TesterConvo("convoRudyPatrol", "Rudy", null, "Move along, citizen.") };
			tester._MiscConvos = new List<GameObject> { ConversationPrefab() };
			tester._tplButton = Btn(canvas, "tplConvoButton", "");
			Btn(canvas, "btnOpenDebugScreen", "Debug Screen", tester, "OpenDebugScreen");

			GameObject vars = Obj("uiScenarioVars");
			Add<Canvas>(vars);
			GameObject money = VarControl(vars, "sldMoney", "_Money", "Money");
			money.GetComponent<CDebugScenarioVarUIController>()._ValueMax = 1000;
			Add<Slider>(money);
			Add<Toggle>(VarControl(vars, "tglDogAdopted", "_DogAdopted", "Dog adopted"));
			GameObject dogName = VarControl(vars, "inpDogName", "_DogName", "Dog's name");
			Add<InputField>(dogName).textComponent = Txt(dogName, "Text", "");

			GameObject door = Obj("MainMenuDoor");
			door.transform.position = new Vector3(0f, 0f, 5f);
			Add<BoxCollider>(door, c => c.size = new Vector3(2f, 3f, 0.2f));
			Add<CMHeadlinerEp2ReturnToMainMenuTest>(door);
		}

		static GameObject ConvoList(GameObject parent, string name, string caption)
		{
			GameObject list = Obj(name, parent);
			Txt(list, "txtCaption", caption);
			return list;
		}

		/// <summary>A var's control: the controller and its label ("ScenarioVarLabel"); the slider, field or toggle goes on the same object.</summary>
		static GameObject VarControl(GameObject parent, string name, string var, string label)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			Add<CDebugScenarioVarUIController>(go, c => { c._ScenarioVarName = var; c._PrettyLabel = label; });
			Txt(go, "ScenarioVarLabel", "");
			return go;
		}

		/// <summary>A conversation on the Fungus stage: one character's lines, an H: Var Script before the last if given, then its end.</summary>
		static GameObject TesterConvo(string name, string character, string script, params string[] lines)
		{
			GameObject convo = Engine.NewPrefab(name);
			Add<Flowchart>(convo);
			Add<CMHeadlinerEp2StreetFungusController>(convo);
			Character speaker = FungusCharacter(character);
			Block start = FungusBlock(convo, "Start");
			start.CommandList.Add(Add<FungusSetDefaultSayDialogue>(convo));
			for (int i = 0; i < lines.Length; ++i)
			{
				if (script != null && i == lines.Length - 1) start.CommandList.Add(Inspector(Add<FungusScenarioVarScript>(convo), "_Script", script));
				start.CommandList.Add(FungusSay(convo, speaker, lines[i]));
			}
			start.CommandList.Add(FungusCall(convo, convo, "OnFungusFinished"));
			Add<GameStarted>(convo).ParentBlock = start;
			return convo;
		}
	}
}
