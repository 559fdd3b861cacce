/*
 * Moves its object along its own forward axis every game update, at _Speed per unit of
 * CMSceneLogic scene time. As soon as the position leaves the box from _BoundsMin to _BoundsMax,
 * it optionally spawns _ExplosionPrefab there and destroys itself.
 */
namespace HeadlinerEp2.Cutscene
{
  using UnityEngine;
  using Headliner;
  using K;

  //
  //  Guides a drone flying in one direction - suicdering into the player
  //
  public class HeadlinerEp2_CS_DroneAttack_DroneController : CMBaseBehaviour
  {
    public GameObject _ExplosionPrefab;
    public float  _Speed = 1;
    public Vector3  _BoundsMin = new Vector3(-200, 0, -100);
    public Vector3  _BoundsMax = new Vector3(200, 1000, 1);
    public bool _OnDisappearSpawnExplosion = true;

    public override void OnGameUpdate()
    {
      base.OnGameUpdate();

      transform.position += transform.forward * _Speed * CMSceneLogic.Get().SceneTimeDelta;

      //  Check if we should explode...
      Vector3 pos = transform.position;
      // Going out on any one axis is enough; with the default bounds, a z above 1 or a y below 0
      // ends the flight.
      if (   pos.x < _BoundsMin.x || pos.x > _BoundsMax.x ||
          pos.y < _BoundsMin.y || pos.y > _BoundsMax.y ||
          pos.z < _BoundsMin.z || pos.z > _BoundsMax.z)
      {
        //  Go Boom!
        if (_OnDisappearSpawnExplosion && _ExplosionPrefab)
        {
          var explosion = GameObject.Instantiate<GameObject>(_ExplosionPrefab);
          explosion.transform.position = pos;
        }

        //  Destroy self
        Destroy(gameObject);
      }
    }
  }
}
