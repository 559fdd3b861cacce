/*
 * Holds the serializable per-playthrough state of the scenario: player identity, money, news topic
 * scores, per-character flags and the chosen endings. StartNewDay is the daily driver. It
 * increments the day and then rebuilds the four main topic scores through UpdateNewsBiases, so the
 * day-specific checks that follow read fresh scores. On particular days it turns scores and flags
 * into outcome enums and booleans, several of which can be overridden by Globals.sCfg keys. Every
 * day it also decays pet stats, recounts news penalties and computes the money bonus. Outcomes set
 * on earlier days, such as _HealthNationalized and _BossTakenAway, feed decisions on later days.
 */
using System;
using UnityEngine;
using Headliner;

namespace HeadlinerEp2
{
    [Serializable]
    public class CMHeadlinerEp2ScenarioVars : CMScenarioVars
    {
        [SerializeField] [Header("Player Avatar")]
        public string _PlayerFirstName = "John";
        [SerializeField]
        public string _PlayerLastName = "Doe";
        [SerializeField]
        public EPronoun _PlayerPronoun = EPronoun.She;

        [SerializeField]
        public int _PlayerAvatarModel;
        [SerializeField]
        public int _PlayerAvatarMaterial;

        [SerializeField]
        public bool _PlayerDoNotFilled = false;
        [SerializeField]
        public string _PlayerDoNotFilledText = string.Empty;

        [SerializeField]
        public EIncident2Type _Incident2_Type = EIncident2Type.DroneAttack;

        [Header("Moolah")]
        [SerializeField]
        public int _Money = 0;
        [SerializeField]
        public int _MoneyTotal = 0;
        [SerializeField]
        public int _MoneyBonusToday = 0;

        /// <summary>
        /// UpdateNewsBiases zeroes _Health, _Alcohol, _Nationalism and _Police and rebuilds them
        /// every day from recent newspapers. _Conspiracy and the sub topics are not zeroed there,
        /// so they keep whatever values scripts give them.
        /// </summary>
        [SerializeField] [Header("Main News Topics")]
        public int _Health;
        [SerializeField]
        public int _Alcohol;
        [SerializeField]
        public int _Nationalism;
        [SerializeField]
        public int _Police;
        [SerializeField]
        public int _Conspiracy;
        [SerializeField] [Header("Sub News Topics")]
        public int _HealthNHS;
        [SerializeField]
        public int _HealthDrugs;
        [SerializeField]
        public int _HealthAffordable;
        [SerializeField]
        public int _CrimeProfiling;

        [SerializeField] [Header("Major Results")]
        public bool _HealthNationalized = false;
        [SerializeField]
        public bool _Incident0_BlamedLearis = false;
        [SerializeField]
        public bool _Incident0_BlamedMeds = false;
        [SerializeField]
        public bool _Incident0_BlamedAlcohol = false;

        [SerializeField]
        public bool _DunabuyBurned = false;
        
        [SerializeField]
        public bool _NewsLostBetterBuzzFunding = false;
        [SerializeField]
        public bool _ConStarted = false;

        [SerializeField]
        public EIncident1Type _Incident1_Type = EIncident1Type.None;

        [SerializeField]
        public bool _AsylumSaved = false;

        [SerializeField]
        public bool _Incident2Prevented = false;

        [SerializeField] [Header("NoviNews")]
        public ENewsPenalty _NewsPenaltyBroAD = ENewsPenalty.None;
        [SerializeField]
        public ENewsPenalty _NewsPenaltyConStart = ENewsPenalty.None;
        [SerializeField]
        public ENewsPenalty _NewsPenaltyConReveal = ENewsPenalty.None;
        /// <summary>
        /// StartNewDay recomputes this every day as the number of the three penalty fields above
        /// that are not None. It therefore ranges from 0 to 3, and assigning it elsewhere is
        /// overwritten on the next day.
        /// </summary>
        [SerializeField]
        public int _NewsPenaltyCount = 0;

        [SerializeField]
        public bool _BossToldPlayerAboutBBFunding = false;
        [SerializeField]
        public bool _BossTakenAway = false;

        [SerializeField] [Header("Conspiracy Reveal")]
        public bool _ConMeetingAttended = false;
        [SerializeField]
        public bool _ConRevealed;

