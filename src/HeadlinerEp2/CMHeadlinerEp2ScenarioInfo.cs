/*
 * Holds inspector-tuned Ep2 scenario settings for topic influence, city bias, news bias, money and
 * penalties, and exposes the first instance as a static singleton. Awake claims sInstance and
 * OnDestroy releases it.
 */
using UnityEngine;
using K;
using Headliner;
using UnityEngine.Rendering.PostProcessing;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2ScenarioInfo : CMScenarioInfo
    {
        public int _ShowTopicInfluenceFromDay = -1;
        
        [Header("Office Settings: Ep2")]
        public bool _OfficeTopicInfluencesEnable = false;
        public bool _OfficeCityBiasBoxEnable = true;
        public int _ShowCityBiasFromDay = -1;
        public int _ShowCityBiasFromPlaythruN = 1;

        [Header("News Biases Calculations")]
        public int _NewsBiasDaysToUse = 8;
        public bool _CountBansAsReverseApprovals = false;

        [Header("Money Money Money")]
        public string _CurrencySymbol = "ʯ";
        /// <summary>
        /// Read-only accessor for the inspector-set symbol.
        /// </summary>
        public string CurrencySymbol => _CurrencySymbol;

        public string _CurrencySymbol_Switch = "n";
        public int _MoneyAtStart = 50;
        public int _MoneyRewardBase = 30;

        [Header("Money penalties")]
        public float _PeneltyMoneyMul = 0.5f;
        public int _PeneltyCountToCauseMoneyLoss = 2;
        public int _PenaltyCountToFire = 3;
        public float _MoneyMulIfBBFundingLost = 0.75f;

        [Header("Headliner NoviNews")]
        public bool _SkipGameIntro;

        public override void Awake()
        {
            base.Awake();
            
            // base.Awake runs first even for a duplicate; a later instance then destroys only this
            // component, leaving its GameObject alive.
            if(sInstance!=null)
        	{
        		GameObject.DestroyImmediate(this);
        		return;
        	}
            sInstance = this;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // The guard keeps a destroyed duplicate from clearing the live instance's reference.
            if(sInstance == this) { sInstance = null; }
        }
        
        /// <summary>
        /// Returns null before the first Awake or after the instance is destroyed.
        /// </summary>
        public static CMHeadlinerEp2ScenarioInfo Get() { return sInstance; }
        public static CMHeadlinerEp2ScenarioInfo sInstance;
    }
}
