// The boss office, where a loaded game starts: its scene logic (next scene the office) with a screen
// fader, and the boss's conversation: a few lines, a money check, a choice of two, and its end.
using Fungus;
using Headliner;
using Headliner.FungusOp;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static GameObject sScreenFaderPrefab;

		static void BossOffice()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject logic = Obj("BossOfficeLogic");
			Add<CMBossOfficeLogic>(logic, l =>
			{
				l._NextScene = "Office";
				l._ScreenFaderPrefab = ScreenFaderPrefab();
			});
			BossConvo(logic);
			BossOfficeProps();
		}

		/// <summary>A black overlay that fades in as a scene starts and out when it ends.</summary>
		static GameObject ScreenFaderPrefab()
		{
			if (sScreenFaderPrefab != null) return sScreenFaderPrefab;
			sScreenFaderPrefab = Engine.NewPrefab("ScreenFader");
			Add<Canvas>(sScreenFaderPrefab);
			Image overlay = Add<Image>(Obj("Overlay", sScreenFaderPrefab), i => i.color = Color.black);
			Add<CMScreenFader>(sScreenFaderPrefab, f =>
			{
				f._OverlayPanel = overlay;
				f._AutoFadeInOnStart = true;
			});
			return sScreenFaderPrefab;
		}

		/// <summary>
		/// The boss's conversation as its flowchart holds it: Start fades in the stage's background (H: Fade
		/// Stage UI), greets the player by name, checks the money (H: Var Check / ElseIf / Else), then offers
		/// the night desk; Accept pays an advance (H: Var Script), Decline sends the player to the street
		/// (SkipOfficeAfterThis); both end with OnFungusFinished.
		/// </summary>
		static void BossConvo(GameObject logic)
		{
			GameObject go = Obj("BossConvo");
			Add<Flowchart>(go);
			Add<CMHeadlinerEp2StreetFungusController>(go);
			Character boss = FungusCharacter("Boss"), player = FungusCharacter("Player");
			Block start = FungusBlock(go, "Start"), accept = FungusBlock(go, "Accept"), decline = FungusBlock(go, "Decline");
			start.CommandList.AddRange(new Command[]
			{
				Add<FungusSetDefaultSayDialogue>(go),
				Add<FungusFadeUI>(go, f => { f.targetAlpha = 1f; f.duration = new FloatData(0.5f); }),
				FungusSay(go, boss, "Morning, [PlayerFirstName]. Sit down."),
				Inspector(Add<FungusScenarioVarCondition>(go), "_Condition", "_Money>=100"),
				FungusSay(go, boss, "I hear you have been saving. Good."),
				Inspector(Add<FungusScenarioVarConditionElseIf>(go), "_Condition", "_Money>=50"),
				FungusSay(go, boss, "You get by, I suppose."),
				Add<Else>(go),
				FungusSay(go, boss, "Still broke, I see."),
				Add<End>(go),
				FungusSay(go, player, "You wanted to see me?"),
				FungusSay(go, boss, "The night desk needs someone. Will you take it?"),
				Add<Menu>(go, m => { m.text = "Yes, I'll take it."; m.targetBlock = accept; }),
				Add<Menu>(go, m => { m.text = "No, thanks."; m.targetBlock = decline; }),
			});
			accept.CommandList.AddRange(new Command[]
			{
				Inspector(Add<FungusScenarioVarScript>(go), "_Script", "_Money+=50"),
				FungusSay(go, boss, "Good. Here is an advance."),
				FungusCall(go, go, "OnFungusFinished"),
			});
			decline.CommandList.AddRange(new Command[]
			{
				FungusSay(go, boss, "Then back to the street with you."),
				FungusCall(go, logic, "SkipOfficeAfterThis"),
				FungusCall(go, go, "OnFungusFinished"),
			});
			Add<GameStarted>(go).ParentBlock = start;
		}

		// Flowchart parts as the designer sets them in the inspector --------
		public static Block FungusBlock(GameObject flowchart, string name) { return Add<Block>(flowchart, b => b.BlockName = name); }

		public static Say FungusSay(GameObject flowchart, Character character, string text)
		{
			return Add<Say>(flowchart, s => { s.character = character; s.storyText = text; });
		}

		public static CallMethod FungusCall(GameObject flowchart, GameObject target, string method)
		{
			return Add<CallMethod>(flowchart, c => { c.targetObject = target; c.methodName = method; });
		}

		/// <summary>Sets a serialized field the component keeps to itself, as the inspector does.</summary>
		public static T Inspector<T>(T component, string field, object value) where T : Component
		{
			for (System.Type t = component.GetType(); t != null; t = t.BaseType)
			{
				System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(component, value);
					break;
				}
			}
			return component;
		}
	}
}