        [SerializeField] [Header("Player Progress")]
        public EPlayerJobEnding _PlayerJobEnding = EPlayerJobEnding.Neutral;

        [SerializeField]
        public EPlayerLifeEnding _PlayerLifeEnding = EPlayerLifeEnding.Alive;
        [SerializeField]
        public bool _PlayerDied = false;
        [SerializeField]
        public bool _PlayerWasMugged = false;

        [SerializeField] [Header("Evie")]
        public int _EvieFlirt;
        [SerializeField]
        public EEvieDateStatus _EvieDating = EEvieDateStatus.Neutral;
        [SerializeField]
        public bool _EvieDate0_Agreed = false;
        [SerializeField]
        public bool _EvieDate0_Met = false;
        [SerializeField]
        public bool _Evie_HobbyShared = false;
        [SerializeField]
        public bool _Evie_InvitedToBroShow = false;
        [SerializeField]
        public EEvieAssault _Evie_Assaulted = EEvieAssault.Nope;
        [SerializeField]
        public bool _Evie_Deported = false;

        [SerializeField]
        public bool _Evie_Crashover0_Agreed = false;

        [SerializeField]
        public bool _EvieEnding_ManagedIllness = false;
        [SerializeField]
        public bool _EvieEnding_Infertility = false;

        [SerializeField] [Header("Bro")]
        public bool _BroDNE;
        [SerializeField]
        public int _BroEncouraged;
        [SerializeField]
        public bool _BroDay0_FavorAsked = false;
        [SerializeField]
        public bool _BroDay0_FavorBoughtTheItem = false;
        [SerializeField]
        public bool _BroDay0_FavorDone = false;
        [SerializeField]
        public bool _BroToldAboutDate0 = false;
        [SerializeField]
        public bool _BroCrashoverOk = false;
        [SerializeField]
        public bool _BroToldAboutDepression = false;
        [SerializeField]
        public bool _BroShow_AskedToPostAD = false;
        [SerializeField]
        public bool _BroShow_CassiOfferedPromo = false;
        [SerializeField]
        public bool _BroShow_PerformedWell = false;
        [SerializeField]
        public bool _BroShow_BigTurnout = false;
        [SerializeField]
        public bool _BroArrestedForShow = false;
        [SerializeField]
        public bool _BroArrestReleased = false;

        [SerializeField]
        public EBroJokeType _BroShowJoke0 = EBroJokeType.AntiNationalism;
        [SerializeField]
        public EBroJokeType _BroShowJoke1 = EBroJokeType.AntiNationalism;
        [SerializeField]
        public EBroJokeType _BroShowJoke2 = EBroJokeType.AntiNationalism;

        [SerializeField]
        public EBroEnding _BroEnding = EBroEnding.FameTurnedDown;
        [SerializeField]
        public bool _EvieWritesAboutBroInJail = false;

        [SerializeField] [Header("Shopkeeper")]
        public bool _ShopkeeperStoppedBy = false;
        [SerializeField]
        public bool _ShopkeeperSellsAlcohol = true;

        [SerializeField]
        public EShopEnding _ShopEnding = EShopEnding.Success;

        [SerializeField] [Header("Dog")]
        public bool _DogAdopted;
        [SerializeField]
        public bool _DogRanAway;
        [SerializeField]
        public bool _DogWasNamed;
        /// <summary>
        /// Each day the pet is kept, StartNewDay lowers both of these by 1. The dog runs away once
        /// either value reaches -4.
        /// </summary>
        [SerializeField]
        public int _DogMood;
        [SerializeField]
        public int _DogFeed;
        [SerializeField]
        public string _DogName = "Doggo";
        [SerializeField]
        public bool _DogIsMale = true;
        [SerializeField]
        public int _DogAge = 3;

        [SerializeField] [Header("Dronno")]
        public bool _DronnoAdopted;
        [SerializeField]
        public bool _DronnoRanAway;
        [SerializeField]
        public int _DronnoConvoIndex;
        /// <summary>
        /// Drops by 1 each day while Dronno is kept. Reaching -3 makes Dronno run away.
        /// </summary>
        [SerializeField]
        public int _DronnoEnergy;
        [SerializeField]
        public int _DronnoAddresser;

        [SerializeField] [Header("Misc")]
        public int _miscHoboHelped;

