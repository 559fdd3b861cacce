/*
 * Lets a cutscene make an attacker fightable and force a cop into a two-way fight with it.
 */
namespace HeadlinerEp2.Cutscene
{
  using UnityEngine;
  using Headliner;
  using K;

  //
  //  Sets the "attacker" to attackable. Can only be attackable when the player is near.
  //
  public class HeadlinerEp2_CS_EvieAttacked_Controller : CMBaseBehaviour
  {
    public GameObject _TheAttacker;
    public GameObject _TheCop;

    public override void OnGameStart()
    {
      base.OnGameStart();
    }

    public void MarkAttackerAsCriminal()
    {
      if (_TheAttacker)
      {
        var attackerComp = _TheAttacker.GetComponent<CMStreetCompAttacker>();
        // Nothing changes unless the cop is set and active in the hierarchy, so an absent cop
        // leaves the attacker as authored.
        if (_TheCop && _TheCop.activeInHierarchy)
        {
          attackerComp._CanBeAttacked = true;
          _TheCop.GetComponent<CMStreetCompAttacker>().ForceAttackReciprocal(attackerComp);
        }
      }
    }

  }
}
