// The small parts a designer drops on a scene's objects, beside each scene's own: in the boot scene a
// frame counter kept across loads and the scenario's load scripts; in the main menu a fade from black,
// the social links, the PC-only quit button and the pirate notice's fade; in the street its dressing
// (the parallax background, the sky camera, the night grade, the typed entrance sign, a lamp, a sign,
// a rattling air conditioner, a watching camera, a drifting cloud, the traffic, a stray cat, a dog);
// in the boss's office the room with its shader fallback.
using Headliner;
using Headliner.UI;
using K;
using K.GUI;
using K.Mono;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void BootProps()
		{
			GameObject counter = Obj("FPSCounter");
			Add<KDontDestroyOnLoad>(counter);
			Add<KUnityFPSCounter>(counter);
		}

		/// <summary>Load scripts on the ScenarioInfo prefab: they run when its data is ready, in the editor only unless
		/// the config's SCENARIO._LoadScriptEditorOnly says otherwise.</summary>
		static void ScenarioInfoProps(GameObject info)
		{
			Add<CMScenarioInfo_OnLoadedRunScripts>(info)._Scripts = "// Playtest notes: runs once the scenario's data is ready\nLOG Scenario Ep2 load scripts ran";
		}

		static void MainMenuProps(GameObject canvas)
		{
			Image overlay = Add<Image>(Obj("Fader", canvas), i => i.color = Color.black);
			KScreenFader fader = Add<KScreenFader>(overlay.gameObject, f => { f._OverlayPanel = overlay; f._FadeDuration = 1f; });
			Add<KActivateCallbacks>(overlay.gameObject)._OnStart.AddPersistentListener(fader, "FadeFromBlack");

			GameObject social = Obj("Social", canvas);
			PropSocialLink(social, "btnTwitter", "Twitter", CSocialLinkButtonClick.ESocialType.Twitter);
			PropSocialLink(social, "btnFacebook", "Facebook", CSocialLinkButtonClick.ESocialType.Facebook);
			PropSocialLink(social, "btnDiscord", "Discord", CSocialLinkButtonClick.ESocialType.DiscordInvite);
			PropSocialLink(social, "btnWebsite", "Website", CSocialLinkButtonClick.ESocialType.Website);

			Add<CPlatformSpecificGameObject>(canvas.transform.Find("Panels/Main/btnQuit").gameObject, p => { p._PC = true; p._NintendoSwich = false; });
			GameObject notice = canvas.transform.Find("PirateNotice").gameObject;
			Add<CanvasGroup>(notice);
			Add<KCanvasUIFadeInAndOut>(notice)._FadeTime = 0.5f;
		}

		static void PropSocialLink(GameObject parent, string name, string label, CSocialLinkButtonClick.ESocialType type)
		{
			Add<CSocialLinkButtonClick>(Btn(parent, name, label).gameObject)._SocialType = type;
		}

		static void StreetProps(GameObject player, GameObject camera)
		{
			Add<TestCameraShader>(camera);
			GameObject background = Obj("StreetBackground");
			Add<CMStreetBackground>(background, b =>
			{
				b._FrontPlane = PropMesh(At(Obj("FrontPlane", background), 0f, 0f, 15f), "Houses");
				b._BackPlane = PropMesh(At(Obj("BackPlane", background), 0f, 2f, 25f), "Rooftops");
				b._StarsPlane = PropMesh(At(Obj("StarsPlane", background), 0f, 10f, 60f), "Stars");
				b._MoonPlane = PropMesh(At(Obj("MoonPlane", background), 0f, 12f, 58f), "Moon");
			});
			// The render queue setter is internal to the game's code: the editor adds it by its type.
			Inspector(background.transform.Find("StarsPlane").gameObject.AddComponent(typeof(KUnityFPSCounter).Assembly.GetType("K.KSetRenderQueue")), "m_queues", new[] { 1000 });
			GameObject sky = Obj("SkyCamera");
			Add<KSkyboxController>(sky)._myCamera = Add<Camera>(sky, c => c.fieldOfView = 40f);
			GameObject grade = Obj("NightGrade");
			Add<PostProcessVolume>(grade, v => v.weight = 0f);
			Add<KPostProcessingWeightFader>(grade, f => { f._FadeDuration = 2f; f._MaxWeight = 0.8f; });

			GameObject sign = At(Obj("EntranceSign"), 5f);
			Add<BoxCollider>(sign, c => { c.isTrigger = true; c.center = new Vector3(0f, 1f, 0f); c.size = new Vector3(1f, 2f, 10f); });
			Add<Canvas>(sign);
			Text signText = Txt(sign, "txtSign", "");
			Add<CMTypingTextDisplay>(sign, t => { t._uiText = signText; t._Text = new[] { "Old Town. Mind your step." }; t._LetterDuration = 0.05f; t._ClearOnFinish = false; });
			Add<CMStreetTypingTextPopper>(sign);
			Add<KRenderOnlyInEditor>(PropMesh(Obj("SpawnMarker"), "EditorArrow"));
			Add<KDestroySelfOnLoad>(Obj("LevelNotes"));
			Add<KRuntimeObjectEditor>(Obj("RuntimeObjectEditor"))._ObjectToEdit = player;
			GameObject poster = PropMesh(At(Obj("Poster"), 8f, 2f, 4f), "PosterMissingDog");
			poster.transform.eulerAngles = new Vector3(0f, 40f, 0f);
			Add<CameraFacingPlane>(poster);

			GameObject lamp = At(Obj("StreetLamp"), 15f, 4f, 2f);
			GameObject flare = PropMesh(Obj("Flare", lamp), "LampFlare");
			Add<CMAutoRotate>(flare);
			Add<CMStreetLightFlareController>(lamp)._Flares = new[] { new CMStreetLightFlareController.CFlareInfo { _FlareGO = flare, _OutSpeed = 10f, _OutAlpha = 0.3f, _InSpeed = 90f, _InAlpha = 0.7f, _UnderSpeed = 180f, _UnderAlpha = 1f } };
			Add<CMLightLensFlareController>(Obj("LensFlare", lamp))._OffsetTowardsCamera = 0.5f;
			GameObject light = Obj("Light", lamp);
			Add<Light>(light);
			Add<KEnableObjectsOnStart>(lamp, e => { e._Delay = 1f; e._ObjectsToEnable = new[] { light }; });

			Add<KScaleFlipper>(PropMesh(At(Obj("ShopSign"), 25f, 3f, 2f), "NeonSign"))._Speed = 2f;
			Add<KShaker>(PropMesh(At(Obj("AirCon"), 22f, 3.5f, 1f), "AirCon"), s =>
			{
				foreach (KShaker.CAxisSetting axis in new[] { s._AxisX, s._AxisY, s._AxisZ }) { axis._Amplitude = 0.05f; axis._Speed = 8f; }
			});
			Add<KLookAt>(PropMesh(At(Obj("SecurityCamera"), 20f, 5f, 1f), "SecurityCamera"))._Target = player;
			Add<KAutoMover>(PropMesh(At(Obj("Cloud"), -5f, 9f, 40f), "Cloud"), m => { m._Direction = Vector3.right; m._Speed = 0.5f; });

			GameObject traffic = At(Obj("Traffic"), -15f, 0f, 6f);
			KObjSpawner spawner = Add<KObjSpawner>(traffic, s => s._PrefabList = new[] { PropCarPrefab() });
			Add<KActivateCallbacks>(traffic)._OnStart.AddPersistentListener(spawner, "SpawnObject");

			GameObject catSpot = At(Obj("CatSpot"), 35f, 0f, 3f);
			GameObject cat = PropMesh(Obj("Cat", catSpot), "Cat");
			Add<KEnableObjectsOnStartRandomChance>(catSpot, c => { c._ObjectsToEnable = new[] { cat }; c._DebugLog = true; });

			GameObject dog = At(Obj("Dog"), 12f, 0f, 3f);
			Animator dogAnimator = Add<Animator>(dog);
			Add<AnimatorPanels>(dog)._Animator = dogAnimator;
			PropMesh(Obj("Idle", dog), "DogSitting");
			PropMesh(Obj("Wag", dog), "DogWagging");
			Add<KAnimatorSetState>(dog, a => { a._OnAwakeState = "Idle"; a._OnStartState = "Wag"; a._RandomizeStarTime = true; });
			Add<CMStreetFacePlayer>(dog);
			GameObject bark = At(Obj("DogBark"), 12f, 0f, 3f);
			Add<AudioSource>(bark).clip = AudioClip.Create("sfxBark", 44100, 1, 44100, false);
			Add<KDestroySelfOnAudioSourceEnd>(bark);
		}

		/// <summary>A car that drives along the street with its exhaust puff, in a random paint and body, gone after 12 s.</summary>
		static GameObject PropCarPrefab()
		{
			GameObject car = PropMesh(Engine.NewPrefab("Car"), "Hatchback");
			Add<KMeshAndMaterialRandomizer>(car, r =>
			{
				r._Meshes = new[] { new Mesh { name = "Hatchback" }, new Mesh { name = "Van" } };
				r._Materials = new[] { new Material(null) { name = "PaintRed" }, new Material(null) { name = "PaintBlue" }, new Material(null) { name = "PaintSilver" } };
			});
			Add<KAutoMover>(car, m => { m._Direction = Vector3.right; m._Speed = 6f; });
			Add<KDestroyObjects>(car, d => { d._Delay = 12f; d._ObjectsToDestroy = new[] { car }; });
			GameObject exhaust = Obj("Exhaust", car);
			ParticleSystem.MainModule puff = Add<ParticleSystem>(exhaust).main;
			puff.duration = 1.5f;
			puff.loop = false;
			Add<KDestroyParticlesSelf>(exhaust);
			return car;
		}

		/// <summary>A mesh in its own material, both named.</summary>
		static GameObject PropMesh(GameObject go, string name)
		{
			Add<MeshFilter>(go).sharedMesh = new Mesh { name = name };
			Add<MeshRenderer>(go).sharedMaterial = new Material(null) { name = name };
			return go;
		}

		static void BossOfficeProps()
		{
			GameObject room = Obj("Room");
			PropMesh(room, "Wallpaper").GetComponent<MeshRenderer>().sharedMaterial.SetColor("_Color", new Color(0.5f, 0.4f, 0.3f));
			PropMesh(Obj("Desk", room), "Oak");
			Add<KReplaceShaders>(Obj("ShaderFallback"))._Replacement = new Material(null) { name = "Unlit" };
		}
	}
}