        [SerializeField] [Header("CopCharacter")]
        public bool _UnlockedCopChar;
        [SerializeField]
        public int _CopTimesSpoken;
        [SerializeField]
        public int _CopAttitude;
        [SerializeField]
        public bool _CopToldPlayerAboutTrauma;
        [SerializeField]
        public bool _CopLearnedPlayerName;
        [SerializeField]
        public bool _CopRegainedMotivation;

        [SerializeField] [Header("Cop Quest!")]
        public bool _CopQuest_Started;
        [SerializeField]
        public bool _CopQuest_PublishedCallForHelp;
        [SerializeField]
        public bool _CopQuest_CheckedRestaurant;
        [SerializeField]
        public bool _CopQuest_CheckedBar;
        [SerializeField]
        public bool _CopQuest_LearnedGirlWasPurist;
        [SerializeField]
        public bool _CopQuest_FoundMailboxKey;
        [SerializeField]
        public bool _CopQuest_FoundMailNote;
        [SerializeField]
        public bool _CopQuest_MetHermann;
        [SerializeField]
        public bool _CopQuest_HermannAnnoyed;
        [SerializeField]
        public bool _CopQuest_MetMonika;
        [SerializeField]
        public bool _CopQuest_MonikaAnnoyed;
        [SerializeField]
        public bool _CopQuest_MetTeo;
        [SerializeField]
        public bool _CopQuest_TeoAnnoyed;
        [SerializeField]
        public bool _CopQuest_LearnedRudyKnewHermann;
        [SerializeField]
        public bool _CopQuest_LearnedMonikaIsGalixian;
        [SerializeField]
        public bool _CopQuest_LearnedMonikaLovesHermann;
        [SerializeField]
        public bool _CopQuest_Finished;
        [SerializeField]
        public ECopQuestCulprit _CopQuest_Blamed;
        [SerializeField]
        public bool _CopQuest_MonikaGotAway;

        [SerializeField] [Header("The City")]
        public ECityEnding _CityEnding = ECityEnding.War;

        [Header("Debug")]
        public int _dbgVar0;
        /// <summary>
        /// Becomes false once _Evie_Deported is set, which StartNewDay does on day 11 when the city
        /// ending is War.
        /// </summary>
        public bool IsEvieStillWorking() { return !_Evie_Deported; }

        [Header("Home")]
        [SerializeField]
        public Color _HomeWallColor = new Color(0.985f, 0.772f, 0.543f);

        [Serializable] public enum ECopQuestCulprit { None, Sofia, Hermann, Monika, Teo};

        [Serializable] public enum EIncident2Type { None, DroneAttack }

        [Serializable] public enum EPlayerJobEnding { PromotedToMinister, BossHappy, Neutral, Fired };
        [Serializable] public enum ECityEnding { Nothing, War, Impeachment, Assassination };
        [Serializable] public enum EPlayerLifeEnding { Alive, KilledByCon, KilledByConPrevented }

        [Serializable] public enum EShopEnding { SuccessBooze, Burn, CompetitorBurn, Success, Fail };

        [Serializable] public enum EEvieDateStatus { Like, Friends, Neutral, Dislike, Hate }
        [Serializable] public enum EEvieAssault { Nope, Yep, Saved }

        [Serializable] public enum EBroEnding { Fame, FameTurnedDown, Suicide, SuicideFailed, TakenAway }
        [Serializable] public enum EBroJokeType { ProNationalism, AntiNationalism }
        [Serializable] public enum EIncident1Type { None, TruckHitter }
        [Serializable] public enum ENewsPenalty { None, Pending, Issued }

        /// <summary>
        /// Joins the two name fields with a space; with the defaults this gives "John Doe".
        /// </summary>
        public override string GetSaveSlotCaption()
        {
            return _PlayerFirstName + " " + _PlayerLastName;
        }

        public override string GetSaveSlotPlayerFirstName() { return _PlayerFirstName; }
        public override string GetSaveSlotPlayerLastName() { return _PlayerLastName; }

        /// <summary>
        /// Starting money comes from the scenario info. The cop character unlocks on any
        /// playthrough after the first, or on the first one when the config flag is set.
        /// </summary>
        public override void OnStartNewGame()
        {
            base.OnStartNewGame();

            _Money = CMHeadlinerEp2ScenarioInfo.Get()._MoneyAtStart;
            _IsDemo = CGameBuildInfo.Get()._IsDemo;
            if (_PlaythruN >= 1 || Globals.sCfg.GetBool("SCENARIOVARS.UnlockCopChar", false))
            {
                _UnlockedCopChar = true;
            }
        }

