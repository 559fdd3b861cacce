namespace HeadlinerEp2.Cutscene
{
  using UnityEngine;
  using Headliner;
  using Headliner.AI;
  using Headliner.Audio;

  //
  //  When player gets close to this cutscene, it will trigger the mugging animation
  //
  public class HeadlinerEp2_CS_PlayerMugging : CMBaseBehaviour
  {
    //  Refs
    [Header("Refs")]
    public GameObject[]  _Muggers;
    public GameObject[]  _Police;       //  Cops that stop the muggers assault
    public CMStreetChatterDialogue _PoliceDialogue;
    public CMStreetChatterDialogue _MuggersDialogue;
    public AudioClip          _MuggingSfx;

    //  Settings
    [Header("Settings")]
    public float              _DisablePoliceTreshold = 50f;
    public string             _MuggingAnimName = "MeleeAttack0";

    public float              _KilledAnimDelay = 1f;
    public string             _KilledAnimName = "Dying0";

    public float              _KilledFadeOutDelay = 2f;
    public string             _KilledSceneName = "PlayerMuggedToDeath";

    public int                _PoliceTreshholdToSave = 1;   //  Will save player from the mugging if meets this treshhold


    //  State
    protected bool _WillBeSaved;

    //-------------------------------------------------------------------------
    public override void OnGameStart()
    {
      base.OnGameStart();

      //  Check if the player will be saved from the mugging
      if (CMHeadlinerEp2ScenarioProgress.Get().Vars._Police >= _PoliceTreshholdToSave)
      {
        _WillBeSaved = true;
      }

      //  Disable cops
      if (!_WillBeSaved)
      {
        // When the player won't be saved, the scene's cops are removed, along with nearby street
        // police, so no one intervenes.
        foreach (var cop in _Police)
        {
          cop.SetActive(false);
        }

        //  Check if we need to disable any random cops/megacops/drones that are too close
        if (_DisablePoliceTreshold > 0)
        {
          var allNPCs = GameObject.FindObjectsOfType<CMStreetNPC>();
          foreach (var npc in allNPCs)
          {
            if (npc.gameObject.name.Contains("StreetNPC_Cop") ||
                npc.gameObject.name.Contains("StreetNPC_Drone") ||
                npc.gameObject.name.Contains("StreetNPC_MegaCop"))
            {
              // Only horizontal distance to the first mugger counts. At the default of 50, any
              // cop, drone or megacop within 50 units on x is disabled.
              var delta = Mathf.Abs(npc.gameObject.transform.position.x - _Muggers[0].transform.position.x);
              if (delta <= _DisablePoliceTreshold)
              {
                npc.gameObject.SetActive(false);
              }
            }
          }   //  iterate thru all npcs
        }
      }
    }

    //-------------------------------------------------------------------------
    //  Called by timeline
    public void OnStarMugging()
    {
      if (_WillBeSaved)
      {
        //  Get Cops throw robbers to the ground
        foreach (var robber in _Muggers)
        {
          var robberComp = robber.GetComponent<CMStreetCompAttacker>();
          robberComp._CanBeAttacked = true;
          robberComp._CanAttack = true;
        }

        //  Trigger each cop to fight an assailant
        for (int iCop = 0; iCop < _Police.Length; iCop++)
        {
          var cop = _Police[iCop].GetComponent<CMStreetCompAttacker>();
          cop._CanBeAttacked = true;
          cop._CanAttack = true;

          if (iCop < _Muggers.Length)
          {
            cop.ForceAttackReciprocal(_Muggers[iCop].GetComponent<CMStreetCompAttacker>());
          }
        }

        //  Enable dialogue, then in rest of cutscene they will have some lines
        if (_PoliceDialogue)
        {
          _PoliceDialogue.gameObject.SetActive(true);
          _PoliceDialogue.StartDialogue();
        }

        if (_MuggersDialogue)
        {
          _MuggersDialogue.gameObject.SetActive(true);
          _MuggersDialogue.StartDialogue();
        }
      }
      else    //  Print death animation
      {
        //  Block player on other triggers
        CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(true);

        //  Stop one of the AI and play their anim
        var aiComp = _Muggers[0].GetComponent<CMStreetCompAIBrain>();
        var attackState = aiComp.GetOrAddState<CMStreetAI_IdleCustomAnim>();
        attackState._CustomAnimationStates = new[] { _MuggingAnimName };
        // A near-instant crossfade that can't be interrupted, so the mugging animation plays in
        // full.
        attackState._CrossFadeTime = 0.01f;
        attackState._RandomizeStarTime = false;
        attackState._CanBeInterrupted = false;
        aiComp.ChangeState(attackState);

        //  play sfx
        CMSceneMusicController.PlaySFX(_MuggingSfx);

        // Both delays count from this call. With the defaults, the player falls at 1s and the fade
        // starts at 2s.
        Invoke("DoPlayerDieAnim", _KilledAnimDelay);
        Invoke("DoTheDeathFadeOut", _KilledFadeOutDelay);
      }
    }

    protected void DoTheDeathFadeOut()
    {
      CMSceneLogic.Get().FadeOutAndTransitionToNext(_KilledSceneName);
    }


    protected void DoPlayerDieAnim()
    {
      if (!string.IsNullOrEmpty(_KilledAnimName))
      {
        var animComp = CMStreetLogic.PlayerGO.GetComponent<Animator>();
        animComp.CrossFade(_KilledAnimName, 0.1f);
      }
    }

  }
}
