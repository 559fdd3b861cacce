/*
 * Custom Fungus commands plus two helper components. The commands fade a named child of the
 * flowchart's stage, switch music and ambiance, evaluate or apply scenario-variable scripts
 * through CScriptEvaluator, and set the active say dialog from the stage. Each command ends by
 * calling Continue or its base class, so the flowchart advances. The helpers shrink a background
 * overlay from scale 4 to 1, and advance dialog lines from Inputter instead of Unity input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Fungus;

namespace Headliner.FungusOp
{
	[CommandInfo("Headliner", "H: Fade Stage UI", "Fades Fungus Stage UI Object")]
	[AddComponentMenu("")]
	public class FungusFadeUI : Fungus.FadeUI
	{
		[Tooltip("Sprite object to be faded")]
		[SerializeField] public Sprite _Sprite;

        [SerializeField] public bool _SetSpriteToNull;

        [Header("Sprite Properties")]
		[SerializeField] public string _StageObjectName = "StageBackground";

		public override void OnEnter()
		{
			// Assumes the flowchart carries a CMFungusFlowchartController whose stage was assigned
			// in its OnEnable.
			var stageGO = GetFlowchart().GetComponent<CMFungusFlowchartController>()._FungusStage.gameObject;
			var go = K.Unity.GetGameObjectChildRecursive(stageGO, _StageObjectName);
			if (go == null) 
			{	K.Log.Error ("Fungus Stage doesn't have a UI Object \"" + _StageObjectName + "\"");
				// When the object is missing, the command logs and continues so the flowchart does
				// not stall.
				Continue();
				return;
			}

            // The null flag wins over an assigned sprite; with neither, the sprite is left
            // unchanged.
            if (_SetSpriteToNull) go.GetComponent<Image>().sprite = null;
			else if (_Sprite != null) go.GetComponent<Image>().sprite = _Sprite;

			// Replaces any configured targets with this one stage object before FadeUI runs.
			targetObjects.Clear();
			targetObjects.Add (go);

			base.OnEnter();
		}

		public override string GetSummary()
		{
			// For example: "StageBackground => NULL in 1s".
			return _StageObjectName + " => " + ((_SetSpriteToNull) ? "NULL" : ((_Sprite != null) ? _Sprite.name : "no change")) + " in " + duration.Value + "s";
		}
	}

	[CommandInfo("Headliner", "H: Musicator", "Control the music. Control the truth.")]
	[AddComponentMenu("")]
	public class FungusMusicator : Fungus.Command
	{
		[Header("Music")]
		[SerializeField] public AudioClip _Music;
		[SerializeField] public bool _RestoreDefaultMusic;

		[Header("Music")]
		[SerializeField] public bool _SilenceAmbiance;
		[SerializeField] public bool _RestoreAmbiance;
        public bool _ChangeMusic = true;

		public override void OnEnter()
		{
            base.OnEnter();
			// Restoring default music takes priority. Otherwise, _ChangeMusic with no clip stops
			// the music.
			if (_RestoreDefaultMusic)
			{
                Headliner.Audio.CMSceneMusicController.PlayNextMusic();
			}
            else
            if (_ChangeMusic)
			{	if (_Music)
				{
					Headliner.Audio.CMSceneMusicController.ChangeMusic(_Music);
				}
				else
				{	Headliner.Audio.CMSceneMusicController.StopMusic();
				}
			}
			// Silencing wins when both ambiance flags are set.
			if (_SilenceAmbiance)
			{	Headliner.Audio.CMSceneMusicController.StopAmbiance();
			}
			else
			if (_RestoreAmbiance)
			{
				Headliner.Audio.CMSceneMusicController.PlayAmbiance();
			}

			Continue();
		}

		public override string GetSummary()
		{
			if (_RestoreDefaultMusic)
			{	return "Set Music: Default";
			}
			else return (!_ChangeMusic) ? "Nothing" : ("Set Music: " + ((_Music != null) ? _Music.name : "NULL"));
		}
	}

	[CommandInfo("Headliner", "H: Var Check", "If the test expression is true, execute the following command block.")]
	[AddComponentMenu("")]
	public class FungusScenarioVarCondition : Fungus.Condition
	{
		[SerializeField]
		protected string _Condition;

		public string ConditionText { get { return _Condition; } }

		protected override bool EvaluateCondition()
		{
			// The condition text is passed to CScriptEvaluator.Check.
			return CScriptEvaluator.Get().Check(_Condition);
		}

		protected override bool HasNeededProperties()
		{
			// An empty condition makes the command report missing properties.
			return (!string.IsNullOrEmpty(_Condition));
		}

		public override string GetSummary()
		{
			return _Condition;
		}
	}

	[CommandInfo("Headliner", "H: Var ElseIf", "If the test expression is true, execute the following command block.")]
	[AddComponentMenu("")]
	public class FungusScenarioVarConditionElseIf : FungusScenarioVarCondition
	{
		/// <summary>
		/// Closing the previous block and opening a new one makes this work as an else-if branch
		/// after a Var Check.
		/// </summary>
		protected override bool IsElseIf { get { return true; } }
		public override bool OpenBlock()
		{
			return true;
		}
		public override bool CloseBlock()
		{
			return true;
		}

		public override Color GetButtonColor()
		{
			return new Color32(253, 253, 150, 255);
		}
	}

	[CommandInfo("Headliner", "H: Var Script", "Execute a script on Scenario Vars")]
	[AddComponentMenu("")]
	public class FungusScenarioVarScript : Fungus.Command
	{
		[SerializeField]
		protected string _Script;

		public string ScriptText { get { return _Script; } }
		public override void OnEnter()
		{
			if (!string.IsNullOrEmpty(_Script))
			{	CScriptEvaluator.Get().Effect(_Script);
				// Totals are recomputed after each non-empty script; an empty script does nothing
				// but continue.
				CMScenarioProgress.Get().Vars.UpdateTotals();
			}
			Continue();
		}

		public override string GetSummary()
		{
			return _Script;
		}
	}

	[CommandInfo("Headliner", "H: Set Default Say Dialogue", "Sets the default Environment Say dialogue")]
	[AddComponentMenu("")]
	public class FungusSetDefaultSayDialogue : Fungus.Command
	{
		public override void OnEnter()
		{
			// Without a stage, the active say dialog is left unchanged and the flow continues.
			if (CMFungusEnvironmentController.Get() != null)
			{	SayDialog.ActiveSayDialog = CMFungusEnvironmentController.Get()._SayDialogue;	
			}
			Continue();
		}

		public override string GetSummary()
		{
			return "Sets defualt Say Dialogue in our Fungus Environment";
		}

		public override Color GetButtonColor()
		{
			return new Color32(184, 210, 235, 255);
		}
	}


	/// <summary>
	/// The background overlay -- need to control its scale so it actually looks pretty.
	/// </summary>
	public class FungusBackgroundOverlayController : MonoBehaviour
	{
		protected Image _Image;
		public float _Speed = 4f;

		/// <summary>
		/// -1 while shrinking, 0 once it stops.
		/// </summary>
		protected float _Direction = -1;

		void    Awake()
		{
			_Image = GetComponent<Image>();
			// Starts at scale 4, and Update shrinks it toward 1.
			gameObject.transform.localScale = new Vector3(4, 4, 4);
		}

		void    Update()
		{
			if (_Direction == 0) return;

			float s = gameObject.transform.localScale.x;
			// Uses the scene's time delta. With speed 4 and a delta of 0.1, the scale drops from 4
			// to 3.6, so it reaches 1 after 0.75 scene seconds, is clamped there and stops.
			s += _Direction * _Speed * CMSceneLogic.Get().SceneTimeDelta;

			if (s < 1)
			{	s = 1;
				_Direction = 0;
			}

			gameObject.transform.localScale = new Vector3(s, s, s);
		}
	}

    // Customized clickable Fungus UI that reads input through our Inputter
    public class FungusDialogInput : DialogInput
    {
        protected override void Update()
        {
            // With no EventSystem, this frame's input is not processed and the flags keep their
            // values.
            if (UnityEngine.EventSystems.EventSystem.current == null)
            {
                return;
            }

            // Jump to end of sentence
            if (writer != null && writer.IsWriting)
            {
                // Submit, or cancel when enabled, while text is writing requests the next line.
                if (Inputter.GetButtonDown_Submit() || (cancelEnabled && Inputter.GetButtonDown_Cancel()))
                {
                    SetNextLineFlag();
                }
            }

            switch (clickMode)
            {
                case ClickMode.Disabled:
                    break;
                case ClickMode.ClickAnywhere:
                    if (Inputter.GetMouseButtonDown(0))
                    {
                        SetNextLineFlag();
                    }
                    break;
                case ClickMode.ClickOnDialog:
                    if (dialogClickedFlag)
                    {
                        SetNextLineFlag();
                        // Cleared so one dialog click advances only one line.
                        dialogClickedFlag = false; //clear the flag
                    }

                    break;
            }

            if (ignoreClickTimer > 0)
            {
                // Counts down toward 0 and never goes below it.
                ignoreClickTimer = Mathf.Max(ignoreClickTimer - Time.deltaTime, 0);
            }

            //If Menu is displayed, and "ignore clicks while menu is displayed" is set, then don't send input event to continue
            if (ignoreMenuClicks && MenuDialog.ActiveMenuDialog != null && MenuDialog.ActiveMenuDialog.IsActive() && MenuDialog.ActiveMenuDialog.DisplayedOptionsCount > 0)
            {
                // While a menu shows options, both flags are dropped so input cannot advance past
                // it.
                dialogClickedFlag = false;
                nextLineInputFlag = false;
            }

            if (nextLineInputFlag)
            {
                // Notify all input listeners that the player has proceeded to the next line
                var listeners = gameObject.GetComponentsInChildren<IDialogInputListener>();
                foreach (var listener in listeners)
                {
                    listener.OnNextLineEvent();
                }

                nextLineInputFlag = false;
            }
        }
    }
}