        /// <summary>
        /// The completion counter in persistent data only grows when this run had the cop character
        /// unlocked.
        /// </summary>
        public override void OnEndGame()
        {
            var persDataHere = (CHeadlinerEp2PersistentData)CPersistentData.Get();
            if (persDataHere && _UnlockedCopChar)
            {
                persDataHere._GamesCompletedWithCopChar += 1;
            }
        }

        /// <summary>
        /// Refreshes _IsDemo from the build info only when its instance already exists, so a loaded
        /// save keeps its stored value otherwise.
        /// </summary>
        public override void Start()
        {
            base.Start();

            if (CGameBuildInfo.sInstance != null)
            {
                _IsDemo = CGameBuildInfo.Get()._IsDemo;
            }
        }

        /// <summary>
        /// The order matters. The day is incremented first, so every check below sees the new day
        /// number: a call made on day 3 runs the day 4 branches. Topic scores are rebuilt before
        /// any ending is decided. Pet decay, the penalty recount and the money bonus run on every
        /// call, after the day-specific branches.
        /// </summary>
        public override void StartNewDay()
        {
            var scenarioInfo = CMHeadlinerEp2ScenarioInfo.Get();

            _CurrentDay += 1;
            UpdateTotals();
            UpdateNewsBiases();

            // Rain is a fresh 50% roll each day and does not depend on yesterday's weather.
            _IsRaining = K.Math.Chance(0.5f);

            if (_CurrentDay == 4)
            {
                // Only a positive NHS sub-topic score nationalises health. This flag is read
                // later, on day 11 for Bro's ending and on day 12 for Evie's infertility ending.
                _HealthNationalized = _HealthNHS > 0;
            }

            if (_CurrentDay == 6)
            {
                if (_PlaythruN == 0)
                {
                    _Incident1_Type = EIncident1Type.None;
                }
                else
                {
                    // The truck incident never happens on a first playthrough. Later playthroughs
                    // get it when nationalism is -2 or lower: -2 gives TruckHitter, -1 gives None.
                    _Incident1_Type = _Nationalism > -2 ? EIncident1Type.None : EIncident1Type.TruckHitter;
                }
            }

            if (_CurrentDay == 10)
            {
                // A nationalism score of exactly 0 also counts, so the boss is taken away unless
                // the score is positive.
                _BossTakenAway = _Nationalism <= 0;
            }

            if (_CurrentDay == 13)
            {
                // The job ending is decided in order of precedence. Too many penalties, or a
                // removed boss combined with negative nationalism, means Fired. Otherwise positive
                // nationalism means a promotion. Otherwise two penalties or fewer with funding
                // intact keeps the boss happy. Everything else is Neutral.
                if (_NewsPenaltyCount >= scenarioInfo._PenaltyCountToFire || (_BossTakenAway && _Nationalism < 0))
                {
                    _PlayerJobEnding = EPlayerJobEnding.Fired;
                }
                else if (_Nationalism > 0)
                {
                    _PlayerJobEnding = EPlayerJobEnding.PromotedToMinister;
                }
                else if (_NewsPenaltyCount <= 2 && !_NewsLostBetterBuzzFunding)
                {
                    _PlayerJobEnding = EPlayerJobEnding.BossHappy;
                }
                else
                {
                    _PlayerJobEnding = EPlayerJobEnding.Neutral;
                }

                // The conspiracy only threatens a player who has not revealed it and still has the
                // job. Positive police support, or a Dronno that was adopted and has not run away,
                // prevents the death.
                if (!_ConRevealed && _PlayerJobEnding != EPlayerJobEnding.Fired)
                {
                    if (_Police > 0 || (_DronnoAdopted && !_DronnoRanAway))
                    {
                        _PlayerDied = false;
                        _PlayerLifeEnding = EPlayerLifeEnding.KilledByConPrevented;
                    }
                    else
                    {
                        _PlayerDied = true;
                        _PlayerLifeEnding = EPlayerLifeEnding.KilledByCon;
                    }
                }
                else
                {
                    // Fired, or revealed, player alive!
                    _PlayerDied = false;
                    _PlayerLifeEnding = EPlayerLifeEnding.Alive;
                }
            }

            if (_BroCrashoverOk && _DogAdopted && !_DogRanAway)
            {
                // Bro looks after the dog on days 4 and 5 by setting both stats to 3. The daily
                // decay further down runs in the same call, so the dog ends those days at 2.
                if (_CurrentDay == 4 || _CurrentDay == 5)
                {
                    _DogFeed = 3;
                    _DogMood = 3;
                }
            }

            if (_CurrentDay == 7)
            {
                // Bro performs well if he was encouraged at least once, or if the player both
                // heard about his depression and did the day-0 favour. The config key then
                // replaces the result, using the computed value as its default.
                _BroShow_PerformedWell = _BroEncouraged > 0 || (_BroToldAboutDepression && _BroDay0_FavorDone);
                _BroShow_PerformedWell = Globals.sCfg.GetBool("SCENARIOVARS.ForceBroShowPerformedWell", _BroShow_PerformedWell);

                // Nothing in this method computes the turnout. Here it can only be forced by
                // config, and otherwise it keeps what other code set.
                _BroShow_BigTurnout = Globals.sCfg.GetBool("SCENARIOVARS.ForceBroShowBigTurnout", _BroShow_BigTurnout);
            }

            if (_CurrentDay == 8)
            {
                // The arrest is evaluated only when at least one of the three jokes was
                // anti-nationalist. With all three pro-nationalist, the flag keeps its prior value
                // before the config override below.
                if (_BroShowJoke0 == EBroJokeType.AntiNationalism ||
                   _BroShowJoke1 == EBroJokeType.AntiNationalism ||
                   _BroShowJoke2 == EBroJokeType.AntiNationalism)
                {
                    _BroArrestedForShow = _Police >= 1 || _BroShow_BigTurnout == true;
                }

                _BroArrestedForShow = Globals.sCfg.GetBool("SCENARIOVARS.ForceBroArrestedForShow", _BroArrestedForShow);
            }

            if (_CurrentDay == 11)
            {
                // Bro's ending is decided in order of precedence. An unreleased arrest means
                // TakenAway. Nationalised health then gives Fame or FameTurnedDown depending on
                // affordable-health support. A good show gives FameTurnedDown. Finally the alcohol
                // score decides: zero or more gives SuicideFailed and negative gives Suicide.
                if (_BroArrestedForShow && !_BroArrestReleased)
                {
                    _BroEnding = EBroEnding.TakenAway;
                }
                else
                if (_HealthNationalized)
                {
                    if (_HealthAffordable > 0)
                    {
                        _BroEnding = EBroEnding.Fame;
                    }
                    else
                    {
                        _BroEnding = EBroEnding.FameTurnedDown;
                    }
                }
                else
                if (_BroShow_PerformedWell)
                {
                    _BroEnding = EBroEnding.FameTurnedDown;
                }
                else
                if (_Alcohol >= 0)
                {
                    _BroEnding = EBroEnding.SuicideFailed;
                }
                else
                {
                    _BroEnding = EBroEnding.Suicide;
                }
            }

            // Agreeing to the first date and not showing up by day 6 sets Evie's attitude to Hate,
            // whatever it was before.
            if (_CurrentDay == 6 && _EvieDate0_Agreed && !_EvieDate0_Met)
            {
                _EvieDating = EEvieDateStatus.Hate;
            }

            if (_CurrentDay == 9)
            {
                // With non-negative nationalism the assault happens; positive police support turns
                // it into Saved. Negative nationalism avoids it entirely.
                if (_Nationalism >= 0)
                {
                    _Evie_Assaulted = _Police <= 0 ? EEvieAssault.Yep : EEvieAssault.Saved;
                }
                else
                {
                    _Evie_Assaulted = EEvieAssault.Nope;
                }
            }

            if (_CurrentDay == 12)
            {
                // The threshold depends on funding. With funding intact, an affordable-health
                // score of 0 is enough. After losing funding it must be at least 1, so a score of
                // 0 manages the illness only while funding is intact.
                if (
                    (!_NewsLostBetterBuzzFunding && _HealthAffordable >= 0)
                    ||
                    (_NewsLostBetterBuzzFunding && _HealthAffordable > 0)
                   )
                {
                    _EvieEnding_ManagedIllness = true;
                }
                else
                {
                    _EvieEnding_ManagedIllness = false;
                }

                // Either nationalised health or blaming the first incident on medication leads to
                // the infertility ending.
                if (_HealthNationalized || _Incident0_BlamedMeds)
                {
                    _EvieEnding_Infertility = true;
                }
                else
                {
                    _EvieEnding_Infertility = false;
                }
            }

            // Because the day is incremented first, this branch runs only when the counter was -1
            // before the call. First playthroughs always have the shop selling alcohol; later ones
            // get a 50% roll. Either result can be replaced by the config key.
            if (_CurrentDay == 0)
            {
                _ShopkeeperSellsAlcohol = _PlaythruN == 0 ? true : K.Math.Chance(0.5f);
                _ShopkeeperSellsAlcohol = Globals.sCfg.GetBool("SCENARIOVARS.ForceShopkeeperSellsAlcohol", _ShopkeeperSellsAlcohol);
            }

            if (_CurrentDay == 10)
            {
                // A shop that sells alcohol succeeds with an alcohol score of zero or more and
                // burns otherwise. A shop that does not sell alcohol gets CompetitorBurn if
                // Dunabuy burned, Success with positive nationalism and Fail otherwise.
                if (_ShopkeeperSellsAlcohol)
                {
                    if (_Alcohol >= 0)
                    {
                        _ShopEnding = EShopEnding.SuccessBooze;
                    }
                    else
                    {
                        _ShopEnding = EShopEnding.Burn;
                    }
                }
                else
                {
                    if (_DunabuyBurned)
                    {
                        _ShopEnding = EShopEnding.CompetitorBurn;
                    }
                    else
                    if (_Nationalism > 0)
                    {
                        _ShopEnding = EShopEnding.Success;
                    }
                    else
                    {
                        _ShopEnding = EShopEnding.Fail;
                    }
                }
            }

            if (_CurrentDay == 11)
            {
                // A revealed conspiracy always leads to Assassination. Otherwise nationalism of
                // zero or more means War and also deports Evie, and negative nationalism means
                // Impeachment.
                if (_ConRevealed)
                {
                    _CityEnding = ECityEnding.Assassination;
                }
                else
                if (_Nationalism >= 0)
                {
                    _CityEnding = ECityEnding.War;
                    _Evie_Deported = true;
                }
                else
                {
                    _CityEnding = ECityEnding.Impeachment;
                }

                // The forced value changes only _CityEnding; _Evie_Deported keeps what the branch
                // above set. The value is lowercased before matching, so "War" works, and any
                // unrecognised value leaves the computed ending in place.
                if (Globals.sCfg.HasKey("SCENARIOVARS.ForceCityEnd"))
                {
                    var cityEnd = Globals.sCfg.GetStr("SCENARIOVARS.ForceCityEnd", "none").ToLower();
                    if (cityEnd == "assassination") _CityEnding = ECityEnding.Assassination;
                    else if (cityEnd == "war") _CityEnding = ECityEnding.War;
                    else if (cityEnd == "impeachment") _CityEnding = ECityEnding.Impeachment;
                }
            }

            if (_DogAdopted && !_DogRanAway)
            {
                // Starting from 0 with no care, the stats go 0, -1, -2, -3, -4, so the dog runs
                // away on the fourth day.
                _DogFeed -= 1;
                _DogMood -= 1;

                if (_DogFeed <= -4 || _DogMood <= -4)
                {
                    _DogRanAway = true;
                }
            }

            if (_DronnoAdopted && !_DronnoRanAway)
            {
                // Starting from 0, the energy goes -1, -2, -3, so Dronno runs away on the third
                // day.
                _DronnoEnergy -= 1;
                if (_DronnoEnergy <= -3)
                {
                    _DronnoRanAway = true;
                }
            }

            // Penalty handling

            _NewsPenaltyCount = (_NewsPenaltyBroAD == ENewsPenalty.None ? 0 : 1) + (_NewsPenaltyConStart == ENewsPenalty.None ? 0 : 1) +
                (_NewsPenaltyConReveal == ENewsPenalty.None ? 0 : 1);

            if (_CurrentDay == 5)
            {
                // On day 5 the funding flag is replaced outright by whether the first incident was
                // blamed on alcohol.
                _NewsLostBetterBuzzFunding = _Incident0_BlamedAlcohol == true;
            }

            // The day 8 check can only set the flag, never clear it. Funding already lost on day 5
            // stays lost.
            if (_CurrentDay == 8 && !_NewsLostBetterBuzzFunding)
            {
                _NewsLostBetterBuzzFunding = _Alcohol < 0;
            }

            // The bonus is the base reward multiplied by up to two factors: one applies if funding
            // was lost, the other once penalties reach the configured count. As an example, a base
            // of 100 with funding lost at a multiplier of 0.5 and penalties below the threshold
            // gives 100 * 0.5 = 50.
            _MoneyBonusToday = scenarioInfo._MoneyRewardBase;

            var moneyMul = (1.0f) * (!_NewsLostBetterBuzzFunding ? 1.0f : scenarioInfo._MoneyMulIfBBFundingLost) *
                (_NewsPenaltyCount < scenarioInfo._PeneltyCountToCauseMoneyLoss ? 1.0f : scenarioInfo._PeneltyMoneyMul);

            // The cast to int truncates toward zero, so a product of 62.9 gives 62.
            _MoneyBonusToday = (int)(_MoneyBonusToday * moneyMul);

            K.Log.Msg("Money Bonus Today: " + _MoneyBonusToday + ", " + scenarioInfo._MoneyRewardBase + " * " + moneyMul + 
                ", penalties: " + _NewsPenaltyCount + ", lost funding: " + _NewsLostBetterBuzzFunding.ToString());
        }

