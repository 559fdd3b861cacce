// Player creation: the form (names, pronoun and tutorial toggles, start button) whose labels the canvas
// text preparer localizes (its fields usable only with the pointer), the avatar arrows, and the player model
// with its appearance setter.
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		public const int PlayerModels = 4, PlayerMaterials = 3;

		/// <summary>The player model on the player's object (here and in the street and at home): one skinned mesh a body
		/// model, the outfit materials to dress them in.</summary>
		public static CMHeadlinerEp2_PlayerAppearanceSetter PlayerModel(GameObject player)
		{
			CMHeadlinerEp2_PlayerAppearanceSetter setter = Add<CMHeadlinerEp2_PlayerAppearanceSetter>(player);
			for (int i = 0; i < PlayerModels; ++i) Add<SkinnedMeshRenderer>(Obj("Model" + i, player));
			for (int i = 0; i < PlayerMaterials; ++i) setter._Materials.Add(new Material((Shader)null) { name = "Outfit" + i });
			return setter;
		}

		static InputField Field(GameObject parent, string name, string text)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			InputField field = Add<InputField>(go);
			field.textComponent = Txt(go, "Text", "");
			field.text = text;
			return field;
		}

		static Toggle Check(GameObject parent, string name, string label, bool on, ToggleGroup group = null)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			Toggle toggle = Add<Toggle>(go);
			Txt(go, "Label", label);
			toggle.isOn = on;
			toggle.group = group;
			return toggle;
		}

		/// <summary>An arrow button (an image, no label), its click wired to a method of the target, with a fixed argument if given.</summary>
		public static Button Arrow(GameObject parent, string name, Object target, string method, object argument = null)
		{
			GameObject go = Obj(name, parent);
			Add<Image>(go);
			Button b = Add<Button>(go);
			if (argument != null) b.onClick.AddPersistentListener(target, method, argument);
			else b.onClick.AddPersistentListener(target, method);
			return b;
		}

		static void PlayerCreate()
		{
			Add<EventSystem>(Obj("EventSystem"));
			GameObject canvas = Obj("uiPlayerCreate");
			Add<Canvas>(canvas);
			CMHeadlinerEp2PlayerCreateLogic logic = Add<CMHeadlinerEp2PlayerCreateLogic>(canvas);
			logic._NextScene = "DayAdvance";

			GameObject form = Obj("Form", canvas);
			Add<CMCanvasTextPreparer>(form)._CustomObjectName = canvas.name;
			Txt(form, "txtTitle", "Who are you?");
			Txt(form, "lblFirstName", "First name");
			Txt(form, "lblLastName", "Last name");
			Txt(form, "lblPronoun", "Pronoun");
			ToggleGroup pronouns = Add<ToggleGroup>(Obj("Pronouns", form));
			logic._chkPronounMale = Check(pronouns.gameObject, "chkPronounMale", "He", false, pronouns);
			logic._chkPronounFemale = Check(pronouns.gameObject, "chkPronounFemale", "She", true, pronouns);
			logic._chkPronounThey = Check(pronouns.gameObject, "chkPronounThey", "They", false, pronouns);
			logic._chkEnableTutorial = Check(form, "chkEnableTutorial", "Tutorial", true);
			Txt(form, "lblModel", "Model");
			Txt(form, "lblTexture", "Texture");
			logic._btnStart = Btn(form, "btnStart", "##Start", logic, "OnStartClick");

			logic._txtFirstName = Field(canvas, "txtFirstName", "");
			logic._txtLastName = Field(canvas, "txtLastName", "");
			logic._txtDoNotFill = Field(canvas, "txtDoNotFill", "Do not fill this in.");
			Add<CDisableInputFieldsInNonPointerMode>(canvas);

			GameObject avatar = Obj("Avatar", canvas);
			Arrow(avatar, "btnModelLeft", logic, "OnModelLeft");
			logic._txtAvatarModelNum = Txt(avatar, "txtAvatarModelNum", "");
			Arrow(avatar, "btnModelRight", logic, "OnModelRight");
			Arrow(avatar, "btnTextureLeft", logic, "OnTextureLeft");
			logic._txtAvatarMaterialNum = Txt(avatar, "txtAvatarMaterialNum", "");
			Arrow(avatar, "btnTextureRight", logic, "OnTextureRight");

			logic._PlayerAvatarCamera = Add<Camera>(Obj("AvatarCamera"));
			logic._PlayerAvatar = PlayerModel(Obj("PlayerAvatar")).gameObject;
		}
	}
}
