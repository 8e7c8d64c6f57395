/*
 * Holds the Firebase Analytics event names as string constants, grouped by screen: waves,
 * upgrades, battle, game over, hero upgrade, main menu, hero purchase and stage clear.
 * FireBaseManager passes these names unchanged to its send path. For waves, it builds the name by
 * appending a three-digit wave number to the PLAY_WAVE prefix.
 */
namespace JALLEVIO.StickmanArcher.Firebase
{
    /// <summary>
    /// PLAY_WAVE is only a prefix: PlayWave appends a zero-padded wave, so wave 21 is logged as
    /// "Play_wave_021".
    /// </summary>
    public class Event
    {
        //Wave
        public const string PLAY_WAVE = "Play_wave_";


        #region Upgrade
        //Press upgrade 
        public const string SINGLE_PRESS_UPGRADE = "Single_press_upgrade";

        //Có 5 hero
        public const string USER_HAVE_5_HERO = "User_have_5_hero";
        //Có 10 hero
        public const string USER_HAVE_10_HERO = "User_have_10_hero";
        //Có 20 hero
        public const string USER_HAVE_20_HERO = "User_have_20_hero";
        #endregion

        #region Battle
        //So hero xuat hien trong the gameplay
        public const string PLAY_GAME_1_HERO = "Gameplay_play_1_hero";
        /// <summary>
        /// UserFightBattle picks one of these three by hero count; counts other than 1 to 3 send
        /// nothing.
        /// </summary>
        public const string PLAY_GAME_2_HERO = "Gameplay_play_2_hero";
        public const string PLAY_GAME_3_HERO = "Gameplay_play_3_hero";


        //Các item thuong su dung
        public const string PLAYER_USE_ITEM_HEAL = "Gameplay_use_item_heal";
        /// <summary>
        /// Each item-use name has its own no-argument helper in FireBaseManager that sends it
        /// unchanged.
        /// </summary>
        public const string PLAYER_USE_ITEM_POWER_UP = "Gameplay_use_item_powerup";
        public const string PLAYER_USE_ITEM_SHIELD = "Gameplay_use_item_shield";
        public const string PLAYER_USE_ITEM_ICE_COLD = "Gameplay_use_item_ice";

        //player bắn chest
        public const string PLAYER_HIT_NORMAL_CHEST = "Gameplay_hit_normal_chest";
        /// <summary>
        /// The hit events and the claim events below are separate names, so hitting a chest and
        /// claiming its contents are logged independently.
        /// </summary>
        public const string PLAYER_HIT_GOLD_CHEST = "Gameplay_hit_gold_chest";
        //player claim vật phẩm từ chest
        public const string PLAYER_CLAIM_NORMAL_CHEST = "Gameplay_claim_normal_chest";
        public const string PLAYER_CLAIM_GOLD_CHEST = "Gameplay_claim_gold_chest";

        //player click reborn

        public const string PLAYER_REBORN_USE_ADS = "Gameplay_press_rebornAds";
        /// <summary>
        /// The two reborn choices and closing the reborn screen are three distinct names, one per
        /// button.
        /// </summary>
        public const string PLAYER_REBORN_USE_GOLD = "Gameplay_press_rebornGold";

        public const string PLAYER_CLOSE_REBORN_SCREEN = "Gameplay_press_rebornClose";
        #endregion

        #region Game Over
        /// <summary>
        /// Game over button names all share the "Gameover_press_" prefix and differ only in the
        /// suffix.
        /// </summary>
        public const string PRESS_DOUBLE_GAMEOVER = "Gameover_press_double";
        public const string PRESS_HOME_GAMEOVER = "Gameover_press_home";
        public const string PRESS_REPLAY_GAMEOVER = "Gameover_press_replay";
        public const string PRESS_RATE_GAMEOVER = "Gameover_press_rate";
        public const string PRESS_UPGRADE_GAMEOVER = "Gameover_press_update";
        #endregion

        #region UPGRADE HERO
        public const string PRESS_SELL_HERO_UPGRADE = "Upgrade_press_sell";

        //Upgrade hero lên các level cao
        public const string UPGRADE_HERO_TO_LEVEL_10 = "Upgrade_hero_lv_10";
        /// <summary>
        /// UserUpgadeHeroInfo sends one of these only when the level equals 10, 20, 30, 40 or 50
        /// exactly, so a hero at level 25 logs nothing.
        /// </summary>
        public const string UPGRADE_HERO_TO_LEVEL_20 = "Upgrade_hero_lv_20";
        public const string UPGRADE_HERO_TO_LEVEL_30 = "Upgrade_hero_lv_30";
        public const string UPGRADE_HERO_TO_LEVEL_40 = "Upgrade_hero_lv_40";
        public const string UPGRADE_HERO_TO_LEVEL_50 = "Upgrade_hero_lv_50";
        #endregion




        #region At MAIN_SCENE

        public const string PRESS_HERO_HALL_FROM_MAIN = "Main_press_herohall";

        //Show shop với item nào đó
        public const string SHOW_SHOP_IN_GAME = "Main_press_shop";
        //Press vào combo Event
        public const string PRESS_CLAIM_DAILY_GIFT = "Main_press_dailygift";
        /// <summary>
        /// Main menu names share the "Main_press_" prefix.
        /// </summary>
        public const string PRESS_COMBO_BUNDLE = "Main_press_combo";
        public const string PRESS_SINGLE_PLAY = "Main_press_single";
        #endregion

        #region BUY HERO
        //Press bạn hero tại shop
        public const string PRESS_BUY_HERO_BY_GOLD = "Buyhero_press_buyGold";
        //Press bạn hero tại shop bằng kim cuong
        public const string PRESS_BUY_HERO_BY_DIAMOND = "Buyhero_press_buyDiamond";

        public const string PRESS_BUY_HERO_FREE = "Buyhero_press_buyFree";

        //Hero ban lan luot tu 1 sao cho tới 5sao
        public const string BUY_HERO_MAX_1_STAR = "Buy_hero_type_A";
        /// <summary>
        /// BuyHero maps MaxStar 1 to 5 onto the letter suffixes A to E, so MaxStar 3 sends
        /// "Buy_hero_type_C".
        /// </summary>
        public const string BUY_HERO_MAX_2_STAR = "Buy_hero_type_B";
        public const string BUY_HERO_MAX_3_STAR = "Buy_hero_type_C";
        public const string BUY_HERO_MAX_4_STAR = "Buy_hero_type_D";
        public const string BUY_HERO_MAX_5_STAR = "Buy_hero_type_E";
        /// <summary>
        /// This name uses the "Gameover_" prefix even though it is grouped with the purchase
        /// events.
        /// </summary>
        public const string PRESS_BUY_HERO_GAMEOVER = "Gameover_press_buy";
        #endregion  



        #region BONUS STAGE
        /// <summary>
        /// The two stage-clear names tell the special reward apart from the x2 reward.
        /// </summary>
        public const string PRESS_CLICK_REWARD_SPECIAL_NEXT_STAGE_DIALOG = "Stageclear_claim_gift";
        public const string PRESS_CLICK_REWARD_NORMAL_NEXT_STAGE_DIALOG = "Stageclear_claim_x2";
        #endregion

    }
}
