/*
 * A cutscene whose PlayableDirector stays disabled until GetStampedPapersCountAsPercent reaches
 * _ArticlesStampedToTrigger, and is then enabled.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace HeadlinerEp2
{
  public class HeadlinerEp2_CS_EvieOfficeDeport : Headliner.CMCutscene
  {
    protected PlayableDirector _myDirector;
    public float _ArticlesStampedToTrigger = 0.4f;

    //-------------------------------------------------
    public override void OnGameStart()
    {
      base.OnGameStart();
      _myDirector = GetComponent<PlayableDirector>();
    }

    //-------------------------------------------------
    public override void OnGameUpdate()
    {
      base.OnGameUpdate();
      // The check runs only while the director is disabled, so the director must start disabled
      // for the cutscene to wait.
      if (!_myDirector.enabled && CMHeadlinerEp2OfficeLogic.Get().GetStampedPapersCountAsPercent() >= _ArticlesStampedToTrigger)
      {
        _myDirector.enabled = true;
      }
    }

  }
}
