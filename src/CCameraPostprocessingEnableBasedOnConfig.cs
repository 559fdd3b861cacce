/*
 * Applies graphics settings from the global config to the PostProcessLayer on this object, once,
 * at startup. A hard switch can turn the layer off completely and skip everything else. Otherwise
 * a soft switch can clear the volume layer mask, an integer key picks the anti-aliasing mode, and
 * a flag can turn on FXAA fast mode.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Rendering.PostProcessing;
using Headliner;

public class CCameraPostprocessingEnableBasedOnConfig : MonoBehaviour
{
    /// <summary>
    /// This key is read with a default of true, and a false value disables the whole layer.
    /// </summary>
    public string _PostProcHardDisableConfigKey = "GRAPHICS.PostProcessingHardEnable";

    [Header("Post Processing Enabled")]
    public string _PostProcConfigKey = "GRAPHICS.PostProcessingEnable";
    public bool _PostProcDefaultValue = true;

    [Header("Anti Aliasing")]
    public string _AntiAliasingConfigKey = "GRAPHICS.PostProcAntiAliasing";
    public int _AntiAliasingConfigDefault = 1; //fastapprox by default
    public string _AntiAliasingFastModeConfigKey = "GRAPHICS.PostProcAntiAliasingFastMode";
    //values:
    //  0 = none, 1 = fastapprox, 2 = SMAA, 3 = temporal

    void Awake()
    {
        PostProcessLayer aLayer = GetComponent<PostProcessLayer>();
        if (aLayer)
        {
            // The default is true, so when the key is missing the layer stays on.
            if (!Globals.sCfg.GetBool(_PostProcHardDisableConfigKey, true))
            {
                //disable hard.. useful for performance testing.
                aLayer.enabled = false;
                return;
            }

            // A volumeLayer mask of 0 matches no layer, so no post-process volumes are used. The
            // anti-aliasing below is still applied.
            if (!Globals.sCfg.GetBool(_PostProcConfigKey, _PostProcDefaultValue))
            {
                //disable all post processing!
                aLayer.volumeLayer = 0;
            }

            int aAAMode = Globals.sCfg.GetInt(_AntiAliasingConfigKey, _AntiAliasingConfigDefault);
            // Any value outside 0, 2 and 3 falls to FXAA, including 1, -1 and 7.
            switch (aAAMode)
            {
                case 0:
                    aLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
                    break;
                case 2:
                    aLayer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
                    break;
                case 3:
                    aLayer.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
                    break;
                default:
                    aLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
                    break;
            }
            // This is read with no default and can only set fastMode to true. It is set whatever
            // anti-aliasing mode was chosen above.
            if (Globals.sCfg.GetBool(_AntiAliasingFastModeConfigKey))
            {
                aLayer.fastApproximateAntialiasing.fastMode = true;
            }
        }
    }
}
