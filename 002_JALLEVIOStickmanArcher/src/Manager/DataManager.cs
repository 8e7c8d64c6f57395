/*
 * Loads the game's static configuration from inspector-assigned assets into lists and lookup
 * dictionaries, and exposes them through static properties on the one live component. InitData
 * runs the readers in a fixed order as nested coroutine steps and calls its callback only after
 * the last one finishes; GameManager passes the callback that completes startup. Heroes and NPCs
 * are keyed by name with the first entry winning, AI profiles by AiType, and skill parties both by
 * skill id and as one element per hero requirement. Every static accessor reads the shared
 * instance, so it throws until a DataManager exists, and the name and skill dictionaries stay null
 * until their reader runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Data.DailyGift;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Data.SkillParty;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class DataManager : MonoBehaviour
    {
        [Header("Base Data Init")]
        [SerializeField, Required] private BaseDataHeroes dataBaseHeroes;
        [SerializeField, Required] private BaseDataNpc dataBaseNpc;
        [SerializeField, Required] private PlayerSettings dataPlayerConfig;
        [SerializeField, Required] private ShopData dataShopCoin;
        [SerializeField, Required] private ShopData dataShopDiamond;
        [SerializeField, Required] private ShopData dataShopBundle;
        [SerializeField, Required] private BaseDataDailyGift dataDailyGift;
        [SerializeField, Required] private DataSkillParty dataSkillParty;
        /// <summary>
        /// These two AI assets are not marked Required, but InitData reads both, so each must be
        /// assigned for loading to reach the callback.
        /// </summary>
        [SerializeField] private DataTypeAI dataAI_Hero;
        [SerializeField] private DataTypeAI dataAI_NPC;

        private static DataManager instance;

        /// <summary>
        /// The lists below are filled at load time from the assets above; each holds whatever list
        /// the matching asset property returns.
        /// </summary>
        [Header("Config In Game")]
        [SerializeField, HideInInspector] private List<BaseHero> listBaseHero;

        [SerializeField, HideInInspector] private List<BaseNpc> listBaseNpc;
        [SerializeField, HideInInspector] private List<ShopItems> listShopCoin;
        [SerializeField, HideInInspector] private List<ShopItems> listShopDiamond;
        [SerializeField, HideInInspector] private List<ShopItems> listShopBundle;
        [SerializeField, HideInInspector] private List<DailyGiftItem> listDailyGift;
        [SerializeField, HideInInspector] private List<DataMap> listMapsMonster;
        [SerializeField, HideInInspector] private List<DataMap> listMapsBoss;
        /// <summary>
        /// The AI dictionaries start empty rather than null, and each AI reader replaces its
        /// dictionary with a new one.
        /// </summary>
        private Dictionary<AiType, BaseAiType> dictAI_Hero = new Dictionary<AiType, BaseAiType>();
        private Dictionary<AiType, BaseAiType> dictAI_NPC = new Dictionary<AiType, BaseAiType>();
		
        [SerializeField, HideInInspector] private List<DataSkill> listBaseDataSkillParty;
        private Dictionary<string, BaseHero> dictBaseHeroes;
        private Dictionary<string, BaseNpc> dictBaseNPC;
        private Dictionary<string, DataSkill> dictBaseSkillParty;
        private List<ElementSkillParty> listAllSkillParties;
        private Dictionary<string, ElementSkillParty> dictAllSkillParties;

        /// <summary>
        /// Sets the shared instance as soon as Unity constructs the component, before Awake;
        /// InitData and InitStatic set it again.
        /// </summary>
        public DataManager()
        {
            instance = this;
        }

        public static DataManager Instance => instance;

        
        public static Dictionary<string, BaseHero> BaseHeroes => instance.dictBaseHeroes;
        public static Dictionary<string, BaseNpc> BaseNPC => instance.dictBaseNPC;
        public static List<BaseNpc> ListBaseNpc => instance.listBaseNpc;
        public static List<ShopItems> ListShopCoin => instance.listShopCoin;
        public static List<ShopItems> ListShopBundle => instance.listShopBundle;
        public static List<ShopItems> ListShopDiamond => instance.listShopDiamond;
        public static List<BaseHero> ListBaseHeroes => instance.listBaseHero;
        public static List<DailyGiftItem> DailyGift => instance.listDailyGift;
        public static List<DataMap> ListMapsMonster => instance.listMapsMonster;
        public static List<DataMap> ListMapsBoss => instance.listMapsBoss;
        public static List<DataSkill> ListBaseDataSkillParty => instance.listBaseDataSkillParty;
        public static Dictionary<string, DataSkill> DictBaseSkillParty => instance.dictBaseSkillParty;
        public static List<ElementSkillParty> ListAllSkillParties => instance.listAllSkillParties;
        public static Dictionary<string, ElementSkillParty> DictAllSkillParties => instance.dictAllSkillParties;

        public static Dictionary<AiType, BaseAiType> DictAI_Hero => instance.dictAI_Hero;
        public static Dictionary<AiType, BaseAiType> DictAI_NPC => instance.dictAI_NPC;
        public PlayerSettings DataPlayerConfig => dataPlayerConfig;


        /// <summary>
        /// Each reader does its work and then yields null once, so the callback runs only after
        /// every step has completed. An exception in any reader, such as a duplicate key, ends the
        /// coroutine and the callback never runs. A null callBack is skipped.
        /// </summary>
        public IEnumerator InitData(Action callBack)
        {
            instance = this;
            yield return ReadBaseHeroes();
            yield return ReadBaseNPC();
            yield return ReadBaseShopCoin();
            yield return ReadBaseShopDiamond();
            yield return ReadBaseShopBundle();
            yield return ReadBaseDailyGift();
            yield return ReadSkillParty();
			 yield return ReadBaseAI_Hero();
            yield return ReadBaseAI_NPC();

            if (callBack != null)
            {
                callBack();
            }
        }

        private IEnumerator ReadBaseHeroes()
        {
            // Names are the key: the first hero with a given name goes into the dictionary, and
            // later heroes with that name stay only in the list. For heroes named A, B, A the list
            // keeps three entries and the dictionary two, with A mapped to the first.
            listBaseHero = dataBaseHeroes.Heroes;
            dictBaseHeroes = new Dictionary<string, BaseHero>();
            for (int i = 0; i < listBaseHero.Count; i++)
            {
                if (!dictBaseHeroes.ContainsKey(listBaseHero[i].Name))
                {
                    dictBaseHeroes.Add(listBaseHero[i].Name, listBaseHero[i]);
                }
            }

            yield return null;
        }

        private IEnumerator ReadBaseNPC()
        {
            // Same first-wins rule by name as the hero reader, applied to NPCs.
            listBaseNpc = dataBaseNpc.NPC;
            dictBaseNPC = new Dictionary<string, BaseNpc>();
            for (int i = 0; i < listBaseNpc.Count; i++)
            {
                if (!dictBaseNPC.ContainsKey(listBaseNpc[i].Name))
                {
                    dictBaseNPC.Add(listBaseNpc[i].Name, listBaseNpc[i]);
                }
            }

            yield return null;
        }

        private IEnumerator ReadBaseShopCoin()
        {
            // The shop and daily-gift readers only take the asset's list and build no lookup
            // dictionary, so callers search these lists directly.
            listShopCoin = dataShopCoin.Data;
            yield return null;
        }

        private IEnumerator ReadBaseShopDiamond()
        {
            listShopDiamond = dataShopDiamond.Data;
            yield return null;
        }

        private IEnumerator ReadBaseShopBundle()
        {
            listShopBundle = dataShopBundle.Data;
            yield return null;
        }

        private IEnumerator ReadBaseDailyGift()
        {
            listDailyGift = dataDailyGift.Data;
            yield return null;
        }
        private IEnumerator ReadBaseAI_Hero()
        {
            dictAI_Hero = new Dictionary<AiType, BaseAiType>();
            // Keyed by AiType with Add, so two profiles with the same type throw instead of being
            // skipped, which stops InitData before its callback.
            for (int i = 0; i < dataAI_Hero.AIType.Count; i++)
            {
                dictAI_Hero.Add(dataAI_Hero.AIType[i].AiType, dataAI_Hero.AIType[i]);
            }

            yield return null;
        }

        private IEnumerator ReadBaseAI_NPC()
        {
            // Same rule as the hero AI reader: one profile per AiType.
            dictAI_NPC = new Dictionary<AiType, BaseAiType>();
            for (int i = 0; i < dataAI_NPC.AIType.Count; i++)
            {
                dictAI_NPC.Add(dataAI_NPC.AIType[i].AiType, dataAI_NPC.AIType[i]);
            }

            yield return null;
        }
		private IEnumerator ReadSkillParty()
        {
            listBaseDataSkillParty = dataSkillParty.SkillParties;
            dictBaseSkillParty = new Dictionary<string, DataSkill>();
            listAllSkillParties = new List<ElementSkillParty>();
            dictAllSkillParties = new Dictionary<string, ElementSkillParty>();
            for (int i = 0; i < listBaseDataSkillParty.Count; i++)
            {
                // Skill ids must be unique; a repeated id makes Add throw.
                dictBaseSkillParty.Add(listBaseDataSkillParty[i].Id, listBaseDataSkillParty[i]);
            }
            
            listAllSkillParties = new List<ElementSkillParty>();
            dictAllSkillParties = new Dictionary<string, ElementSkillParty>();
            // This pass flattens requirements: each skill contributes one element per requirement
            // pair, carrying the pair's key and value plus the skill's SkillType. A skill with two
            // requirement pairs adds two elements; a skill whose requirements are null or empty
            // adds none but stays in the id dictionary.
            for (int skillIndex = 0; skillIndex < listBaseDataSkillParty.Count; skillIndex++)
            {
                DataSkill skillData = listBaseDataSkillParty[skillIndex];
                var reqirements = skillData.GetAllHeroRequriment();
                if (reqirements == null || reqirements.Count == 0)
                {
                    continue;
                }

                foreach (var data in reqirements)
                {
                    ElementSkillParty skillElement = new ElementSkillParty(data.Key, skillData.SkillType, data.Value);
                    listAllSkillParties.Add(skillElement);
                    // Elements are also indexed by their own Id, and a repeated element Id throws
                    // here.
                    dictAllSkillParties.Add(skillElement.Id, skillElement);
                }
            }
			
            yield return null;
        }

        /// <summary>
        /// Saves the player only if one exists, then flushes the Anti-Cheat prefs regardless, so
        /// prefs written elsewhere are stored even with no player.
        /// </summary>
        public void SavePlayerSetting()
        {
            if (Player.Instance != null)
            {
                Player.Instance.Save();
            }
    
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
        }
	
        /// <summary>
        /// Polls the request once per frame until it completes, then logs either a fixed error text
        /// or the response body; the result is not stored.
        /// </summary>
        private IEnumerator InitializeData(string url)
        {
            var www = new WWW(url);

            while (!www.isDone)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("error");
            }
            else
            {
                Debug.LogError(www.text);
            }
        }

        /// <summary>
        /// Sets the shared instance without loading anything, so the static lists and dictionaries
        /// keep whatever they already hold until a reader or one of the setters below runs.
        /// </summary>
        public void InitStatic()
        {
            instance = this;
        }

        /// <summary>
        /// Does the NPC reader's work at once instead of as a coroutine step, with the same
        /// first-wins rule by name.
        /// </summary>
        public void SetListBaseNpc()
        {
            
            listBaseNpc = dataBaseNpc.NPC;
            dictBaseNPC = new Dictionary<string, BaseNpc>();
            for (int i = 0; i < listBaseNpc.Count; i++)
            {
                if (!dictBaseNPC.ContainsKey(listBaseNpc[i].Name))
                {
                    dictBaseNPC.Add(listBaseNpc[i].Name, listBaseNpc[i]);
                }
            }
        }
        
        /// <summary>
        /// Synchronous counterpart of the hero reader, rebuilding the list and the name dictionary
        /// from the hero asset.
        /// </summary>
        public void SetListBaseHeroes()
        {
            listBaseHero = dataBaseHeroes.Heroes;
            dictBaseHeroes = new Dictionary<string, BaseHero>();
            for (int i = 0; i < listBaseHero.Count; i++)
            {
                if (!dictBaseHeroes.ContainsKey(listBaseHero[i].Name))
                {
                    dictBaseHeroes.Add(listBaseHero[i].Name, listBaseHero[i]);
                }
            }
        }
    }
}
