/*
 * A struct with only const and static members, so it is read as Constant.X and an instance carries
 * no data. It gathers tuning numbers, save keys, layer, tag and scene names, and the game's enums.
 * The static lists are mutable shared fields, so a change made by any caller is seen everywhere
 * for the rest of the run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public struct Constant
    {
        public const int GOLD_BUY_HERO = 1000;
        public const int MAX_LEVEL_UPGRADE_HERO = 50;
        public const int GEM_BUY_HERO = 100;

        public const float TIME_VALUE_USE_ITEM_ICE_COLD = 5f;
        public const float TIME_VALUE_USE_ITEM_SHIELD = 5f;

        /// <summary>
        /// Each purchase costs 50 gems and adds 5 slots.
        /// </summary>
        public const int GEM_BUY_SLOT_IN_INVENTORY = 50;
        public const int COUNT_SLOT_INVENTORY_ADDED_WHEN_BUY = 5;

        public const int GEM_RATE = 100;
        /// <summary>
        /// Gold per kill rises by tier: 25, 35, 60, 100 and 165 for monsters A to E.
        /// </summary>
        public const int GOLD_KILL_MONSTER_A = 25;
        public const int GOLD_KILL_MONSTER_B = 35;
        public const int GOLD_KILL_MONSTER_C = 60;
        public const int GOLD_KILL_MONSTER_D = 100;
        public const int GOLD_KILL_MONSTER_E = 165;

        public const int WAVE_TUTORIAL_RECEIVE_ITEM = 10;

        /// <summary>
        /// These strings are storage keys. Renaming one leaves existing saved values under the old
        /// key, out of reach.
        /// </summary>
        public const string PREF_COUNT_SHOW_ADS_FULL_GAMEOVER = "count_show_ads_full_gameover";
        public const string PREF_COUNT_SHOW_ADS_FULL_BATTLE_SETTING = "count_show_ads_full_battlesetting";
        public const string PREF_LIST_HERO_INFO = "pref_list_hero_info";
        public const string PREF_LIST_ITEM_INFO = "pref_list_item_info";
        public const string PREF_PARTY_PLAYER = "pref_party_player";
        public const string PREF_HERO_CONTROLLER = "pref_hero_controller";
        public const string PREF_PLAYER_GOLD = "pref_player_gold";
        public const string PREF_PLAYER_GEM = "pref_player_gem";
        public const string PREF_PLAYER_CURRENT_WAVE = "pref_player_current_wave";
        public const string PREF_PLAYER_SLOT_HERO = "pref_player_slot_hero";


        public const string LAYER_LEFT_SIDE = "left_side";
        public const string LAYER_RIGHT_SIDE = "right_side";
        public const string LAYER_ITEMS = "items";


        public const string UPGRADE_HERO_VIEW = "upgrade_view";
        public const string BUY_HERO_VIEW = "buy_view";

        public const string CATEGORY_ELEMENT = "StickMan Archer";
        public const string GAMEOVER_DIALOG = "Game Over Dialog";
        public const string WINNER_DIALOG = "Winner Dialog";

        public const string LAYER_UI_DIALOG = "UIDialogs";

        public const string UI_SCENE = "UI";
        public const string BATTLE_SCENE = "Battle";
        public const string GAME_START_SCENE = "GameStart";

        public static List<string> BaseNameHero = new List<string>
        {
            "green_arrow", "harley_quinn", "batman"
        };

        /// <summary>
        /// Nine slots in three rows of three. Within a row, x goes -2.5, -7, -10.97; the rows sit
        /// at y 5.7, 12.1 and 18.3. So index 4 is (-7, 12.1).
        /// </summary>
        public static List<UnityEngine.Vector2> POSITION_SLOT_PARTY = new List<UnityEngine.Vector2>
        {
            new UnityEngine.Vector2(-2.5f, 5.7f),
            new UnityEngine.Vector2(-7, 5.7f),
            new UnityEngine.Vector2(-10.97f, 5.7f),

            new UnityEngine.Vector2(-2.5f, 12.1f),
            new UnityEngine.Vector2(-7, 12.1f),
            new UnityEngine.Vector2(-10.97f, 12.1f),

            new UnityEngine.Vector2(-2.5f, 18.3f),
            new UnityEngine.Vector2(-7, 18.3f),
            new UnityEngine.Vector2(-10.97f, 18.3f),
        };

        /// <summary>
        /// Ten wave numbers, spaced by 10 up to 61 and then by 5 up to 81.
        /// </summary>
        public static List<int> LIST_CHECK_POINT = new List<int>
        {
            11,21,31,41,51,61,66,71,76,81
        };


        /// <summary>
        /// The three distances are spaced 4 units apart: 2.8, 6.8 and 10.8.
        /// </summary>
        public const float BEHIND_PARTY_DISTANCE_SCREEN = 2.8f;
        public const float MIDLE_PARTY_DISTANCE_SCREEN = 6.8f;
        public const float FRONT_PARTY_DISTANCE_SCREEN = 10.8f;


        public const float DISTANCE_TOP_SCREEN = 5f;
        public const float DISTANCE_BOTTOM_SCREEN = 2f;


        /// <summary>
        /// Speeds are not ordered by distance: the middle layer is slowest at 0.5 and the behind
        /// layer fastest at 2.
        /// </summary>
        public const float SPEED_MOVE_GROUND_BEHIND = 2;
        public const float SPEED_MOVE_GROUND_MIDLE = 0.5f;
        public const float SPEED_MOVE_GROUND_FRONT = 1.5f;


        public const string GROUND_OBJECT_TAG = "Ground";
        public const string PROJECTILE_OBJECT_TAG = "Projectile";
        public const string EXPLODER_TAG = "Exploder2D";
        public const string CHARACTER_HEAD_TAG = "Character_head";
        public const string CHARACTER_BODY_TAG = "Character_body";
        public const string CHARACTER_DIFFERENT_TAG = "Character_different";
        public const string ITEMS_TAG = "Items";
        public const string EFFECT_DEFENSE_TAG = "Defense";
        public const string OBSTACE_TAG = "Obstace";
        public const string PROJECTILE_SUNSHINE_TAG = "projectile_sunshine";


        public enum GroundNPC
        {
            NPC,
            Boss
        }

        public enum ItemTargetType
        {
            None = 0,
            Character = 1,
            Party = 2
        }

        /// <summary>
        /// flag item: each value except 0 is a single bit.
        /// </summary>
        public enum ItemType
        {
            /// <summary>
            /// Because this member is 0, a mask test with &amp; can never detect it; check it with
            /// equality instead.
            /// </summary>
            PowerUp_Character = 0,
            Buff_Hp_Party = 1,
            Defense_Party = 2,
            Ice_Cold_Party = 4,
            Boom_Character = 8,
            Reward = 16,
            Sunshine = 32
        }

        public enum AiType
        {
            Type_1 = 0,
            Type_2 = 1,
            Type_3 = 2,
            Type_4 = 3,
            Type_5 = 4,
        }

        public enum NpcType
        {
            /// <summary>
            /// Values are explicit and non-contiguous (0, 1, 2, 4, 16, 65536). Looping from 0 to 5
            /// does not yield the members; use Enum.GetValues.
            /// </summary>
            A = 0,
            Boss = 1,
            B = 2,
            C = 4,
            D = 16,
            E = 65536,
        }

        public enum MidleStoneType
        {
            None = 0,
            Wood_1 = 1,
            Wood_2 = 2,
            Wood_3 = 3,
        }

        public enum PassiveEnum
        {
            Increase_Mana_Regen,
            Ice_Cold_Target_Follow_Percent,
            Increase_Mana_Regen_Follow_HeadShot,
            Increase_Heath,
            Increase_Mana_After_Receive_Damage,
            Increase_Attack_When_Heath_Below_Percent,
            Buff_HP_Second,
            /// <summary>
            /// Set to 8, so the earlier members run from 0 to 6 and the value 7 has no member.
            /// </summary>
            Increase_Heath_After_Head_Shot = 8,

        }

        public enum SkillParty
        {
            None,
            Rain_Arrows
        }
    }
}
