/*
 * Sends gameplay and menu analytics events to Firebase Analytics through a scene singleton. Awake
 * stores the instance and OnDisable clears it, and the static helpers read that instance directly.
 * They therefore expect a manager that has run Awake and has not yet been disabled. Each send is
 * guarded by the firebaseInitialized flag set in Start and passes a name from Event to SendEvent.
 * SendEvent defers the FirebaseAnalytics.LogEvent call to the end of the frame through a coroutine
 * on this component. Some helpers first map a number (wave, level, star count or hero count) to a
 * fixed event and drop values that have none.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Info;
using Firebase;
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace JALLEVIO.StickmanArcher.Firebase
{
    public class FireBaseManager : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference: set by Awake, cleared by OnDisable. A later Awake on another
        /// manager replaces it.
        /// </summary>
        private static FireBaseManager instance;
        /// <summary>
        /// Every send checks this flag. Only InitializeFirebase sets it, and Start calls that, so
        /// events requested between Awake and Start are dropped.
        /// </summary>
        bool firebaseInitialized = false;
        DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

        public static FireBaseManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Reads through instance with no null check, so it needs a live manager, just like the
        /// static helpers below.
        /// </summary>
        public static bool FireBaseInitialized => instance.firebaseInitialized;

        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            InitializeFirebase();
        }


        void OnDisable()
        {
            // After this point instance is null, so any static helper called later dereferences
            // null.
            instance = null;
        }

        // Handle initialization of the necessary firebase modules:
        void InitializeFirebase()
        {
            // Sends become possible once Start runs this, one step after Awake registered the
            // instance.
            firebaseInitialized = true;
        }

        #region Analytic
        /// <summary>
        /// Logs a wave event only for a sampled set of waves, and only when the manager is
        /// initialised.
        /// </summary>
        public static void PlayWave(int wave)
        {
            if (!instance.firebaseInitialized)
            {
                return;
            }

            // Waves that are not in this list produce no event.
            List<int> waveList = new List<int>();
            //list = range(1,16)
            if (wave <= 16)
            {
                // Every wave from 1 to 16 is included.
                for (int i = 1; i <= 16; i++)
                {
                    waveList.Add(i);
                }
            }
            else if (wave <= 33)
            {
                // Adds i only when it equals the running minWave, which then grows by 4, giving
                // 17, 21, 25, 29 and 33.
                var minWave = 17;
                // list = range(17,33,4)
                for (int i = 17; i <= 33; i++)
                {
                    if (minWave == i)
                    {
                        minWave += 4;
                        waveList.Add(i);
                    }
                }
            }
            else if (wave <= 75)
            {
                // Same stepping, by 6 from 34: 34, 40, 46, 52, 58, 64 and 70. 75 itself is not
                // included.
                var minWave = 34;
                // list = range(34,75,6)
                for (int i = 34; i <= 75; i++)
                {
                    if (minWave == i)
                    {
                        minWave += 6;
                        waveList.Add(i);
                    }
                }
            }

            // Waves above 75 leave the list empty, and zero or negative waves are never in the 1
            // to 16 list, so nothing is sent for them.
            if (waveList.Exists(i => i == wave))
            {
                string newWave = string.Empty;
                // Pads to three digits: 7 becomes "007" and 40 becomes "040". The list tops out at
                // 70, so one of these two branches always applies here.
                if (wave < 10)
                {
                    newWave = "00" + wave;
                }
                else if (wave < 100)
                {
                    newWave = "0" + wave;
                }

                // For example, wave 21 sends "Play_wave_021" and wave 22 sends nothing.
                instance.SendEvent(Event.PLAY_WAVE + newWave);
            }
        }

        /// <summary>
        /// This and the other single-event helpers share one shape: check the flag, then hand a
        /// fixed Event constant to SendEvent.
        /// </summary>
        public static void SinglePressUpgrade()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.SINGLE_PRESS_UPGRADE);
            }
        }

        /// <summary>
        /// Only the exact counts 5, 10 and 20 send an event; 7 or 15 fall through the switch
        /// silently.
        /// </summary>
        public static void UserHaveHero(int max_user)
        {
            switch (max_user)
            {
                case 5:
                    UserHave_5_Hero();
                    break;
                case 10:
                    UserHave_10_Hero();
                    break;
                case 20:
                    UserHave_20_Hero();
                    break;
            }
        }

        /// <summary>
        /// A null heroInfo is ignored. Otherwise only CurrentLevelUpgrade values of 10 to 50, in
        /// steps of 10, map to an event.
        /// </summary>
        public static void UserUpgadeHeroInfo(HeroInfo heroInfo)
        {
            if (heroInfo == null)
            {
                return;
            }

            switch (heroInfo.CurrentLevelUpgrade)
            {
                case 10:
                    UpgradeHero_ToLevel_10();
                    break;
                case 20:
                    UpgradeHero_ToLevel_20();
                    break;
                case 30:
                    UpgradeHero_ToLevel_30();
                    break;
                case 40:
                    UpgradeHero_ToLevel_40();
                    break;
                case 50:
                    UpgradeHero_ToLevel_50();
                    break;
            }
        }

        /// <summary>
        /// Maps MaxStar 1 to 5 onto the type A to E events; null and other star values log nothing.
        /// </summary>
        public static void BuyHero(HeroInfo heroInfo)
        {
            if (heroInfo == null)
            {
                return;
            }

            switch (heroInfo.MaxStar)
            {
                case 1:
                    BuyHero_1_Star();
                    break;
                case 2:
                    BuyHero_2_Star();
                    break;
                case 3:
                    BuyHero_3_Star();
                    break;
                case 4:
                    BuyHero_4_Star();
                    break;
                case 5:
                    BuyHero_5_Star();
                    break;
            }
        }

        /// <summary>
        /// Hero counts 1, 2 and 3 each have an event; any other count is ignored.
        /// </summary>
        public static void UserFightBattle(int count)
        {
            switch (count)
            {
                case 1:
                    PlayGameWith_1_Hero();
                    break;
                case 2:
                    PlayGameWith_2_Hero();
                    break;
                case 3:
                    PlayGameWith_3_Hero();
                    break;
            }
        }
        /// <summary>
        /// These dispatch targets are also public, so callers can send a hero-count event directly
        /// without going through UserHaveHero.
        /// </summary>
        public static void UserHave_5_Hero()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.USER_HAVE_5_HERO);
            }
        }

        public static void UserHave_10_Hero()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.USER_HAVE_10_HERO);
            }
        }

        public static void UserHave_20_Hero()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.USER_HAVE_20_HERO);
            }
        }


        public static void PlayGameWith_1_Hero()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAY_GAME_1_HERO);
            }
        }

        public static void PlayGameWith_2_Hero()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAY_GAME_2_HERO);
            }
        }

        public static void PlayGameWith_3_Hero()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAY_GAME_3_HERO);
            }
        }


        /// <summary>
        /// One helper per item type, each sending its own constant.
        /// </summary>
        public static void PlayerUseItem_Heal()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_USE_ITEM_HEAL);
            }
        }

        public static void PlayerUseItem_PowerUp()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_USE_ITEM_POWER_UP);
            }
        }

        public static void PlayerUseItem_Shield()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_USE_ITEM_SHIELD);
            }
        }

        public static void PlayerUseItem_Ice_Cold()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_USE_ITEM_ICE_COLD);
            }
        }

        /// <summary>
        /// Chest hits and chest claims are reported through separate helpers.
        /// </summary>
        public static void PlayerHit_ChestNormal()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_HIT_NORMAL_CHEST);
            }
        }
        public static void PlayerHit_ChestGold()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_HIT_GOLD_CHEST);
            }
        }
        public static void PlayerClaim_NormalChest()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_CLAIM_NORMAL_CHEST);
            }
        }
        public static void PlayerClaim_GoldChest()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_CLAIM_GOLD_CHEST);
            }
        }

        /// <summary>
        /// Reborn helpers are split by choice: ads, gold or closing the screen.
        /// </summary>
        public static void PlayerClickReborn_ByAds()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_REBORN_USE_ADS);
            }
        }

        public static void PlayerClickReborn_ByGold()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_REBORN_USE_GOLD);
            }
        }

        public static void PlayerClose_Reborn_Screen()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PLAYER_CLOSE_REBORN_SCREEN);
            }
        }
        /// <summary>
        /// Game over button helpers follow, one per button.
        /// </summary>
        public static void PressDoubleClaim_GameOver()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_DOUBLE_GAMEOVER);
            }
        }
        public static void PressHome_GameOver()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_HOME_GAMEOVER);
            }
        }
        public static void PressReplay_GameOver()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_REPLAY_GAMEOVER);
            }
        }
        public static void PressRate_GameOver()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_RATE_GAMEOVER);
            }
        }
        public static void PressUpgrade_GameOver()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_UPGRADE_GAMEOVER);
            }
        }
        public static void PressSellHero_Upgrade()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_SELL_HERO_UPGRADE);
            }
        }
        /// <summary>
        /// These fixed-level helpers are the targets of UserUpgadeHeroInfo and can also be called
        /// directly.
        /// </summary>
        public static void UpgradeHero_ToLevel_10()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.UPGRADE_HERO_TO_LEVEL_10);
            }
        }
        public static void UpgradeHero_ToLevel_20()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.UPGRADE_HERO_TO_LEVEL_20);
            }
        }
        public static void UpgradeHero_ToLevel_30()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.UPGRADE_HERO_TO_LEVEL_30);
            }
        }
        public static void UpgradeHero_ToLevel_40()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.UPGRADE_HERO_TO_LEVEL_40);
            }
        }
        public static void UpgradeHero_ToLevel_50()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.UPGRADE_HERO_TO_LEVEL_50);
            }
        }
        /// <summary>
        /// Main menu helpers follow.
        /// </summary>
        public static void PressHeroHall_FromMain()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_HERO_HALL_FROM_MAIN);
            }
        }
        public static void ShowShop()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.SHOW_SHOP_IN_GAME);
            }
        }
        public static void Press_Claim_DailyGift()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_CLAIM_DAILY_GIFT);
            }
        }
        public static void Press_ComboBundle()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_COMBO_BUNDLE);
            }
        }

        public static void Press_SinglePlay()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_SINGLE_PLAY);
            }
        }
        /// <summary>
        /// Purchase helpers are split by payment: gold, diamond or free.
        /// </summary>
        public static void Press_BuyHeroByGold()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_BUY_HERO_BY_GOLD);
            }
        }
        public static void Press_BuyHeroDiamond()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_BUY_HERO_BY_DIAMOND);
            }
        }
        public static void Press_BuyHeroFree()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_BUY_HERO_FREE);
            }
        }
        /// <summary>
        /// The star helpers are the targets of BuyHero's switch.
        /// </summary>
        public static void BuyHero_1_Star()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.BUY_HERO_MAX_1_STAR);
            }
        }
        public static void BuyHero_2_Star()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.BUY_HERO_MAX_2_STAR);
            }
        }
        public static void BuyHero_3_Star()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.BUY_HERO_MAX_3_STAR);
            }
        }

        public static void BuyHero_4_Star()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.BUY_HERO_MAX_4_STAR);
            }
        }
        public static void BuyHero_5_Star()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.BUY_HERO_MAX_5_STAR);
            }
        }
        public static void PressBuyHero_Gameover()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_BUY_HERO_GAMEOVER);
            }
        }

        /// <summary>
        /// Stage-clear reward helpers: the special reward here, the normal one below.
        /// </summary>
        public static void PressSpecialReward_NextStageDialog()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_CLICK_REWARD_SPECIAL_NEXT_STAGE_DIALOG);
            }
        }


        public static void PressNormalReward_NextStageDialog()
        {
            if (instance.firebaseInitialized)
            {
                instance.SendEvent(Event.PRESS_CLICK_REWARD_NORMAL_NEXT_STAGE_DIALOG);
            }
        }
        #endregion

        /// <summary>
        /// Starts LogEvent as a coroutine on this component's Update loop instead of logging
        /// immediately, so the call returns before the event is recorded.
        /// </summary>
        void SendEvent(string eventName)
        {
            this.StartBetterCoroutineLinked(LogEvent(eventName), UpdateLoop.Update);
        }

        IEnumerator LogEvent(string event_name)
        {
            // Waits until the end of the current frame before logging.
            yield return BetterCoroutines.WaitForEndOfFrame;


            // Logs the bare name with no parameters, so details such as the wave number travel
            // only inside the name.
            FirebaseAnalytics.LogEvent(event_name);
        }
    }
}
