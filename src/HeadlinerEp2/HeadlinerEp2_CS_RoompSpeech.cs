/*
 * On Awake it can switch off the cars manager's cars. OnRoompKilled reacts to a death by starting
 * a panic and summoning police to the death point. Config flags that default to true gate each of
 * these reactions.
 */
namespace HeadlinerEp2
{
  using UnityEngine;
  using Headliner;
  using Headliner.AI;
  using Headliner.Audio;
  using K;


  public class HeadlinerEp2_CS_RoompSpeech : CMBaseBehaviour
  {
    public CMStreetCarsManager _CarsManager;
    public GameObject         _RoompGO;
    public bool               _DisableCars = true;

    //-------------------------------------------------------------------------
    public override void Awake()
    {
      base.Awake();
      if (_CarsManager && _DisableCars)
      {
        _CarsManager.DisableCars();
      }
    }

    //-------------------------------------------------------------------------
    public void OnRoompKilled()
    {
      Vector3 deathPt;
      // Uses this object's position when _RoompGO is unset.
      if (_RoompGO)
        deathPt = _RoompGO.transform.position;
      else
        deathPt = transform.position;

      // Both calls use the same death point, so the panic and the investigation are centred
      // together.
      if (Globals.sCfg.GetBool("STREET.PMDeathStartPanic", true))
        CMStreetLogic.Get().PanicStart(deathPt);

      if (Globals.sCfg.GetBool("STREET.PMDeathSummonPolice", true))
        CMStreetLogic.Get().SummonPoliceToInvestigate_ForCutscene(deathPt);
    }

  }
}