        public override void UpdateTotals()
        {
        }

        /// <summary>
        /// Rebuilds the four main topic scores from newspapers shown recently. Each qualifying
        /// paper's signed effect is appended to its topic and sub-topic names, and the resulting
        /// text is passed to EffectScript, but only for names that Exists accepts. Papers with an
        /// unknown ID are logged and skipped.
        /// </summary>
        public override void UpdateNewsBiases()
        {
            var info = "-------------------------------\nComputing Biases & ratings (Day: " + _CurrentDay + ")";

            var scenInfo = CMHeadlinerEp2ScenarioInfo.Get();
            var newspaperData = CMHeadlinerEp2ScenarioInfo.Get().GetComponent<Headliner.Newspapers.CMNewspaperData>();
            var newspaperStateData = CMHeadlinerEp2ScenarioProgress.Get().GetComponent<Headliner.Newspapers.CMNewspaperDataState>();

            // Zeroing first makes each day's scores reflect only papers inside the recency window,
            // so effects do not pile up across days.
            _Health = 0;
            _Alcohol = 0;
            _Nationalism = 0;
            _Police = 0;

            foreach (var state in newspaperStateData._NewspaperStates.Values)
            {
                var paper = newspaperData.GetPaper(state._ID);
                if (paper == null)
                {
                    K.Log.Error("Got a NewspaperState that doesn't match a newspaper, ID: " + state._ID);
                    continue;
                }
                var effect = paper._TopicEffect;

                // Papers with no effect are skipped, as are papers shown more days ago than the
                // window allows. With a window of 3 on day 10, a paper shown on day 6 (difference
                // 4) is skipped and one shown on day 7 (difference 3) counts.
                if (effect == 0 || (_CurrentDay - state._DayShown) > scenInfo._NewsBiasDaysToUse) { continue; }

                if (state._Status == Headliner.Newspapers.ENewspaperStatus.Banned)
                {
                    // Depending on the scenario setting, banned papers either count with their
                    // effect reversed, so +2 becomes -2, or are ignored.
                    if (scenInfo._CountBansAsReverseApprovals) effect *= -1;
                    else continue;
                }

                // Only positive effects need an added "+", because negative numbers already carry
                // their "-". An effect of 2 gives the suffix "+2" and -1 gives "-1".
                string effectText = (effect <= 0 ? "" : "+") + effect;

                if (!String.IsNullOrEmpty(paper._Topic) && Exists(paper._Topic)) EffectScript(paper._Topic + effectText);
                if (!String.IsNullOrEmpty(paper._SubTopic) && Exists(paper._SubTopic)) EffectScript(paper._SubTopic + effectText);
            }

            info += "\n_Nationalism: " + _Nationalism + ", _Alcohol: " + _Alcohol + ", _Health: " + _Health + ", _Police: " + _Police + ", ";


            info += "\n----------------------------------------";

            K.Log.Msg(info);
        }
    }
}
