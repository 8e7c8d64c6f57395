/*
 * Holds the player's currencies, progress, heroes, items and party in one process-wide instance
 * and mirrors most of it into ObscuredPrefs. Instance stays null until Init runs or a Player is
 * constructed. Init builds the instance from the config asset in debug mode, seeds prefs from a
 * stored JSON config or from the asset on first launch, and otherwise reloads from prefs; then it
 * indexes heroes by ID. Most property setters write their value to prefs at once, and the gold,
 * gem and slot setters then raise change events. The list-changing methods change memory only, so
 * their results reach prefs through Save or a list setter.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace JALLEVIO.StickmanArcher.Data
{
    public class Player
    {
        /// <summary>
        /// Kept only in memory through Mode; it is never written to prefs, so it starts as None
        /// after each Init.
        /// </summary>
        public enum BattleMode
        {
            None = 0,
            PVE,
            PVP
        }

        /// <summary>
        /// Set by every constructor call, so the last Player created is the one Instance returns.
        /// </summary>
        private static Player instance;
        private List<ElementSkillParty> skillParties;
        private List<ItemInfo> listItemInfo;
        private string idCurrentSkillParty;
        private Dictionary<string, HeroInfo> dictHeroInfo = new Dictionary<string, HeroInfo>();
        private int gem;
        private int gold;
        private int current_wave;
        private List<string> partiesHero;
        private List<HeroInfo> listHeroInfo;
        private int slot_hero;
        private string hero_controller = string.Empty;
        private BattleMode mode;

        /// <summary>
        /// Raised with the new total after it is stored, not with the amount added.
        /// </summary>
        public event System.Action<int> OnValueGoldChange;

        public event System.Action<int> OnValueGemChange;

        public event System.Action<int> OnValueSlotHeroChange;

        public Player()
        {
            instance = this;
        }

        /// <summary>
        /// An auto-property with no prefs key, so it resets whenever a new Player is created.
        /// </summary>
        public bool IsShowingAds { get; set; }

        public static Player Instance
        {
            get { return instance; }
        }

        public List<ElementSkillParty> SkillParties
        {
            get { return skillParties; }
        }

        /// <summary>
        /// Assigning replaces the list and stores it as JSON; items changed inside the list are
        /// saved only by Save or by assigning it again.
        /// </summary>
        public List<ItemInfo> ListItemInfo
        {
            get { return listItemInfo; }
            set
            {
                listItemInfo = value;
                string list_item_info = JsonMapper.ToJson(listItemInfo);
                ObscuredPrefs.SetString("pref_list_item_info", list_item_info);
            }
        }

        public string IdCurrentSkillParty
        {
            get { return idCurrentSkillParty; }
        }

        public Dictionary<string, HeroInfo> DictHeroInfo
        {
            get { return dictHeroInfo; }
        }

        /// <summary>
        /// Stored without ObscuredPrefs.Save, so it reaches disk whenever the prefs are next
        /// flushed.
        /// </summary>
        public int CurrentWave
        {
            get { return current_wave; }
            set
            {
                current_wave = value;
                ObscuredPrefs.SetInt("pref_player_current_wave", current_wave);
            }
        }

        /// <summary>
        /// Holds the hero slot count; ReceiveHero raises it through this setter, so those changes
        /// are stored and announced too.
        /// </summary>
        public int SlotInventory
        {
            get { return slot_hero; }
            set
            {
                slot_hero = value;
                ObscuredPrefs.SetInt("pref_player_slot_hero", slot_hero);
                if (OnValueSlotHeroChange != null)
                {
                    OnValueSlotHeroChange(value);
                }
            }
        }

        public int Gold
        {
            get { return gold; }
            set
            {
                gold = value;
                ObscuredPrefs.SetInt("pref_player_gold", gold);
                if (OnValueGoldChange != null)
                {
                    OnValueGoldChange(value);
                }
            }
        }

        /// <summary>
        /// The setter applies the language first and then stores its enum name and flushes prefs.
        /// </summary>
        public UI.LanguageDialog.ItemLanguage.LanguageType Language
        {
            set
            {
                GameHelper.ChangeLanguage(value);

                ObscuredPrefs.SetString("Language_Game", value.ToString());
                ObscuredPrefs.Save();
            }

            get
            {
                // Defaults to "English"; Enum.Parse throws if the stored text is not a member name
                // of LanguageType.
                string language = ObscuredPrefs.GetString("Language_Game", "English");

                return (UI.LanguageDialog.ItemLanguage.LanguageType) System.Enum.Parse(
                    typeof(UI.LanguageDialog.ItemLanguage.LanguageType), language);
            }
        }

        /// <summary>
        /// Read and written straight from prefs under the key as spelled, with no backing field;
        /// the setter flushes at once.
        /// </summary>
        public bool IsFirstRate
        {
            set
            {
                ObscuredPrefs.SetBool("frirst_rate", value);
                ObscuredPrefs.Save();
            }

            get { return ObscuredPrefs.GetBool("frirst_rate", false); }
        }

        public int Gem
        {
            get { return gem; }
            set
            {
                gem = value;
                ObscuredPrefs.SetInt("pref_player_gem", gem);
                if (OnValueGemChange != null)
                {
                    OnValueGemChange(value);
                }
            }
        }

        public int IndexCurrentMap
        {
            get { return ObscuredPrefs.GetInt("index_map", 1); }
            set
            {
                // Any value outside 1 to 6 is stored as 1, so setting 7 or 0 leaves map 1
                // selected.
                if (value < 1 || value > 6)
                {
                    value = 1;
                }

                ObscuredPrefs.SetInt("index_map", value);
            }
        }

        /// <summary>
        /// Has no backing field; it reads 1 when nothing was ever stored.
        /// </summary>
        public int HightestWave
        {
            get { return ObscuredPrefs.GetInt("highest_wave", 1); }
            set { ObscuredPrefs.SetInt("highest_wave", value); }
        }

        /// <summary>
        /// Setting stores the list as JSON; AddHeroToParty changes slots in place and does not
        /// store them.
        /// </summary>
        public List<string> PartyHeroes
        {
            get { return partiesHero; }
            set
            {
                partiesHero = value;
                string party_hero = JsonMapper.ToJson(partiesHero);
                ObscuredPrefs.SetString("pref_party_player", party_hero);
            }
        }

        /// <summary>
        /// The setter tells SoundManager first, so its instance must exist whenever this is
        /// assigned.
        /// </summary>
        public bool SoundOn
        {
            get { return ObscuredPrefs.GetBool("sound_on", true); }
            set
            {
                SoundManager.Instance.IsSoundOn(value);
                ObscuredPrefs.SetBool("sound_on", value);
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// Holds a hero ID; Init falls back to the first configured hero whenever it is empty.
        /// </summary>
        public string HeroController
        {
            get { return hero_controller; }
            set
            {
                hero_controller = value;
                ObscuredPrefs.SetString("pref_hero_controller", hero_controller);
            }
        }

        public bool MusicOn
        {
            get { return ObscuredPrefs.GetBool("music_on", true); }
            set
            {
                SoundManager.Instance.IsMusicOn(value);
                ObscuredPrefs.SetBool("music_on", value);
                ObscuredPrefs.Save();
            }
        }

        public bool IsShowVideoStory
        {
            get { return ObscuredPrefs.GetBool("show_video_tutorial", false); }
            set
            {
                ObscuredPrefs.SetBool("show_video_tutorial", value);
                ObscuredPrefs.Save();
            }
        }

        public List<HeroInfo> ListHeroInfo
        {
            get { return listHeroInfo; }
            set
            {
                listHeroInfo = value;
                string list_info = JsonMapper.ToJson(listHeroInfo);
                ObscuredPrefs.SetString("pref_list_hero_info", list_info);
            }
        }

        /// <summary>
        /// Not persisted; see the BattleMode note.
        /// </summary>
        public BattleMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Replaces any earlier instance, so existing event subscribers stay on the old object.
        /// </summary>
        public static void Init()
        {
            instance = new Player();
            string nameKeyInitData = "pref_init_data_player";
            // The debug path writes backing fields directly, so nothing is stored in prefs and no
            // event fires. The lists are assigned by reference, so the player and the config asset
            // share them in this mode.
            if (GameManager.Instance.IsDebug)
            {
                instance.gold = (int) DataManager.Instance.DataPlayerConfig.SettingsPlayer.Gold;
                instance.gem = DataManager.Instance.DataPlayerConfig.SettingsPlayer.Gem;
                instance.current_wave = DataManager.Instance.DataPlayerConfig.SettingsPlayer.CurrentWave;
                instance.hero_controller = DataManager.Instance.DataPlayerConfig.SettingsPlayer.HeroController;

                // Falls back to the first configured hero, which requires ListHeroInfo in the
                // asset to be non-empty.
                if (string.IsNullOrEmpty(instance.HeroController))
                {
                    instance.hero_controller = DataManager.Instance.DataPlayerConfig.SettingsPlayer.ListHeroInfo[0].ID;
                }

                instance.partiesHero = DataManager.Instance.DataPlayerConfig.SettingsPlayer.PartyHeroes;
                instance.listHeroInfo = DataManager.Instance.DataPlayerConfig.SettingsPlayer.ListHeroInfo;
                instance.slot_hero = DataManager.Instance.DataPlayerConfig.SettingsPlayer.SlotInvetory;
                instance.listItemInfo = DataManager.Instance.DataPlayerConfig.SettingsPlayer.ListItemInfo;
            }
            else
            {
                // This marker key separates first launch from later launches.
                if (!ObscuredPrefs.HasKey(nameKeyInitData))
                {
                    // The marker is written before seeding, so the next Init reads from prefs even
                    // if a later step here throws.
                    ObscuredPrefs.SetBool(nameKeyInitData, true);
                    PlayerSettings.Settings dataPlayer = null;
                    string playerConfig = "player_config";
                    // A JSON player config stored in prefs takes precedence over the
                    // ScriptableObject defaults.
                    if (ObscuredPrefs.HasKey(playerConfig))
                    {
                        string strPlayerConfig = ObscuredPrefs.GetString(playerConfig);
                        dataPlayer = JsonMapper.ToObject<PlayerSettings.Settings>(strPlayerConfig);
                    }
                    else
                    {
                        dataPlayer = DataManager.Instance.DataPlayerConfig.SettingsPlayer;
                    }

                    // Seeding goes through the public setters so each value is written to prefs;
                    // Gold is a float in the settings and is truncated by the cast.
                    instance.Gold = (int) dataPlayer.Gold;
                    instance.Gem = dataPlayer.Gem;
                    instance.CurrentWave = dataPlayer.CurrentWave;
                    instance.HeroController = dataPlayer.HeroController;

                    if (string.IsNullOrEmpty(instance.HeroController))
                    {
                        instance.HeroController = dataPlayer.ListHeroInfo[0].ID;
                    }

                    instance.PartyHeroes = dataPlayer.PartyHeroes;
                    instance.ListHeroInfo = dataPlayer.ListHeroInfo;
                    instance.SlotInventory = dataPlayer.SlotInvetory;
                    instance.ListItemInfo = dataPlayer.ListItemInfo;
                }
                else
                {
                    // Reads use the prefs defaults, so a missing key gives 0 or an empty string.
                    instance.gold = ObscuredPrefs.GetInt("pref_player_gold");
                    instance.gem = ObscuredPrefs.GetInt("pref_player_gem");
                    instance.current_wave = ObscuredPrefs.GetInt("pref_player_current_wave");
                    instance.hero_controller = ObscuredPrefs.GetString("pref_hero_controller");

                    // Same fallback as the debug path: an empty controller becomes the first hero
                    // in the config asset.
                    if (string.IsNullOrEmpty(instance.HeroController))
                    {
                        instance.hero_controller = DataManager.Instance.DataPlayerConfig.SettingsPlayer.ListHeroInfo[0]
                            .ID;
                    }

                    string
                        hero_party =
                            ObscuredPrefs.GetString(
                                "pref_party_player");
                    List<string>
                        partyHeroes = JsonMapper.ToObject<List<string>>(hero_party);


                    instance.partiesHero = partyHeroes;
                    string list_item_info = ObscuredPrefs.GetString("pref_list_item_info");
                    List<ItemInfo> listItemInfo = JsonMapper.ToObject<List<ItemInfo>>(list_item_info);
                    instance.listItemInfo = listItemInfo;
                    instance.slot_hero = ObscuredPrefs.GetInt("pref_player_slot_hero");
                    string list_info =
                        ObscuredPrefs.GetString(
                            "pref_list_hero_info");
                    List<HeroInfo> listHeroInfo = JsonMapper.ToObject<List<HeroInfo>>(list_info);
                    instance.listHeroInfo = listHeroInfo;
                }
            }

            // Rebuilt from scratch on every Init; each hero first reads its skill party data.
            instance.dictHeroInfo = new Dictionary<string, HeroInfo>();
            for (int i = 0; i < instance.ListHeroInfo.Count; i++)
            {
                HeroInfo item = instance.ListHeroInfo[i];
                item.ReadListSkillParty();
                // When two heroes share an ID, only the first is indexed, although both stay in
                // ListHeroInfo.
                if (!instance.dictHeroInfo.ContainsKey(item.ID))
                {
                    instance.dictHeroInfo.Add(item.ID, item);
                }
            }
        }

        /// <summary>
        /// Writes every persisted value again without raising events or calling ObscuredPrefs.Save;
        /// it is the step that stores list contents changed in place.
        /// </summary>
        public void Save()
        {
            ObscuredPrefs.SetInt("pref_player_gold", Gold);
            ObscuredPrefs.SetInt("pref_player_gem", Gem);
            ObscuredPrefs.SetInt("pref_player_slot_hero", SlotInventory);

            ObscuredPrefs.SetInt("pref_player_current_wave", CurrentWave);
            ObscuredPrefs.SetString("pref_hero_controller", HeroController);
            string strPartyHeroes = JsonMapper.ToJson(PartyHeroes);
            ObscuredPrefs.SetString("pref_party_player", strPartyHeroes);
            string strListHeroInfo = JsonMapper.ToJson(ListHeroInfo);
            ObscuredPrefs.SetString("pref_list_hero_info", strListHeroInfo);

            string listItemInfo = JsonMapper.ToJson(ListItemInfo);
            ObscuredPrefs.SetString("pref_list_item_info", listItemInfo);
        }

        /// <summary>
        /// Moves CurrentWave forward only on accepted waves, and flat records whether the wave is
        /// accepted.
        /// </summary>
        public void SaveWaveInNormal(int wave)
        {
            bool flat = false;

            // Up to the last entry of LIST_CHECK_POINT, only waves that equal a checkpoint are
            // accepted.
            if (wave <= Constant.LIST_CHECK_POINT[Constant.LIST_CHECK_POINT.Count - 1])
            {
                flat = Constant.LIST_CHECK_POINT.Exists(i => i == wave);
            }
            else
            {
                // Past the checkpoints, a wave is accepted only if it is exactly four above
                // CurrentWave: with CurrentWave 40, wave 44 is stored and wave 43 is not.
                flat = wave == CurrentWave + 4;
            }

            if (flat)
            {
                CurrentWave = wave;
            }
        }

        /// <summary>
        /// Adds heroes to both the list and the ID dictionary, which have to stay in step.
        /// </summary>
        public void ReceiveHero(List<HeroInfo> heroInfo)
        {
            // When the heroes would not fit, slots grow by the whole batch, not by the overflow:
            // 19 heroes, 20 slots and 3 new heroes give 23 slots.
            if (ListHeroInfo.Count + heroInfo.Count > SlotInventory)
            {
                SlotInventory += heroInfo.Count;
            }

            // Dictionary.Add throws on an ID already present, and any heroes added earlier in this
            // loop stay added.
            for (int i = 0; i < heroInfo.Count; i++)
            {
                listHeroInfo.Add(heroInfo[i]);
                dictHeroInfo.Add(heroInfo[i].ID, heroInfo[i]);
            }
        }

        /// <summary>
        /// Single-hero form: grows slots by one only if the hero would not fit, then adds the hero
        /// and reports the new hero count to Firebase.
        /// </summary>
        public void ReceiveHero(HeroInfo heroInfo)
        {
            if (ListHeroInfo.Count + 1 > SlotInventory)
            {
                SlotInventory += 1;
            }

            listHeroInfo.Add(heroInfo);
            dictHeroInfo.Add(heroInfo.ID, heroInfo);

            Firebase.FireBaseManager.UserHaveHero(listHeroInfo.Count);
        }

        /// <summary>
        /// Removes the hero from both collections; it does not touch party slots that hold its ID.
        /// </summary>
        public void RemoveHero(HeroInfo heroInfo)
        {
            listHeroInfo.Remove(heroInfo);
            dictHeroInfo.Remove(heroInfo.ID);
        }

        /// <summary>
        /// Merges quantities into the first owned item of the same ItemType.
        /// </summary>
        public void ReceiveItemInfo(ItemInfo itemInfo)
        {
            ItemInfo info = ListItemInfo.Find(i => i.ItemType == itemInfo.ItemType);

            // If the player owns no item of that type, the received item is dropped and no new
            // entry is added.
            if (info != null)
            {
                info.Quantity += itemInfo.Quantity;
            }
        }

        /// <summary>
        /// Adds shop rewards through the Gold and Gem setters, so each positive amount is stored
        /// and raises its event.
        /// </summary>
        public void ReceiveCurrency(Shop.Currency currency)
        {
            if (currency == null)
            {
                return;
            }

            // Zero or negative amounts are skipped, so gold 50 with gem 0 raises only
            // OnValueGoldChange.
            if (currency.Gold > 0)
            {
                Gold += currency.Gold;
            }

            if (currency.Gem > 0)
            {
                Gem += currency.Gem;
            }
        }

        /// <summary>
        /// Overwrites an existing slot; index must lie within the party list, because the List
        /// indexer does not grow the list.
        /// </summary>
        public void AddHeroToParty(string id, int index)
        {
            partiesHero[index] = id;
        }

        public void AddHeroToParty(HeroInfo heroInfo, int index)
        {
            // A null hero clears the slot by storing an empty string.
            var id = heroInfo != null ? heroInfo.ID : string.Empty;
            partiesHero[index] = id;
        }

        /// <summary>
        /// Kept in memory only; no prefs key is written.
        /// </summary>
        public void SetCurrentSkillParty(string id)
        {
            idCurrentSkillParty = id;
        }
    }
}
