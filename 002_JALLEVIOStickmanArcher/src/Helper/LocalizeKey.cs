/*
 * Maps game concepts such as heroes, items, dialogs, shop titles, settings, party skills and
 * passives to I2 Localization terms, and returns the translated text, often filled in with
 * string.Format or wrapped in rich-text color tags. Each nested class holds the term keys for one
 * area of the UI as private constants and exposes static properties or methods for them. Every
 * lookup goes through LocalizeKey.GetTranslation, and properties translate again on each read, so
 * callers get text for the current language without any caching. Some keys are built at run time
 * from a prefix plus a name or enum member.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Info;
using I2.Loc;
using System;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Helper
{
    public static class LocalizeKey
    {
        /// <summary>
        /// Single gateway to I2's LocalizationManager. All members below pass their term key
        /// through here, so the constant strings must match the term names in the localization
        /// source exactly as written.
        /// </summary>
        public static string GetTranslation(string text)
        {
            return LocalizationManager.GetTranslation(text);
        }

        /// <summary>
        /// Hero strings. Skill keys are built from a prefix and a hero property; the stat lines
        /// pair a translated label with a colored number.
        /// </summary>
        public class Hero
        {
            private const string HERO_LEVE_UPGRADE_KEY = "value_level_upgrade";
            private const string PROPERTY_MANA_REGEN_KEY = "title_property_mana_regen";
            private const string PROPERTY_ATTACK_KEY = "title_property_attack";
            private const string PROPERTY_HEATH_KEY = "title_property_heath";
            private const string PREFIX_DESC_SKILL_HERO_KEY = "des_skill_";
            private const string PREFIX_TITLE_SKILL_HERO_KEY = "title_skill_";

            /// <summary>
            /// The title key is "title_skill_" plus BaseName, while the description key below uses
            /// Name instead. Heroes with the same BaseName therefore share a title term even when
            /// their Name differs.
            /// </summary>
            public static string GetTitleSkillHero(HeroInfo heroInfo)
            {
                return LocalizeKey.GetTranslation(PREFIX_TITLE_SKILL_HERO_KEY + heroInfo.BaseName);
            }

            public static string GetDescSkilHero(HeroInfo heroInfo)
            {
                return LocalizeKey.GetTranslation(PREFIX_DESC_SKILL_HERO_KEY + heroInfo.Name);
            }

            /// <summary>
            /// The translated text is used as a format template: {0} gets CurrentLevelUpgrade and
            /// {1} is always 50 here. For example, level 3 fills the template with "3" and "50".
            /// </summary>
            public static string GetValueCurrentUpgradeHero(HeroInfo heroInfo)
            {
                string text = LocalizeKey.GetTranslation(HERO_LEVE_UPGRADE_KEY);
                return string.Format(text, heroInfo.CurrentLevelUpgrade, 50);
            }

            /// <summary>
            /// Same template as the overload above, but the caller supplies the maximum. For
            /// example, (3, 10) fills {0} with 3 and {1} with 10.
            /// </summary>
            public static string GetValueCurrentUpgradeHero(int currentLevel, int maxLevel)
            {
                string text = LocalizeKey.GetTranslation(HERO_LEVE_UPGRADE_KEY);
                return string.Format(text, currentLevel, maxLevel);
            }

            /// <summary>
            /// Returns the label, a space, then the value inside a green rich-text tag. For
            /// example, 12 gives "&lt;label&gt; &lt;color=#00FF21FF&gt;12&lt;/color&gt;".
            /// IncreaseAttack and IncreaseHeath build the same shape with their own keys.
            /// </summary>
            public static string IncreaseManaRegen(int value)
            {
                string text = string.Empty;
                text = LocalizeKey.GetTranslation(PROPERTY_MANA_REGEN_KEY);
                text = text + " <color=#00FF21FF>" + value + "</color>";
                return text;
            }

            public static string IncreaseAttack(int value)
            {
                string text = string.Empty;
                text = LocalizeKey.GetTranslation(PROPERTY_ATTACK_KEY);
                text = text + " <color=#00FF21FF>" + value + "</color>";
                return text;
            }

            public static string IncreaseHeath(int value)
            {
                string text = string.Empty;
                text = LocalizeKey.GetTranslation(PROPERTY_HEATH_KEY);
                text = text + " <color=#00FF21FF>" + value + "</color>";
                return text;
            }
        }

        /// <summary>
        /// Strings shared across screens, such as currency labels, shortage messages and item
        /// descriptions.
        /// </summary>
        public class Common
        {
            private const string MESSAGE_FEATURE_IMPROVING_KEY = "message_feature_improving";

            private const string MESSAGE_NOT_ENOUGH_GOLD_KEY = "message_not_enough_gold";

            private const string MESSAGE_NOT_ENOUGH_GEM_KEY = "message_not_enough_diamond";

            private const string GAME_NEEDED_ONE_HERO = "game_needed_one_hero";

            private const string PREFIX_DESC_ITEM = "desc_";

            private const string GOLD_KEY = "label_gold";

            private const string DIAMOND_KEY = "label_diamond";

            private const string LABEL_QUANLITY_KEY = "label_quanlity";

            private const string LABEL_UNLOCK_MAP = "title_unlock_new_map";

            public static string MessageNotEnoughGem
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_NOT_ENOUGH_GEM_KEY); }
            }

            public static string MessageFeatureImproving
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_FEATURE_IMPROVING_KEY); }
            }

            public static string MessageNotEnoughGold
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_NOT_ENOUGH_GOLD_KEY); }
            }

            public static string Quanlity
            {
                get { return LocalizeKey.GetTranslation(LABEL_QUANLITY_KEY); }
            }

            public static string GameNeedOneHero
            {
                get { return LocalizeKey.GetTranslation(GAME_NEEDED_ONE_HERO); }
            }

            /// <summary>
            /// The key is "desc_" plus the item's Name, so every item needs a matching term under
            /// that exact name.
            /// </summary>
            public static string GetDescriptionItem(Data.Base.BaseItems baseItems)
            {
                string keyLocalize = PREFIX_DESC_ITEM + baseItems.Name;
                return LocalizeKey.GetTranslation(keyLocalize);
            }

            public static string Gold
            {
                get { return LocalizeKey.GetTranslation(GOLD_KEY); }
            }

            public static string Diamond
            {
                get { return LocalizeKey.GetTranslation(DIAMOND_KEY); }
            }

            /// <summary>
            /// Returns the whole unlock-map title, not a bare map name. The template's {0} is
            /// filled with the name that GameHelper.GetMapName gives for the id.
            /// </summary>
            public static string GetMapName(int id)
            {
                string key = LocalizeKey.GetTranslation(LABEL_UNLOCK_MAP);
                return string.Format(key, GameHelper.GetMapName(id));
            }
        }

        /// <summary>
        /// Titles and messages for the quit dialogs and the inventory-slot purchase dialog.
        /// </summary>
        public class ExitDialog
        {
            private const string MESSAGE_EXIT_GAME_KEY = "message_quit_game";

            private const string TITLE_EXIT_MAIN_UI_KEY = "title_exit_game";

            private const string TITLE_EXIT_BATTLE_KEY = "title_exit_battle";

            private const string MESSAGE_EXIT_BATTLE_KEY = "message_quit_battle";

            private const string TITLE_INCREASE_SLOT_INVENTORY_KEY = "title_increase_slot_inventory";

            private const string MESSAGE_INCREASE_SLOT_INVENTORY_KEY = "message_increase_slot_inventory";

            private const string MESSAGE_ADDED_SLOT_INVENTORY_SUCCESS_KEY = "message_added_slot_inventory_success";

            public static string TitleIncreaseSlotInventory
            {
                get { return LocalizeKey.GetTranslation(TITLE_INCREASE_SLOT_INVENTORY_KEY); }
            }

            /// <summary>
            /// countAdded fills {0} of the translated template. For example, 5 turns a template
            /// like "Add {0} slots?" into "Add 5 slots?".
            /// </summary>
            public static string MessageIncreaseSlotInventory(int countAdded)
            {
                string key = LocalizeKey.GetTranslation(MESSAGE_INCREASE_SLOT_INVENTORY_KEY);
                return string.Format(key, countAdded);
            }
            /// <summary>
            /// Same filling as above, using the success-message template.
            /// </summary>
            public static string MessageIncreaseSlotInventorySuccess(int countAdded)
            {
                string key = LocalizeKey.GetTranslation(MESSAGE_ADDED_SLOT_INVENTORY_SUCCESS_KEY);
                return string.Format(key, countAdded);
            }


            public static string TitleExitGame
            {
                get { return LocalizeKey.GetTranslation(TITLE_EXIT_MAIN_UI_KEY); }
            }

            public static string TitleExitBattle
            {
                get { return LocalizeKey.GetTranslation(TITLE_EXIT_BATTLE_KEY); }
            }

            public static string MessageExitBattle
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_EXIT_BATTLE_KEY); }
            }

            public static string MessageExitGame
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_EXIT_GAME_KEY); }
            }
        }

        /// <summary>
        /// Titles for the shop tabs and the best-value badge.
        /// </summary>
        public class ShopScreen
        {
            private const string TITLE_SHOP_COIN_KEY = "title_coin_shop";

            private const string TITLE_SHOP_BUNDLE_KEY = "title_shop_bundle";

            private const string TITLE_SHOP_GEM_KEY = "title_shop_diamond";

            private const string TITLE_SHOP_BEST_VALUE = "title_shop_best_value";

            public static string TitleShopCoin
            {
                get { return LocalizeKey.GetTranslation(TITLE_SHOP_COIN_KEY); }
            }

            public static string TitleShopBundle
            {
                get { return LocalizeKey.GetTranslation(TITLE_SHOP_BUNDLE_KEY); }
            }

            public static string TitleShopGem
            {
                get { return LocalizeKey.GetTranslation(TITLE_SHOP_GEM_KEY); }
            }

            /// <summary>
            /// The float is formatted by string.Format with the current culture, so the decimal
            /// separator in the result follows the device's culture settings.
            /// </summary>
            public static string TitleShopBestValue(float _value)
            {
                string key = LocalizeKey.GetTranslation(TITLE_SHOP_BEST_VALUE);
                return string.Format(key, _value);
            }
        }

        /// <summary>
        /// Strings for buying and selling heroes and for the full-inventory notice.
        /// </summary>
        public class BuyHero
        {
            private const string MESSAGE_BUY_HERO_SUCCESS = "message_buy_hero_success";

            private const string FULL_INVENTORY = "message_full_inventory";

            private const string TITLE_SELL_HERO = "title_sell_hero";

            private const string CONTENT_SELL_HERO = "content_sell_hero";

            private const string MESSAGE_SELL_HERO_SUCCESS = "mesage_sell_hero_success";

            public static string FullInventory
            {
                get { return LocalizeKey.GetTranslation(FULL_INVENTORY); }
            }

            public static string TitleSellHero
            {
                get { return LocalizeKey.GetTranslation(TITLE_SELL_HERO); }
            }

            public static string ContentSellHero
            {
                get { return LocalizeKey.GetTranslation(CONTENT_SELL_HERO); }
            }

            public static string MessageSellHeroSuccess
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_SELL_HERO_SUCCESS); }
            }

            /// <summary>
            /// name fills {0} and level fills {1} of the success template.
            /// </summary>
            public static string MessageBuyHeroSuccess(string name, int level)
            {
                string key = LocalizeKey.GetTranslation(MESSAGE_BUY_HERO_SUCCESS);
                return string.Format(key, name, level);
            }
        }

        /// <summary>
        /// Labels for the sound and music toggles. Each one depends on the player's current setting
        /// at the moment of the call.
        /// </summary>
        public class Settings
        {
            private const string TITLE_MUSIC_ON_KEY = "title_musin_on";

            private const string TITLE_MUSIC_OFF_KEY = "title_music_off";

            private const string TITLE_SOUND_OFF_KEY = "title_sound_off";

            private const string TITLE_SOUND_ON_KEY = "title_sound_on";

            /// <summary>
            /// Reads SoundOn from the Player singleton on every call and picks the "on" or "off"
            /// key to match. The label must be fetched again after the setting changes.
            /// </summary>
            public static string GetTilteSoundSetting()
            {
                if (Data.Player.Instance.SoundOn)
                {
                    return LocalizeKey.GetTranslation(TITLE_SOUND_ON_KEY);
                }
                else
                {
                    return LocalizeKey.GetTranslation(TITLE_SOUND_OFF_KEY);
                }
            }

            /// <summary>
            /// Same pattern as the sound label, driven by MusicOn.
            /// </summary>
            public static string GetTitleMusicSetting()
            {
                if (Data.Player.Instance.MusicOn)
                {
                    return LocalizeKey.GetTranslation(TITLE_MUSIC_ON_KEY);
                }
                else
                {
                    return LocalizeKey.GetTranslation(TITLE_MUSIC_OFF_KEY);
                }
            }
        }

        /// <summary>
        /// Party selection strings: slot unlock level, party size checks and the leader and skill
        /// notices.
        /// </summary>
        public class SinglePlayScreen
        {
            private const string LEVEL_UNLOCK_KEY = "title_unlock_slot";

            private const string PARTY_FULL_MEMBER_KEY = "party_full_member";

            private const string PARTY_IS_ZERO_MEMBER_KEY = "party_not_member";

            private const string TITLE_NOT_LEADER = "title_party_not_leader";

            private const string TITLE_COUNT_HERO_PARTY_KEY = "title_select_count_hero";

            private const string NOTICE_NOT_SKILL_PARTY_KEY = "notice_party_not_skill";

            /// <summary>
            /// level fills {0} of the slot-unlock template.
            /// </summary>
            public static string UnlockLevel(int level)
            {
                string key = LocalizeKey.GetTranslation(LEVEL_UNLOCK_KEY);
                return string.Format(key, level);
            }

            public static string PartyNotLeader
            {
                get { return LocalizeKey.GetTranslation(TITLE_NOT_LEADER); }
            }

            public static string PartyFull
            {
                get { return LocalizeKey.GetTranslation(PARTY_FULL_MEMBER_KEY); }
            }

            public static string PartyZeroMember
            {
                get { return LocalizeKey.GetTranslation(PARTY_IS_ZERO_MEMBER_KEY); }
            }

            /// <summary>
            /// Not localized: this only joins the two numbers with a slash. For example, (2, 4)
            /// gives "2/4".
            /// </summary>
            public static string GetCountCurrentHeroParty(int current, int max)
            {
                return string.Format("{0}/{1}", current, max);
            }


            public static string NoticeNotSkillParty
            {
                get { return LocalizeKey.GetTranslation(NOTICE_NOT_SKILL_PARTY_KEY); }
            }
        }

        public class AlertDialog
        {
            private const string MESSAGE_NOT_TIME_GET_REWARD_KEY = "message_not_receive_dailygift";
            private const string CONNECT_INTERNET_AGAIN_KEY = "desc_connect_network_again";

            private const string TITLE_ERROR_KEY = "title_error_alert";

            public static string NotEnoughTimeGetReward
            {
                get { return LocalizeKey.GetTranslation(MESSAGE_NOT_TIME_GET_REWARD_KEY); }
            }

            public static string ConnectInternetAgain
            {
                get { return LocalizeKey.GetTranslation(CONNECT_INTERNET_AGAIN_KEY); }
            }

            public static string TitleError
            {
                get { return LocalizeKey.GetTranslation(TITLE_ERROR_KEY); }
            }
        }

        /// <summary>
        /// Battle HUD strings.
        /// </summary>
        public class Battle
        {
            private const string HIGHEST_WAVE_KEY = "label_high_wave";

            /// <summary>
            /// Not translated: the "WAVE:" prefix is fixed text, and the wave number sits inside a
            /// yellow rich-text tag. For example, 7 gives "WAVE:
            /// &lt;color=#f8ea35&gt;7&lt;/color&gt;".
            /// </summary>
            public static string CurrentWaveBattle(int wave)
            {
                return string.Format("WAVE: <color=#f8ea35>{0}</color>", wave);
            }

            /// <summary>
            /// wave fills {0} of the highest-wave template.
            /// </summary>
            public static string HighestWave(int wave)
            {
                string key = LocalizeKey.GetTranslation(HIGHEST_WAVE_KEY);
                return string.Format(key, wave);
            }
        }

        /// <summary>
        /// Strings for party skills. Only Rain_Arrows has keys, so any other SkillParty value
        /// throws NotSupportedException.
        /// </summary>
        public class SkillParty
        {
            private const string TITLE_RAIN_ARROWS_KEY = "rain_arrow_title_name";

            private const string DESC_RAIN_ARROWS_KEY = "rain_arrow_desc";

            public static string GetTitleSkillParty(Data.Constant.SkillParty skillParty)
            {
                if (skillParty == Data.Constant.SkillParty.Rain_Arrows)
                {
                    return LocalizeKey.GetTranslation(TITLE_RAIN_ARROWS_KEY);
                }

                throw new NotSupportedException("not supported type " + skillParty);
            }

            /// <summary>
            /// The star count picks the number passed to the Rain_Arrows template: 0 gives 5, 1
            /// gives 9 and 2 gives 15. Any other star keeps the initial 5, so star 3 also gives 5.
            /// Other skill types throw.
            /// </summary>
            public static string GetDescSkillParty(Data.Constant.SkillParty skillParty, int star)
            {
                if (skillParty == Data.Constant.SkillParty.Rain_Arrows)
                {
                    int enemyMax = 5;
                    if (star == 0)
                    {
                        enemyMax = 5;
                    }
                    else if (star == 1)
                    {
                        enemyMax = 9;
                    }
                    else if (star == 2)
                    {
                        enemyMax = 15;
                    }
                    return string.Format(LocalizeKey.GetTranslation(DESC_RAIN_ARROWS_KEY), enemyMax);
                }

                throw new NotSupportedException("not supported type " + skillParty);
            }
        }

        /// <summary>
        /// Passive-skill strings, keyed by PassiveEnum member names.
        /// </summary>
        public class PassiveHero
        {
            private const string PREFIX_TITLE_PASSIVE_KEY = "title_passive_";

            private const string PREFIX_DESC_PASSIVE_KEY = "desc_passive_";

            /// <summary>
            /// The key is "title_passive_" plus the enum member's name from ToString. For example,
            /// Increase_Heath gives "title_passive_Increase_Heath", so renaming an enum member
            /// changes the term it looks up.
            /// </summary>
            public static string GetTiltePassiveHero(Data.Constant.PassiveEnum passiveEnum)
            {
                return LocalizeKey.GetTranslation(PREFIX_TITLE_PASSIVE_KEY + passiveEnum.ToString());
            }

            /// <summary>
            /// Looks up the description template first, then fills it with numbers chosen by the
            /// passive and the hero's Name. If a hero's Name is not listed under a handled passive,
            /// the template comes back unformatted, placeholders included. A passive with no case
            /// throws, even though the title method above accepts any value.
            /// </summary>
            public static string GetDescriptionPasiveHero(Data.Constant.PassiveEnum passiveEnum, HeroInfo heroInfo)
            {
                string descriptionPassive = LocalizeKey.GetTranslation(PREFIX_DESC_PASSIVE_KEY + passiveEnum.ToString());
                switch (passiveEnum)
                {
                    // A single argument per hero. For example, green_arrow_4 and green_arrow_5
                    // both fill {0} with 3.
                    case Data.Constant.PassiveEnum.Increase_Mana_Regen:
                        if (heroInfo.Name == "green_arrow_2")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 1);
                        }
                        else if (heroInfo.Name == "green_arrow_3")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 2);
                        }
                        else if (heroInfo.Name == "green_arrow_4")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 3);
                        }
                        else if (heroInfo.Name == "green_arrow_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 3);
                        }
                        break;

                    // Two arguments: {0} takes 10 or 20 depending on the hero, and {1} takes 5 for
                    // both.
                    case Data.Constant.PassiveEnum.Ice_Cold_Target_Follow_Percent:
                        if (heroInfo.Name == "green_arrow_4")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 10, 5);
                        }
                        else if (heroInfo.Name == "green_arrow_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 20, 5);
                        }
                        break;

                    case Data.Constant.PassiveEnum.Increase_Mana_Regen_Follow_HeadShot:
                        if (heroInfo.Name == "green_arrow_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 30);
                        }
                        break;
                    // Each harley_quinn rank from 2 to 5 raises the single value by 5, from 10 up
                    // to 25.
                    case Data.Constant.PassiveEnum.Increase_Heath:
                        if (heroInfo.Name == "harley_quinn_2")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 10);
                        }
                        else if (heroInfo.Name == "harley_quinn_3")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 15);
                        }
                        else if (heroInfo.Name == "harley_quinn_4")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 20);
                        }
                        else if (heroInfo.Name == "harley_quinn_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 25);
                        }
                        break;
                    // Two arguments per hero. For example, harley_quinn_5 fills {0} with 80 and
                    // {1} with 15.
                    case Data.Constant.PassiveEnum.Increase_Mana_After_Receive_Damage:
                        if (heroInfo.Name == "harley_quinn_4")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 70, 10);
                        }
                        else if (heroInfo.Name == "harley_quinn_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 80, 15);
                        }
                        break;

                    // Shared by harley_quinn_5 and the batman ranks. For the batman ranks {0}
                    // stays 100 while {1} drops from 70 to 50 across ranks 2 to 5.
                    case Data.Constant.PassiveEnum.Increase_Attack_When_Heath_Below_Percent:
                        if (heroInfo.Name == "harley_quinn_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 50, 50);
                        }
                        else if (heroInfo.Name == "batman_2")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 100, 70);
                        }
                        else if (heroInfo.Name == "batman_3")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 100, 65);
                        }
                        else if (heroInfo.Name == "batman_4")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 100, 60);
                        }
                        else if (heroInfo.Name == "batman_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 100, 50);
                        }
                        break;

                    // These values are fractional (0.25, 0.5), so the current culture decides
                    // their decimal separator in the text.
                    case Data.Constant.PassiveEnum.Buff_HP_Second:
                        if (heroInfo.Name == "batman_3")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 0.25);
                        }
                        else if (heroInfo.Name == "batman_4")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 0.5);
                        }
                        else if (heroInfo.Name == "batman_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 1);
                        }
                        break;
                    case Data.Constant.PassiveEnum.Increase_Heath_After_Head_Shot:
                        if (heroInfo.Name == "batman_5")
                        {
                            descriptionPassive = string.Format(descriptionPassive, 10);
                        }
                        break;
                    // Any passive without a case ends up here and throws, so new PassiveEnum
                    // members need a case before their description can be shown.
                    default:
                        throw new NotSupportedException("not supported type " + passiveEnum);
                }

                return descriptionPassive;

            }
        }
    }
}
