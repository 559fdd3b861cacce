// The office: the day's papers on the desk (a paper prefab the office logic fills), the OK and Bad
// stamps, the table, the camera, the exit door, the keys-and-pad mode, the city-bias box, the office
// tutorials, Evie at her desk and her deport cutscene.
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Index of Unity's built-in Ignore Raycast layer, given to every trigger that
		/// OfficeTracker makes.
		/// </summary>
		const int OfficeIgnoreRaycast = 2;

		/// <summary>
		/// Lays out the office in world units for a camera at z = -10 looking along +z. The papers
		/// are at z 0, the door at 0.5, the table collider at 1 and Evie at 2, so a lower z is
		/// nearer the camera.
		/// </summary>
		static void Office()
		{
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			Add<Camera>(cam);

			// The desk: its collider lies behind the papers, so the mouse ray meets a paper first.
			GameObject table = Obj("Table");
			table.transform.position = new Vector3(0f, -2.5f, 1f);
			// A collider 17 by 5 centred at (0, -2.5) spans x -8.5 to 8.5 and y -5 to 0. The
			// stamps at x 8.5 therefore sit on its right edge.
			BoxCollider tableCollider = Add<BoxCollider>(table, c => c.size = new Vector3(17f, 5f, 0.1f));
			GameObject papers = Obj("Newspapers");
			papers.transform.position = new Vector3(-1f, -2.6f, 0f);

			CMHeadlinerEp2OfficeLogic office = Add<CMHeadlinerEp2OfficeLogic>(Obj("OfficeLogic"));
			office._NextScene = "Street";
			office._NewspaperPrefab = OfficePaperPrefab();
			office._NewspapersParent = papers;
			office._SpawnSpread = new Vector2(6f, 0.6f);
			office._Table = tableCollider;
			// Both stamp marks are bare sprites that carry only a name.
			office._StampMarkOK = new Sprite { name = "StampMarkOK" };
			office._StampMarkBad = new Sprite { name = "StampMarkBad" };

			// The two stamps are 2 apart on y. With colliders 1.2 high, their extents are -2.2 to
			// -1.0 and -4.2 to -3.0, so they never overlap. Each stamp is also given to the pad
			// mode and to the mouse tutorial.
			CMOfficeStamp ok = OfficeStamp("StampOK", CMOfficeStamp.EType.Ok, new Vector3(8.5f, -1.6f, 0f));
			CMOfficeStamp bad = OfficeStamp("StampBad", CMOfficeStamp.EType.Bad, new Vector3(8.5f, -3.6f, 0f));

			GameObject door = Obj("Door");
			door.transform.position = new Vector3(8.5f, 2.5f, 0.5f);
			Add<BoxCollider>(door, c => c.size = new Vector3(1.5f, 3f, 0.2f));
			Add<CMHeadlinerEp2OfficeDoorTrigger>(door)._DoorMesh = Obj("DoorMesh", door);
			// Out of the door straight onto the street, without the scene loader.
			Add<COnActivateSetSceneLogicToUseSceneLoader>(door)._EnableSceneLoader = false;

			GameObject pad = Obj("ControllerMode");
			CMHeadlinerEp2Office_ControllerMode mode = Add<CMHeadlinerEp2Office_ControllerMode>(pad);
			// OfficeSpot sets world positions, so these waypoints keep their coordinates even
			// though they are children of the pad object.
			mode._wpNewspapersLeftStack = OfficeSpot("wpLeftStack", pad, -7f, -2.6f);
			mode._wpNewspapersRightStack = OfficeSpot("wpRightStack", pad, 5.5f, -2.6f);
			mode._wpNewspapersCenter = OfficeSpot("wpCenter", pad, 0f, -1.2f);
			mode._wpNewspapersCenterLinked = OfficeSpot("wpCenterLinked", pad, -1f, -1.2f);
			mode._StampOK = ok;
			mode._StampBad = bad;
			mode._InputCheckInterval = 0.3f;
			mode._MoveSpeed = 12f;

			OfficeCityBiasBox();

			// The second argument is the day the tutorial shows on. It is day 0 for all of them
			// except the stapled-articles tutorial, which shows on day 1.
			CMHeadlinerEp2OfficeTutorial_PC_Mouse mouse = OfficeTutorial<CMHeadlinerEp2OfficeTutorial_PC_Mouse>("uiTutorialMouse", 0);
			mouse._ControllerMode = mode;
			mouse._DropPaperWaypoint = OfficeSpot("wpDropPaper", null, 0f, -3f);
			mouse._StamperOK = ok.gameObject;
			mouse._StamperBad = bad.gameObject;
			mouse._ShowExitMessage = true;
			OfficeTutorial<CMHeadlinerEp2OfficeTutorial_PC_KeyboardOrJoy>("uiTutorialKeys", 0)._ControllerMode = mode;
			OfficeTutorial<CMHeadlinerEp2OfficeTutorial_StapledArticles>("uiTutorialStapled", 1)._ControllerMode = mode;
			OfficeTutorial<CMHeadlinerEp2OfficeTutorial_OfficeNotesAndLetters>("uiTutorialNotes", 0)._ControllerMode = mode;
			// Made for the console build only: on this one it goes at wake.
			GameObject switchOnly = Obj("SwitchOnly");
			Add<CPlatformSpecificGameObject>(switchOnly, p => { p._PC = false; p._NintendoSwich = true; p._Behavior = CPlatformSpecificGameObject.EBehavior.Destroy; });
			// Parenting the Switch tutorial under SwitchOnly ties it to that object, so it is
			// destroyed along with it.
			OfficeTutorial<CMHeadlinerEp2OfficeTutorial_Switch>("uiTutorialSwitch", 0, switchOnly)._ControllerMode = mode;

			GameObject evie = Obj("Evie");
			evie.transform.position = new Vector3(-7f, 2f, 2f);
			Add<Animator>(evie);
			Add<CMHeadlinerEp2OfficeNPC>(evie)._StartAnimation = "Typing";

			// Cutscenes that happen in the office on some days: each child's name is its condition.
			GameObject events = Obj("OfficeEvents");
			Add<CMChildrenScriptEvaluator>(events);
			// The director starts disabled, and the deport cutscene component sits beside it on
			// the same object.
			GameObject deport = Obj("_Evie_Deported==1", events);
			Add<PlayableDirector>(deport).enabled = false;
			Add<HeadlinerEp2_CS_EvieOfficeDeport>(deport);
		}

		static GameObject OfficePaperPrefab()
		{
			// Engine.NewPrefab makes the template object that the office logic receives as
			// _NewspaperPrefab. Its sprite and its collider are both 2 by 2.6, and its text and
			// image children start empty.
			GameObject paper = Engine.NewPrefab("Newspaper");
			Add<SpriteRenderer>(paper, s => s.size = new Vector2(2f, 2.6f));
			Add<BoxCollider>(paper, c => c.size = new Vector3(2f, 2.6f, 0.2f));
			Add<CMOfficeDragable>(paper);
			Add<CMOfficeNewspaper>(paper);
			GameObject canvas = Obj("Canvas", paper);
			Add<Canvas>(canvas);
			Txt(canvas, "Title", "");
			Txt(canvas, "Body", "");
			Txt(canvas, "Author", "");
			foreach (string image in new[] { "AuthorImage", "Image", "TopicIcon", "TopicInfluencePro", "TopicInfluenceNeg" }) Add<Image>(Obj(image, canvas));
			// The stamping area, 1.2 by 1.6, lies within the 2 by 2.6 paper. At 0.4 deep, it is
			// twice the depth of the paper collider's 0.2.
			OfficeTracker("StampingArea", paper, new Vector3(1.2f, 1.6f, 0.4f));
			return paper;
		}

		static CMOfficeStamp OfficeStamp(string name, CMOfficeStamp.EType type, Vector3 position)
		{
			GameObject stamp = Obj(name);
			stamp.transform.position = position;
			Add<BoxCollider>(stamp, c => c.size = new Vector3(1f, 1.2f, 0.2f));
			Add<CMOfficeDragable>(stamp);
			CMOfficeStamp s = Add<CMOfficeStamp>(stamp, x => x._StamperType = type);
			Add<SpriteRenderer>(Obj("Top", stamp));
			Add<SpriteRenderer>(Obj("Bottom", stamp));
			// The stamp's trigger is only 0.3 square but 1 deep, five times the depth of its 0.2
			// collider.
			OfficeTracker("StampingTrigger", stamp, new Vector3(0.3f, 0.3f, 1f));
			return s;
		}

		/// <summary>A trigger that lists what is inside it, out of the mouse ray's way.</summary>
		static void OfficeTracker(string name, GameObject parent, Vector3 size)
		{
			GameObject go = Obj(name, parent);
			go.layer = OfficeIgnoreRaycast;
			Add<BoxCollider>(go, c => { c.size = size; c.isTrigger = true; });
			Add<CMOfficeColliderTracker>(go);
		}

		static GameObject OfficeSpot(string name, GameObject parent, float x, float y)
		{
			GameObject go = Obj(name, parent);
			// transform.position is in world space, so x and y are world coordinates whatever the
			// parent is, and z is always 0.
			go.transform.position = new Vector3(x, y, 0f);
			return go;
		}

		static void OfficeCityBiasBox()
		{
			GameObject canvas = Obj("uiCityBias");
			Add<Canvas>(canvas);
			Add<CanvasGroup>(canvas);
			Txt(canvas, "Title", "City mood");
			// Local helper: each bar is an Image on a child of this canvas, named after its topic
			// and side.
			Image Bar(string name) { return Add<Image>(Obj(name, canvas)); }
			// Eight bars: a Pro and a Neg for each of four topics, namely nationalism, health,
			// alcohol and police.
			Add<CMHeadlinerEp2OfficeCityBiasBoxController>(canvas, b =>
			{
				b._BarNationalismPro = Bar("NationalismPro");
				b._BarNationalismNeg = Bar("NationalismNeg");
				b._BarHealthPro = Bar("HealthPro");
				b._BarHealthNeg = Bar("HealthNeg");
				b._BarAlcoholPro = Bar("AlcoholPro");
				b._BarAlcoholNeg = Bar("AlcoholNeg");
				b._BarPolicePro = Bar("PolicePro");
				b._BarPoliceNeg = Bar("PoliceNeg");
			});
		}

		static T OfficeTutorial<T>(string name, int day, GameObject parent = null) where T : CMTutorialBase
		{
			GameObject go = Obj(name, parent);
			// Each tutorial has its own 1920 by 1080 canvas, with the RectTransform added before
			// the Canvas.
			Add<RectTransform>(go, r => r.sizeDelta = new Vector2(1920f, 1080f));
			Add<Canvas>(go);
			// The day and the five text templates are set in the Add callback, and each template
			// is a child of the tutorial object.
			return Add<T>(go, t =>
			{
				t._ShowOnDay = day;
				t._TemplateLeftArrowText = OfficeTutorialTemplate(go, "tplLeftArrow");
				t._TemplateRightArrowText = OfficeTutorialTemplate(go, "tplRightArrow");
				t._TemplateUpArrowText = OfficeTutorialTemplate(go, "tplUpArrow");
				t._TemplateText = OfficeTutorialTemplate(go, "tplText");
				t._TemplateTextOnObject = OfficeTutorialTemplate(go, "tplTextOnObject");
			});
		}

		static GameObject OfficeTutorialTemplate(GameObject parent, string name)
		{
			// A template is a RectTransform with a CanvasGroup and one empty Text child named
			// "Text".
			GameObject go = Obj(name, parent);
			Add<RectTransform>(go);
			Add<CanvasGroup>(go);
			Txt(go, "Text", "");
			return go;
		}
	}
}
