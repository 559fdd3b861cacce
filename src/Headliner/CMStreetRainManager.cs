/*
 * Spawns a rain effect at the player's position and adds a rain ambiance sound when the game
 * starts on a raining scenario day, unless config or _EnableRain turns it off; each update
 * afterwards moves the effect to follow the player.
 */
using UnityEngine;
using Headliner.Audio;

namespace Headliner
{
public class CMStreetRainManager : CMBaseBehaviour
{
    // external prefab that is attached to player, manages rain
    public GameObject _vfxRainPrefab;
    protected GameObject _vfxRain;

    public AudioClip _sfxRain;

    public bool _EnableRain = true;

    //-----------------------------------------------------
    public override void OnGameStart()
    {
        base.OnGameStart();

        if (!Globals.sCfg.GetBool("STREET.RainEnabled", true))
        {
            _EnableRain = false;
            K.Log.Msg("CMStreetRainManager SKIPPING - config override");
            return;
        }

        if (_EnableRain && CMStreetLogic.PlayerGO && _vfxRainPrefab && CMScenarioProgress.Get().Vars._IsRaining)
        {
            _vfxRain = GameObject.Instantiate(_vfxRainPrefab);
            _vfxRain.transform.position = CMStreetLogic.PlayerGO.transform.position;
            if (_sfxRain)
                CMSceneMusicController.AddAmbiance(_sfxRain);
        }
    }
    //-----------------------------------------------------
    public override void OnGameUpdate()
    {
        base.OnGameUpdate();

        // Does nothing when no effect was spawned or the player object is gone.
        if (_vfxRain && CMStreetLogic.PlayerGO)
            _vfxRain.transform.position = CMStreetLogic.PlayerGO.transform.position;
    }
}

}
