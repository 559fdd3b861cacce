/*
 * Sets the color of one wall material to the player's saved home wall color. It uses a default
 * color instead when custom colors are off or the required shop item has not been bought. It runs
 * on game start and again whenever the MsgHomeWallColorChanged message arrives, which the wall
 * painter UI broadcasts after each pick.
 */
using K;
using UnityEngine;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2HomeWallPainterController : Headliner.CMBaseBehaviour
    {
        public Material _MaterialToChange;
        public Color _DefaultColor = new Color(.985f, .772f, .543f);
        public string _RequiredItemPurchase;
        public bool _EnableCustom = true;

        public override void OnGameStart()
        {
            base.OnGameStart();
            UpdateWallColor();

        }

        public void MsgHomeWallColorChanged()
        {
            K.Log.Msg("Wallpainter responding to MsgHomeWallColorChanged");
            UpdateWallColor();
        }

        public void UpdateWallColor()
        {
            // A config switch that defaults to enabled; when it is off the material is left
            // unchanged.
            if (!Headliner.Globals.sCfg.GetBool("GAME.HomeWallPainerEnable", true))
            {
                return;
            }

            bool useCustom = true;

            if (_EnableCustom == true)
            {
                // An empty _RequiredItemPurchase means no purchase is needed for the custom color.
                if (!string.IsNullOrEmpty(_RequiredItemPurchase))
                {
                    var shopData = Headliner.CMScenarioProgress.Get().GetComponent<Headliner.CMShopDataState>();

                    if (!shopData.HasPurchased(_RequiredItemPurchase))
                    {
                        useCustom = false;
                    }

                }
            }
            else {

                useCustom = false;
            }

            var vars = Headliner.CMScenarioProgress.Get().GetComponent<CMHeadlinerEp2ScenarioVars>();

            if (_MaterialToChange)
            {
                Color color = (useCustom == true ? vars._HomeWallColor : _DefaultColor);
                K.Log.Msg("WallPainteradjusting wall color " + (useCustom == true ? "[CUSTOM]" : "[STANDARD]") + ": " + color.ToString());

                _MaterialToChange.SetColor("_Color", color);
            }
        }

    }
}
