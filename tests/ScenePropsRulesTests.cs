/*
 * Checks small scene components one at a time in this process, stepping the engine at 30 frames a
 * second. They are a chance roll that sets targets after a delay, a shader replacer, a canvas
 * fader, the scene logic's switch with and without preload, and a VR cursor that follows the mouse
 * and clicks buttons. Each test builds its own objects, and removes or restores what it changed,
 * such as the time scale, the config or the scene builder.
 */
using K;
using K.GUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules the scene parts rest on, in this process: an inactive object is set up as the editor
	/// leaves it, then switched on.</summary>
	public class ScenePropsRulesTests
	{
		/// <summary>
		/// One thirtieth of a second per frame, so 20 frames cover about 0.67 s.
		/// </summary>
		const float Step = 1f / 30f;

		static void Frames(int inCount) { for (int i = 0; i < inCount; ++i) Engine.Step(Step); }

		static GameObject Target()
		{
			return new GameObject("Target");
		}

		[Theory]
		[InlineData(1f, true, true, true)]
		[InlineData(0f, true, true, false)]
		[InlineData(1f, false, false, false)]
		public void AChanceRollSetsTheTargetsStateOnlyWhenItMakesTheChance(float inChance, bool inEnabledState, bool inDisableOnAwake, bool inActiveAfter)
		{
			GameObject target = Target();
			GameObject spot = new GameObject("Spot");
			spot.SetActive(false);
			KEnableObjectsOnStartRandomChance c = spot.AddComponent<KEnableObjectsOnStartRandomChance>();
			c._Chance = inChance;
			c._EnabledState = inEnabledState;
			c._DisableObjectsOnAwake = inDisableOnAwake;
			c._DelayInSeconds = 0.5f;
			c._ObjectsToEnable = new[] { target };
			spot.SetActive(true);
			// A new target starts active. Awake switches it off at once when
			// _DisableObjectsOnAwake is set.
			Assert.Equal(!inDisableOnAwake, target.activeSelf);
			Frames(20);
			// The 20 frames pass the 0.5 s delay. Chance 1 with state true turns the target on.
			// Chance 0 leaves it as Awake left it, off. Chance 1 with state false and no Awake
			// disabling turns it off.
			Assert.Equal(inActiveAfter, target.activeSelf);
		}

		[Fact]
		public void RepeatedShaderReplacementDestroysTheMaterialsItReplaces()
		{
			GameObject prop = new GameObject("Prop");
			MeshRenderer r = prop.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(null) { name = "Wood" };
			KReplaceShaders replacer = new GameObject("Replacer").AddComponent<KReplaceShaders>();
			replacer._ReplaceInterval = 0.1f;
			replacer._Replacement = new Material(null) { name = "Unlit" };
			// One frame gives the first replacement. Four more frames (0.13 s, past the 0.1 s
			// interval) replace it again, and the old material is destroyed, which the engine's ==
			// null reports.
			Frames(1);
			Material first = r.material;
			Frames(4);
			Assert.NotSame(first, r.material);
			Assert.True(first == null);
			// Removes the test's objects so later tests do not see them.
			Object.Destroy(replacer.gameObject);
			Object.Destroy(prop);
			Frames(1);
		}

		[Fact]
		public void APanelFadesInWhatEverTheTimeScaleTakesInputOnlyWhenFullAndFadesOutOfExistence()
		{
			GameObject panel = new GameObject("Panel");
			panel.SetActive(false);
			CanvasGroup group = panel.AddComponent<CanvasGroup>();
			KCanvasUIFadeInAndOut fader = panel.AddComponent<KCanvasUIFadeInAndOut>();
			fader._FadeTime = 0.5f;
			panel.SetActive(true);
			// With the time scale at 0 the fade still advances. Finally restores the scale to 1.
			Time.timeScale = 0f;
			try
			{
				Frames(8);
				// After 8 frames, about 0.27 s of the 0.5 s fade, alpha is near the middle and
				// input is still off.
				Assert.InRange(group.alpha, 0.4f, 0.6f);
				Assert.False(group.interactable);
				// After 16 frames, past 0.5 s, alpha is full and the group takes input.
				Frames(8);
				Assert.Equal(1f, group.alpha);
				Assert.True(group.interactable);
				fader.FadeOutAndDestroy();
				Frames(1);
				// Input stops from the first frame of the fade out. Sixteen more frames end with
				// the object destroyed.
				Assert.False(group.interactable);
				Frames(16);
				Assert.True(panel == null);
			}
			finally { Time.timeScale = 1f; }
		}

		[Theory]
		[InlineData(false, null)]
		[InlineData(true, null)]
		[InlineData(true, "SceneB")]
		public void ASceneLogicSwitchesToTheSceneAskedForWithOrWithoutAPreload(bool inPreloadEnabled, string inSwitchTo)
		{
			System.Action<string> builder = Engine.SceneBuilder;
			// The builder is cleared so scenes load with no objects, and it is restored in
			// finally.
			Engine.SceneBuilder = null;
			UnityEngine.SceneManagement.SceneManager.LoadScene("Empty");
			Frames(1);
			if (inPreloadEnabled) Headliner.Globals.sCfg.SetBool("ENGINE.ScenePreloadEnable", true);
			try
			{
				Headliner.CMSceneLogic logic = new GameObject("SceneLogic").AddComponent<Headliner.CMSceneLogic>();
				logic._RequireScenarioInfo = false;
				logic._SetAsReady = true;
				logic._PreloadNextScene = true;
				logic._NextScene = "SceneA";
				// Without the config's preload, the switch comes before the first ready frame; with it, after the preload began.
				if (!inPreloadEnabled) logic.TransitionToNextImmediately();
				Frames(4);
				if (inPreloadEnabled)
				{
					// With preload on, four ready frames do not switch the scene by themselves.
					Assert.Equal("Empty", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
					logic.TransitionToNextImmediately(inSwitchTo);
					Frames(2);
				}
				// Without a named scene, the switch goes to _NextScene.
				Assert.Equal(inSwitchTo ?? "SceneA", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			}
			finally
			{
				Headliner.Globals.sCfg.Remove("ENGINE.ScenePreloadEnable");
				Engine.SceneBuilder = builder;
			}
		}

		[Fact]
		public void TheVRCursorFollowsTheMouseAndClicksTheButtonItTouches()
		{
			GameObject button = new GameObject("Button");
			button.transform.position = new Vector3(8f, 2f, 0f);
			button.AddComponent<BoxCollider>().isTrigger = true;
			int clicks = 0;
			button.AddComponent<Button>().onClick.AddListener(() => ++clicks);
			GameObject cursor = new GameObject("VRCursor");
			cursor.AddComponent<SphereCollider>().radius = 0.1f;
			VRCursor vr = cursor.AddComponent<VRCursor>();
			vr.xSens = 0.01f;
			vr.ySens = 0.01f;

			Input.mousePosition = new Vector3(800f, 300f, 0f);
			Frames(1);
			// The mouse at 800, 300 puts the cursor on the button at 8, 2, and the input module
			// reports the same position.
			Assert.Equal(new Vector3(8f, 2f, 0f), cursor.transform.position);
			Assert.Equal(new Vector3(8f, 2f, 0f), VRInputModule.cursorPosition);
			// A press, one frame, a release and the end of the frame make exactly one click on the
			// touched button.
			Input.Press("Mouse0");
			Frames(1);
			Input.Release("Mouse0");
			Input.EndFrame();
			Assert.Equal(1, clicks);

			// Off the button, a click touches nothing.
			Input.mousePosition = new Vector3(100f, 300f, 0f);
			// Two frames let the cursor move off the button before the click.
			Frames(2);
			Input.Press("Mouse0");
			Frames(1);
			Input.Release("Mouse0");
			Input.EndFrame();
			Assert.Equal(1, clicks);
			// Removes the test's objects so later tests do not see them.
			Object.Destroy(button);
			Object.Destroy(cursor);
			Frames(1);
		}
	}
}
