/*
 * Six properties on a singleton created on first use each map to their own ObscuredPrefs key,
 * reading through Get and writing through Set, so callers record a tutorial as done just by
 * assigning its property.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace JALLEVIO.StickmanArcher.Tutorials
{
    /// <summary>
    /// The "tutorial done" flags. Each is false until its tutorial sets it, and is kept in the
    /// prefs across starts like the game's other flags.
    /// </summary>
    public class TutorialManager
    {
        private static TutorialManager instance;

        /// <summary>
        /// Created on first access; it holds no state of its own, so every read goes to the prefs.
        /// </summary>
        public static TutorialManager Instance => instance ?? (instance = new TutorialManager());

        /// <summary>
        /// Renaming a key string makes stored players read false again, replaying that tutorial.
        /// </summary>
        public bool IsHandMoveCharacter
        {
            get => Get("tutorial_hand_move_character");
            set => Set("tutorial_hand_move_character", value);
        }

        public bool IsReceiveItemInBattle
        {
            get => Get("tutorial_receive_item_in_battle");
            set => Set("tutorial_receive_item_in_battle", value);
        }

        public bool IsActiveSkillParty
        {
            get => Get("tutorial_active_skill_party");
            set => Set("tutorial_active_skill_party", value);
        }

        public bool IsShowSkillParty
        {
            get => Get("tutorial_show_skill_party");
            set => Set("tutorial_show_skill_party", value);
        }

        public bool IsBuyHero
        {
            get => Get("tutorial_buy_hero");
            set => Set("tutorial_buy_hero", value);
        }

        public bool IsShowBuyHeroGameOver
        {
            get => Get("tutorial_show_buy_hero_game_over");
            set => Set("tutorial_show_buy_hero_game_over", value);
        }

        private static bool Get(string key)
        {
            return ObscuredPrefs.GetBool(key, false);
        }

        /// <summary>
        /// Saving at once keeps the flag even if the app stops before the prefs are otherwise
        /// written.
        /// </summary>
        private static void Set(string key, bool value)
        {
            ObscuredPrefs.SetBool(key, value);
            ObscuredPrefs.Save();
        }
    }
}
