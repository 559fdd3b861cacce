// The Fungus stage (the scenario's _FungusStagePrefab) that every conversation shows on: its canvas with
// black bars, background and overlay, the say dialog with its input, the menu dialog with its option
// buttons stacked down, the money line with its +N/-N; and the conversations' Characters, prefabs of
// their own that the stage and the conversations share (the stage renames the player, the dog and Henri).
using System.Collections.Generic;
using Fungus;
using Headliner;
using Headliner.FungusOp;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static readonly Dictionary<string, Character> sCharacters = new Dictionary<string, Character>();

		/// <summary>The conversation character of that name (one prefab each, made on first use).</summary>
		public static Character FungusCharacter(string name)
		{
			if (!sCharacters.TryGetValue(name, out Character c))
			{
				c = Add<Character>(Engine.NewPrefab("Character" + name), x => x.nameText = name);
				sCharacters[name] = c;
			}
			return c;
		}

		public static GameObject FungusStagePrefab()
		{
			GameObject stage = Engine.NewPrefab("FungusStage");
			Add<RectTransform>(stage).sizeDelta = new Vector2(1920, 1080);
			Canvas canvas = Add<Canvas>(stage);
			Add<CanvasGroup>(stage);
			Add<Animator>(stage);
			GameObject moneyFx = Obj("MoneyFx", stage);
			Add<Image>(Obj("StageBackground", stage)).color = new Color(1, 1, 1, 0);
			Image overlay = Add<Image>(Obj("BackgroundOverlay", stage));
			Add<FungusBackgroundOverlayController>(overlay.gameObject);

			GameObject say = Panel(stage, "SayDialog", false);
			FungusSayDialogue sayDialog = Add<FungusSayDialogue>(say);
			sayDialog.nameText = Txt(say, "NameText", "");
			sayDialog.storyText = Txt(say, "StoryText", "");
			Add<Writer>(say);
			Add<WriterAudio>(say);
			Add<FungusDialogInput>(say);

			GameObject menu = Obj("MenuDialog", stage);
			FungusMenuDialog menuDialog = Add<FungusMenuDialog>(menu);
			GameObject buttons = Obj("ButtonPanel", menu);
			Add<RectTransform>(buttons);
			Add<VerticalLayout>(buttons);
			foreach (string option in new[] { "Option1", "Option2" })
				Add<RectTransform>(Btn(buttons, option, "").gameObject).sizeDelta = new Vector2(800f, 80f);
			Add<FungusMenuDialog_SelectFirstAvailableButton>(Obj("SelectFirst", menu))._ButtonPanel = buttons;

			Add<CMHeadlinerEp2FungusEnvironmentController>(stage, e =>
			{
				e._myCanvas = canvas;
				e._BlackBarTop = Add<Image>(Obj("BlackBarTop", stage), b => { b.color = Color.black; Add<RectTransform>(b.gameObject); });
				e._BlackBarBottom = Add<Image>(Obj("BlackBarBottom", stage), b => { b.color = Color.black; Add<RectTransform>(b.gameObject); });
				e._BackgroundOverlay = overlay;
				e._SayDialogue = sayDialog;
				e._MenuDialogue = menuDialog;
				e._txtMoney = Txt(stage, "txtMoney", "");
				Add<AnimatorPanels>(moneyFx)._Animator = stage.GetComponent<Animator>();
				e._txtMoneyAdded = Txt(Obj("MoneyAdded", moneyFx), "txtMoneyAdded", "");
				e._txtMoneyRemoved = Txt(Obj("MoneyRemoved", moneyFx), "txtMoneyRemoved", "");
				e._DogCharacter = FungusCharacter("Dog");
				e._PlayerCharacter = FungusCharacter("Player");
				e._HenriCharacter = FungusCharacter("Henri");
			});
			return stage;
		}
	}
}
