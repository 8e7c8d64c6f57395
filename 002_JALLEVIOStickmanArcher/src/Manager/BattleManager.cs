/*
 * Runs a wave-based PvE battle scene as a scene-wide singleton. Start waits until the player's
 * battle mode is chosen and the pool manager exists, then builds the hero party from the player's
 * saved lineup and the enemy party from a wave layout read from a JSON text asset, plays the intro
 * animations and lets both sides fight once the start banner finishes. NextWave clears the wave's
 * obstacles and advances the wave counter, after which either a next-wave dialog is shown or
 * ModePVE_NextWave spawns the next enemies. While the state is Playing, Update and LateUpdate tick
 * the registered obstacles and projectiles by hand. Alongside the fight, delayed coroutines drop
 * pickups and reward chests, driven by wave numbers and by countdowns kept in ObscuredPrefs, and
 * the first wave animates a tutorial hand along a dotted path.
 */
using System.Collections;
using System.Collections.Generic;

using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;

using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Battle.Backgorund;
using JALLEVIO.StickmanArcher.Battle.SkillPaty;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Items;
using JALLEVIO.StickmanArcher.Pool;

using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

using JALLEVIO.CamManager;
using System;

using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Effect;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Data.Base;
using JALLEVIO.StickmanArcher.Tutorials;
using JALLEVIO.StickmanArcher.Helper;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.Data.Map;
using LitJson;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using HeroInfo = JALLEVIO.StickmanArcher.Info.HeroInfo;

namespace JALLEVIO.StickmanArcher.Manager
{
    /// <summary>
    /// Scene controller for one battle. Instance points at the component whose Awake ran last and
    /// is cleared again in OnDisable and Dispose, so other code must not rely on it outside the
    /// lifetime of the battle scene.
    /// </summary>
    public class BattleManager : MonoBehaviour
    {

        #region Contanst

        /// <summary>
        /// ObscuredPrefs keys for the four drop countdowns. Each setter of the matching CountShow_
        /// property writes straight through to its key, so the countdowns carry over from one
        /// session to the next; Start reads them back with defaults of 7, 15, 7 and 6.
        /// </summary>
        private const string PREF_COUNT_SHOW_ITEMS_POWERUP = "pref_count_show_items_powerup";
        private const string PREF_COUNT_SHOW_ITEMS_BUFFHP = "pref_count_show_items_buffhp";
        private const string PREF_COUNT_SHOW_ITEMS_SHIELD = "pref_count_show_items_shield";
        private const string PREF_COUNT_SHOW_ITEMS_ICECOLD = "pref_count_show_items_icecold";
        /// <summary>
        /// Passed as the scale argument to both parties' StartAnimationGround, with a 1.5 second
        /// duration, while the intro background animation plays.
        /// </summary>
        public const float PERCENT_SCALE_MAP = 0.25f;

        #endregion

        /// <summary>
        /// Update and LateUpdate tick obstacles and projectiles only in Playing. PauseBattle
        /// switches between Playing and Pause, while InitBattleSinglePlay sets Ready until the
        /// start banner's callback switches to Playing.
        /// </summary>
        public enum BattleState
        {
            Ready,
            Playing,
            Pause
        }
        #region Inspector Variables

        /// <summary>
        /// Hand shown on the first wave until TutorialManager records the move-hand tutorial as
        /// done; StartBattle moves it along a looping tween and DisableTutorialMoveHand kills that
        /// tween before hiding it.
        /// </summary>
        [SerializeField] GameObject tutorialhand_movehand;

        [SerializeField] ResolutionManager resolutionManager;

        /// <summary>
        /// World positions the normal and special reward chests fly to after being hit, before they
        /// despawn and the claim button is shown.
        /// </summary>
        [SerializeField] Transform positionRewardNormal;
        [SerializeField] Transform positionRewardSpecial;

        /// <summary>
        /// Parent under which LoadSkillPaties instantiates the skill party prefab.
        /// </summary>
        [SerializeField] Transform parentSkillParties;

        [SerializeField] EffectAnimationLose animationEffectLose;

        /// <summary>
        /// Required references; the Required attribute only flags an empty slot in the inspector,
        /// it does not guard at runtime.
        /// </summary>
        [SerializeField, Required] Camera camera;
        [SerializeField, Required] AudioListener audioListener;
        [SerializeField, Required] Background mainBackground;
        [SerializeField] PopupDangerBoss bossDangerPopup;
        [SerializeField] Transform positionCoin;

        /// <summary>
        /// Touch input for the heroes, initialized in Start before the method starts waiting on the
        /// player mode.
        /// </summary>
        [SerializeField, Required] CharacterTouchInput heroTouch;
        [SerializeField, Required] Transform parentDots;

        /// <summary>
        /// The left party holds the player's heroes and the right party holds the enemies; most
        /// loops in this class treat the left side as heroes and the right side as NPCs.
        /// </summary>
        [SerializeField, Required] Party leftParty;
        [SerializeField, Required] Party rightParty;

        /// <summary>
        /// Drag indicator: SetCircleTouch shows both circles and draws the line between them,
        /// DisableCircleTouch hides the circles again.
        /// </summary>
        [SerializeField, Required] CircleHandBattle circleTouchBegan;
        [SerializeField, Required] CircleHandBattle circleTouchEnd;
        [SerializeField, Required] LineRenderer circleTouchLineRenderer;

        /// <summary>
        /// Obstacles taken from the pool are reparented here by InitObstacle.
        /// </summary>
        [SerializeField, Required] Transform obstacleParent;

        /// <summary>
        /// Horizontal bounds for the boom item's random x position; the right marker also supplies
        /// its y.
        /// </summary>
        [SerializeField, Required] Transform positionLeftDisplayItems;
        [SerializeField, Required] Transform positionRightDisplayItems;

        [SerializeField, Required] Transform parentEffectWordCanvas;

        /// <summary>
        /// Its text animation's completion callback is what switches the battle to Playing and
        /// starts the drops.
        /// </summary>
        [SerializeField, Required] BattleStartAnimation battleStartAnimation;

        #endregion

        /// <summary>
        /// Obstacles of the current wave, filled by InitObstacle and ticked by Update and
        /// LateUpdate. NextWave returns each one to its pool or destroys it and then clears the
        /// list; Dispose sets it to null.
        /// </summary>
        private List<MidleMapObstacle> listCachedObstacle;

        #region Private Variables
        public int indexVatcanTest = 1;
        private static BattleManager instance;
        /// <summary>
        /// Dots placed along the tutorial hand's path; their count sets the spacing between dots in
        /// StartBattle, so an empty list would divide the path length by zero.
        /// </summary>
        [SerializeField] private List<GameObject> listDotTutorials = new List<GameObject>();
        /// <summary>
        /// Preview dots are laid out from listPostitionDot_tutorials by index, so this list needs
        /// at least as many entries as that position list.
        /// </summary>
        [SerializeField] private List<GameObject> listDotTutorials_previews = new List<GameObject>();
        /// <summary>
        /// Projectile lists filled and emptied through the Add and Remove methods below. Update
        /// ticks the sunshine and rain-arrow entries; listProjectileInBattle is only added to,
        /// removed from and cleared.
        /// </summary>
        [SerializeField] private List<ProjectileSunshine> listProjectileSunshine = new List<ProjectileSunshine>();
        [SerializeField] private List<Battle.Projectile.Projectile> listProjectileInBattle = new List<Battle.Projectile.Projectile>();
        [SerializeField] private List<ProjectileRainArrow> listProjectileRainArrow = new List<ProjectileRainArrow>();
        /// <summary>
        /// World positions for the preview dots, used index by index in StartBattle.
        /// </summary>
        [SerializeField] public List<Vector3> listPostitionDot_tutorials = new List<Vector3>();

        /// <summary>
        /// The hero the player controls: the left-party hero whose CachedHeroInfo.ID equals
        /// Player.Instance.HeroController. It is null until the loading screen's hide callback sets
        /// it, and many loops skip it when pausing, resuming or retargeting heroes.
        /// </summary>
        private Character currentCharacter;
        /// <summary>
        /// True when any entry of the current map's ListBuc is of NPC type Boss; set each time a
        /// wave is built.
        /// </summary>
        bool isWaveBoss;

        /// <summary>
        /// Cleared by NextWave and set again once the new wave's enemies are ready;
        /// ShowRewardNormal drops a chest only while it is true.
        /// </summary>
        [SerializeField, ReadOnly]
        private bool isInitialized;
        [SerializeField, ReadOnly]
        private BattleState state;

        private bool showSecondChanceDialog;

        /// <summary>
        /// Gold and gem totals for this battle, reset to zero in Start and otherwise changed only
        /// through their properties.
        /// </summary>
        private int goldCurrent;
        private int gemCurrent;
        /// <summary>
        /// Change it through CurrentWave when the change should also be saved, broadcast and
        /// reported; writing the field directly skips all three.
        /// </summary>
        private int currentWave;

        bool character_reborn;

        /// <summary>
        /// Set when a sunshine item is spawned so that no second one appears; cleared at the start
        /// of each wave and in Dispose.
        /// </summary>
        bool useItemSunshine;
        /// <summary>
        /// Sum of CurrentHeath over each party when its wave is built; the right side is recomputed
        /// every wave, the left side only in InitBattleSinglePlay.
        /// </summary>
        float fullHeathLeftParty;
        float fullHeathRightParty;

        /// <summary>
        /// Wave the session started on, taken from Player.Instance.CurrentWave before the first
        /// wave is built.
        /// </summary>
        int cachedPlayerWave;
        /// <summary>
        /// Parsed layout of the current wave. On boss waves the boss's entry is removed from
        /// ListBuc before the party is set up, so the list then holds only the regular monsters.
        /// </summary>
        MapItem mapCurrent;

        #endregion
        /// <summary>
        /// Raised by the CurrentWave setter with the new wave number after it has been saved.
        /// </summary>
        public event Action<int> OnCurrentWaveChange;
        public bool UseItemSunShine
        {
            get
            {
                return useItemSunshine;
            }
            set
            {
                useItemSunshine = value;
            }
        }
        public int CachedPlayerWave { get => cachedPlayerWave; }
        public List<Transform> ListTransformSkillRainArrow { get => listTransformSkillRainArrow; }

        public bool CharacterReborm
        {
            get
            {
                return character_reborn;
            }
            set
            {
                character_reborn = value;
            }
        }

        #region Mode battle pve

        /// <summary>
        /// Reset in OnDisable only.
        /// </summary>
        int countItemShowed;
        /// <summary>
        /// Allows at most one mini tutorial per wave: each ActiveMiniTutorial method sets it, and
        /// it is cleared when the battle starts and again in ModePVE_NextWave.
        /// </summary>
        bool showMiniTutorialBattle;
        /// <summary>
        /// Position item run from left to right.
        /// </summary>
        [SerializeField] List<Transform> listPositionDropItems;
        [SerializeField] List<Transform> listTransformSkillRainArrow;
        public CircleHandBattle CircleTouchBegan { get => circleTouchBegan; }
        public CircleHandBattle CircleTouchEnd { get => circleTouchEnd; }
        /// <summary>
        /// Flags set and read by other components; this class does not touch them.
        /// </summary>
        public bool IsShowingItem_PowerUp { get; set; }
        public bool IsShowingItem_BuffHP { get; set; }
        public bool IsShowingItem_IceCold { get; set; }
        public bool IsShowingItem_Shield { get; set; }
        public bool IsWaveBoss
        {
            get
            {
                return isWaveBoss;
            }
        }
        #region Reward

        //we will receive reward normal per 10 waves
        private  bool isShowingRewardNormal;
        /// <summary>
        /// True while a special chest is waiting to drop, on screen or unclaimed, so that
        /// DropItems_RewardSpecial does not schedule a second one.
        /// </summary>
        private  bool isShowingRewardSpecial;

        /// <summary>
        /// Total kills; assigning it through CountMonsterDie ticks the drop countdowns.
        /// </summary>
        private int count_monster_die;
        /// <summary>
        /// Sum of the heroes' MaxHeath, added to when the battle starts and cleared in OnDisable.
        /// It is the denominator of the health ratio in the mini tutorials; while it is zero the
        /// ratio is infinite or NaN, so neither mini tutorial fires.
        /// </summary>
        private float total_heath_left_party;
        private int total_member_right_party;
        /// <summary>
        /// Countdowns until the next power-up, buff, shield and ice-cold drops. The buff and
        /// power-up ones count kills, the shield and ice-cold ones count waves after wave 51.
        /// </summary>
        private int count_show_items_powerup;
        private int count_show_items_buffhp;
        private int count_show_items_shield;
        private int count_show_items_icecold;
        /// <summary>
        /// Each setter also writes the value to ObscuredPrefs, so every decrement is persisted
        /// immediately.
        /// </summary>
        public int CountShow_Item_PowerUp
        {
            get
            {
                return count_show_items_powerup;
            }

            set
            {
                count_show_items_powerup = value;
                ObscuredPrefs.SetInt(PREF_COUNT_SHOW_ITEMS_POWERUP, value);
            }
        }

        public int CountShow_Item_BuffHP
        {
            get
            {
                return count_show_items_buffhp;
            }

            set
            {
                count_show_items_buffhp = value;
                ObscuredPrefs.SetInt(PREF_COUNT_SHOW_ITEMS_BUFFHP, value);
            }
        }

        public int CountShow_Item_IceCold
        {
            get
            {
                return count_show_items_icecold;
            }

            set
            {
                count_show_items_icecold = value;
                ObscuredPrefs.SetInt(PREF_COUNT_SHOW_ITEMS_ICECOLD, value);
            }
        }

        public int CountShow_Item_Shield
        {
            get
            {
                return count_show_items_shield;
            }

            set
            {
                count_show_items_shield = value;
                ObscuredPrefs.SetInt(PREF_COUNT_SHOW_ITEMS_SHIELD, value);
            }
        }
        /// <summary>
        /// Every assignment, even of the same value, calls CheckCountKillMonster once, which ticks
        /// the buff and power-up countdowns by one.
        /// </summary>
        public int CountMonsterDie
        {
            get
            {
                return count_monster_die;
            }

            set
            {
                count_monster_die = value;
                CheckCountKillMonster();
            }
        }
        /// <summary>
        /// Setting the wave passes it to Player.Instance.SaveWaveInNormal, raises
        /// OnCurrentWaveChange with the new value and reports it through FireBaseManager.PlayWave;
        /// NextWave's increment goes through this setter.
        /// </summary>
        public int CurrentWave
        {
            get
            {
                return currentWave;
            }
            set
            {
                currentWave = value;
                Player.Instance.SaveWaveInNormal(currentWave);

                if(OnCurrentWaveChange != null) {
                    OnCurrentWaveChange(value);
                }

                //firebase
                FireBaseManager.PlayWave(currentWave);

            }
        }
        #endregion
        #region Counting monster monster
        /// <summary>
        /// Per-type kill counters, reset to zero in Start and otherwise only read and written
        /// through their properties.
        /// </summary>
        int count_monster_A_die;
        int count_monster_B_die;
        int count_monster_C_die;
        int count_monster_D_die;
        int count_monster_E_die;

        public int CountMonster_A_Die { get => count_monster_A_die; set => count_monster_A_die = value; }
        public int CountMonster_B_Die { get => count_monster_B_die; set => count_monster_B_die = value; }
        public int CountMonster_C_Die { get => count_monster_C_die; set => count_monster_C_die = value; }
        public int CountMonster_D_Die { get => count_monster_D_die; set => count_monster_D_die = value; }
        public int CountMonster_E_Die { get => count_monster_E_die; set => count_monster_E_die = value; }

        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// Assigning an equal value is skipped; either way the stored state ends up the same, and
        /// no event is raised.
        /// </summary>
        public BattleState State
        {
            get
            {
                return state;
            }

            set
            {
                if (state != value)
                {
                    state = value;
                }
            }
        }

        public Transform PositionCoin
        {
            get
            {
                return positionCoin;
            }
        }

        public CharacterTouchInput HeroTouch
        {
            get
            {
                return heroTouch;
            }
        }

        public Background MainBackground
        {
            get
            {
                return mainBackground;
            }
        }

        /// <summary>
        /// Null before Awake runs and again after OnDisable.
        /// </summary>
        public static BattleManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Null until the loading screen's hide callback finds the controlled hero.
        /// </summary>
        public Character CurrentCharacter
        {
            get
            {
                return currentCharacter;
            }
        }

        public Party LeftParty
        {
            get
            {
                return leftParty;
            }
        }

        public Party RightParty
        {
            get
            {
                return rightParty;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }

            set
            {
                isInitialized = value;
            }
        }

        public Camera Camera
        {
            get
            {
                return camera;
            }
        }

        public ResolutionManager Resolution
        {
            get
            {
                return resolutionManager;
            }
        }

        public int GoldCurrent
        {
            get
            {
                return goldCurrent;
            }

            set
            {
                goldCurrent = value;
            }
        }

        public int GemCurrent
        {
            get
            {
                return gemCurrent;
            }

            set
            {
                gemCurrent = value;
            }
        }

        public Transform ParentWorldCanvas
        {
            get
            {
                return parentEffectWordCanvas;
            }
        }

        #endregion

        #region Unity Callbacks

        /// <summary>
        /// Sets the singleton and creates the obstacle list before Start runs, so InitObstacle has
        /// a list to fill.
        /// </summary>
        void Awake()
        {
            instance = this;
            listCachedObstacle = new List<MidleMapObstacle>();
        }

        // Use this for initialization
        IEnumerator Start()
        {
            // Start runs as a coroutine: it refreshes the resolution and waits a frame before
            // enabling the audio listener and resetting the counters.
            resolutionManager.RefreshResolution();
            yield return BetterCoroutines.WaitForEndOfFrame;
            audioListener.enabled = true;
            showSecondChanceDialog = false;

            goldCurrent = 0;
            gemCurrent = 0;

            count_monster_die = 0;

            count_monster_A_die = 0;
            count_monster_B_die = 0;
            count_monster_C_die = 0;
            count_monster_D_die = 0;
            count_monster_E_die = 0;


            // Background setup and touch init run before the waits below, so they do not depend on
            // the player mode.
            mainBackground.SetUp();

            heroTouch.Init();

            // Waits frame by frame until a battle mode is chosen; the method never gets past this
            // loop while the mode stays None.
            while (Player.Instance.Mode == Player.BattleMode.None)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            // Pools are needed before any hero or NPC can be spawned, so setup waits for
            // PoolManager to exist.
            while (PoolManager.Instance == null)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            // Only PVE builds a battle here, and Start waits for the whole setup coroutine to
            // finish before continuing.
            if (Player.Instance.Mode == Player.BattleMode.PVE)
            {
                yield return InitBattleSinglePlay();
            }
            // The skill party is loaded after setup because LoadSkillPaties reads the heroes
            // already placed in the left party.
            if (!string.IsNullOrEmpty(Player.Instance.IdCurrentSkillParty))
            {
                LoadSkillPaties();
            }
            isShowingRewardSpecial = false;
            isShowingRewardNormal = false;

            // Stored countdowns are loaded last; the second argument is the value used when
            // nothing is stored yet.
            count_show_items_powerup = ObscuredPrefs.GetInt(PREF_COUNT_SHOW_ITEMS_POWERUP, 7);
            count_show_items_buffhp = ObscuredPrefs.GetInt(PREF_COUNT_SHOW_ITEMS_BUFFHP, 15);
            count_show_items_shield = ObscuredPrefs.GetInt(PREF_COUNT_SHOW_ITEMS_SHIELD, 7);
            count_show_items_icecold = ObscuredPrefs.GetInt(PREF_COUNT_SHOW_ITEMS_ICECOLD, 6);
        }
        /// <summary>
        /// Hides the boss popup and the tutorial, empties the projectile lists and reward flags,
        /// then Dispose stops the coroutines and restores the time scale.
        /// </summary>
        private void OnDisable()
        {
            if (bossDangerPopup != null)
            {
                bossDangerPopup.gameObject.SetActive(false);
            }
            DisableTutorialMoveHand();
            listProjectileInBattle.Clear();
            listProjectileRainArrow.Clear();
            listProjectileSunshine.Clear();
            mapCurrent = null;
            countItemShowed = 0;
            isShowingRewardNormal = false;
            isShowingRewardSpecial = false;
            total_heath_left_party = 0;
            total_member_right_party = 0;
            Dispose();
            count_monster_die = 0;
            instance = null;

        }
        // Update is called once per frame
        void Update()
        {
            // Obstacles and projectiles are driven from here rather than by their own Update, and
            // only while Playing, so they freeze in Ready and Pause; null or inactive entries are
            // skipped rather than removed.
            if (state == BattleState.Playing)
            {
                for (int i = 0; i < listCachedObstacle.Count; i++)
                {
                    if (listCachedObstacle[i] != null && listCachedObstacle[i].gameObject.activeSelf)
                    {
                        listCachedObstacle[i].OnUpdate();
                    }
                }
                for (int i = 0; i < listProjectileSunshine.Count; i++)
                {
                    if (listProjectileSunshine[i] != null && listProjectileSunshine[i].gameObject.activeSelf)
                    {
                        listProjectileSunshine[i].OnUpdate();
                    }
                }
                for (int i = 0; i < listProjectileRainArrow.Count; i++)
                {
                    if (listProjectileRainArrow[i] != null && listProjectileRainArrow[i].gameObject.activeSelf)
                    {
                        listProjectileRainArrow[i].OnUpdate();
                    }
                }

            }
        }
        /// <summary>
        /// Only obstacles get a late tick, and only while Playing.
        /// </summary>
        void LateUpdate()
        {
            if (state == BattleState.Playing)
            {
                for (int i = 0; i < listCachedObstacle.Count; i++)
                {
                    if (listCachedObstacle[i] != null && listCachedObstacle[i].gameObject.activeSelf)
                    {
                        listCachedObstacle[i].OnLateUpdate();
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Besides switching the state, sets the global Time.timeScale to 0 or 1; resuming always
        /// sets 1, whatever scale was in use before pausing.
        /// </summary>
        public void PauseBattle(bool isPause)
        {
            state = isPause ? BattleState.Pause : BattleState.Playing;
            Time.timeScale = isPause ? 0 : 1;
        }
        /// <summary>
        /// The tutorial hand's tween loops forever, so it is killed before the hand is hidden;
        /// otherwise its OnUpdate would keep placing dots.
        /// </summary>
        public void DisableTutorialMoveHand()
        {
            if (tutorialhand_movehand != null)
            {
                if (DOTween.IsTweening(tutorialhand_movehand.transform))
                {
                    tutorialhand_movehand.transform.DOKill();
                }
                tutorialhand_movehand.SetActive(false);
            }


            // IsNullOrEmpty guards both a null and an empty dot list.
            if (!listDotTutorials.IsNullOrEmpty())
            {
                for (int i = 0; i < listDotTutorials.Count; i++)
                {
                    if (listDotTutorials[i] != null)
                    {
                        listDotTutorials[i].SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Loads the text asset at "Wave/" plus the wave number; a wave without its own asset uses
        /// the layout of wave 60, so with no "Wave/75" asset wave 75 plays the wave 60 layout.
        /// </summary>
        MapItem GetMap()
        {
            TextAsset textAsset = Resources.Load("Wave/" + currentWave, typeof(TextAsset)) as TextAsset;
            if (textAsset == null)
            {
                textAsset = Resources.Load("Wave/60", typeof(TextAsset)) as TextAsset;
            }
            // LitJson's JsonMapper turns the asset's JSON into a MapItem.
            return JsonMapper.ToObject<MapItem>(textAsset.text);
        }
        /// <summary>
        /// Adds up the AttackValue of heroes that meet the skill party's requirements and hands
        /// that sum to the spawned skill. For each requirement the first hero with the same
        /// BaseName and a MaxStar equal to the requirement's CurrentStar counts; a requirement no
        /// hero meets adds nothing, so two requirements of which only one is met by a hero with
        /// AttackValue 120 give 120.
        /// </summary>
        void LoadSkillPaties()
        {
            float attackValueBaseLeftgroup = 0;
            // The dictionary indexer throws KeyNotFoundException if the current skill party id is
            // not in DictAllSkillParties.
            ElementSkillParty elementSkillParty = DataManager.DictAllSkillParties[Player.Instance.IdCurrentSkillParty];

            List<Hero> listHero = new List<Hero>();
            // Non-hero or null slots in the left party fail the cast and are left out.
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                Hero hero = leftParty.Characters[i] as Hero;
                if (hero != null)
                {
                    listHero.Add(hero);
                }
            }
            for (int i = 0; i < elementSkillParty.ListHeroRequriment.Count; i++)
            {
                // Find returns the first match, so two identical requirements are both met by the
                // same hero and its attack counts twice.
                HeroInfo heroInfo = listHero.Find((Hero hero) => (hero.CachedHeroInfo.BaseName == elementSkillParty.ListHeroRequriment[i].BaseName && hero.CachedHeroInfo.MaxStar == elementSkillParty.ListHeroRequriment[i].CurrentStar))?.CachedHeroInfo;
                if (heroInfo != null)
                    attackValueBaseLeftgroup += heroInfo.AttackValue;
            }
            GameObject instanceSkill = null;
            // Only Rain_Arrows has a prefab here; any other skill type throws
            // NotSupportedException.
            switch (elementSkillParty.SkillType)
            {
                case SkillParty.Rain_Arrows:
                    {
                        instanceSkill = Resources.Load("Skill_Party/skill_rain_arrow") as GameObject;
                        GameObject _instanceSkill = Instantiate(instanceSkill, parentSkillParties);
                        RainArrows rainArrows = _instanceSkill.GetComponent<RainArrows>();
                        rainArrows.Set(elementSkillParty, attackValueBaseLeftgroup);
                        break;
                    }
                default:
                    throw new System.NotSupportedException("not supported type skill " + elementSkillParty.SkillType);
            }
        }
        /// <summary>
        /// Builds the first wave. Heroes are spawned before the map is read, then obstacles and
        /// enemies, then both parties are set up; the intro animations start only once the loading
        /// screen has hidden.
        /// </summary>
        IEnumerator InitBattleSinglePlay()
        {
            fullHeathLeftParty = 0;
            fullHeathRightParty = 0;
            state = BattleState.Ready;

            // Going through the property saves the wave and raises OnCurrentWaveChange; the same
            // value is kept in cachedPlayerWave.
            CurrentWave = cachedPlayerWave = Player.Instance.CurrentWave;
            yield return BetterCoroutines.WaitForEndOfFrame;
            List<Character> memberLeftSide = new List<Character>();
            List<Character> memberRightSide = new List<Character>();
            List<HeroInfo> listHeroInfo = new List<HeroInfo>();

            // Empty lineup slots become null placeholders so each hero keeps its slot index;
            // filled slots use a Clone of the player's stored HeroInfo.
            for (int i = 0; i < Player.Instance.PartyHeroes.Count; i++)
            {
                string heroName = Player.Instance.PartyHeroes[i];
                if (string.IsNullOrEmpty(heroName))
                {
                    listHeroInfo.Add(null);
                }
                else
                {
                    HeroInfo heroInfo = Player.Instance.DictHeroInfo[heroName].Clone() as HeroInfo;
                    listHeroInfo.Add(heroInfo);
                }
            }
            // mapCurrent is null while the heroes are spawned.
            mapCurrent = null;
            yield return InitLeftParty(listHeroInfo, memberLeftSide);
            mapCurrent = GetMap();
            InitObstacle(mapCurrent);


            List<AiType> listBaseAi = new List<AiType>();
            List<string> listNpcName = new List<string>();
            List<BaseNpc> listNpc = new List<BaseNpc>();
            bool isBoss = false;
            // Collects every entry's NPC name and AI type in ListBuc order; one Boss entry is
            // enough to make the wave a boss wave.
            for (int i = 0; i < mapCurrent.ListBuc.Count; i++)
            {
                BaseNpc baseNpc = DataManager.BaseNPC[mapCurrent.ListBuc[i].BaseNPC];
                if (baseNpc.Type == NpcType.Boss)
                {
                    isBoss = true;
                }
                listNpcName.Add(mapCurrent.ListBuc[i].BaseNPC);
                listBaseAi.Add(mapCurrent.ListBuc[i].AiType);
            }
            if (!isBoss)
            {
                for (int i = 0; i < listNpcName.Count; i++)
                {
                    yield return InitPveRightParty(new NpcInfo(listNpcName[i], currentWave), memberRightSide, listBaseAi[i]);
                }
            }
            else
            {
                // On a boss wave the boss names are split off so that every regular monster spawns
                // first and the bosses spawn last with AiType.Type_1.
                // Walked from the end, so a removal does not shift the entries still to check,
                // and each name keeps its own AI type.
                List<string> listBoss = new List<string>();
                for (int i = listNpcName.Count - 1; i >= 0; i--)
                {
                    BaseNpc baseNpc = DataManager.BaseNPC[mapCurrent.ListBuc[i].BaseNPC];
                    if (baseNpc.Type == NpcType.Boss)
                    {
                        // Inserting at the front while walking backwards keeps the bosses in their
                        // original map order.
                        listBoss.Insert(0, listNpcName[i]);
                        listNpcName.RemoveAt(i);
                        listBaseAi.RemoveAt(i);
                    }
                }

                for (int i = 0; i < listNpcName.Count; i++)
                {
                    // listBaseAi shrinks together with listNpcName, so index i stays valid for the
                    // regular monsters.
                    if (!listBaseAi.IsNullOrEmpty())
                    {
                        yield return InitPveRightParty(new NpcInfo(listNpcName[i], currentWave), memberRightSide, listBaseAi[i]);
                    }
                    else
                    {
                        yield return InitPveRightParty(new NpcInfo(listNpcName[i], currentWave), memberRightSide, AiType.Type_1);
                    }
                }

                for (int i = 0; i < listBoss.Count; i++)
                {
                    yield return InitPveRightParty(new NpcInfo(listBoss[i], currentWave), memberRightSide, AiType.Type_1);
                }
                // Switches to the boss music once all enemies are spawned.
                SoundManager.ChangeMusicWaveToBoss();

            }
            isWaveBoss = isBoss;
            // The heroes' party is set up only after the enemies exist.
            yield return leftParty.InitPartySinglePlay(memberLeftSide, true, true);


            if (!isBoss)
            {
                yield return rightParty.InitPartySinglePlay(memberRightSide, false, true, mapCurrent.ListBuc);
            }
            else
            {
                // The first boss among the spawned enemies is pulled out and handed to
                // InitPartyBoss on its own, and the first ListBuc entry with its name is removed
                // so the list passed along matches the remaining members. The break means only
                // that one boss is treated this way; any further boss stays among the regular
                // members.
                Character characterBoss = null;
                for (int i = 0; i < memberRightSide.Count; i++)
                {
                    string npcName = memberRightSide[i].Base_Character.Name;
                    if (DataManager.BaseNPC[npcName].Type == NpcType.Boss)
                    {
                        characterBoss = memberRightSide[i];
                        memberRightSide.Remove(memberRightSide[i]);
                        MapItem.BucMonster values = mapCurrent.ListBuc.Find((MapItem.BucMonster o) => o.BaseNPC == npcName);
                        if (values != null)
                        {
                            mapCurrent.ListBuc.Remove(values);
                        }
                        break;
                    }
                }
                yield return rightParty.InitPartyBoss(memberRightSide, characterBoss, true, mapCurrent.ListBuc);
            }
            useItemSunshine = false;
            // Starting health of each side, summed after both parties are set up.
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                fullHeathLeftParty += leftParty.Characters[i].CurrentHeath;
            }
            for (int i = 0; i < rightParty.Characters.Count; i++)
            {
                fullHeathRightParty += rightParty.Characters[i].CurrentHeath;
            }

            // Runs once the loading screen has hidden: a 2 second background animation whose
            // completion starts the battle, the 1.5 second ground animations, and the search for
            // the controlled hero.
            Action callBack = () =>
                {
                    mainBackground.AnimationStart(2f, this.CompleteAnimationBackground);
                    leftParty.StartAnimationGround(1.5f, PERCENT_SCALE_MAP);
                    rightParty.StartAnimationGround(1.5f, PERCENT_SCALE_MAP);
                    for (int i = 0; i < leftParty.Characters.Count; i++)
                    {
                        if (leftParty.Characters[i] != null)
                        {
                            Hero hero = leftParty.Characters[i] as Hero;
                            // The controlled hero is found by comparing the hero's ID with the
                            // player's HeroController; if none matches, currentCharacter stays
                            // null.
                            if (hero != null && hero.CachedHeroInfo.ID == Player.Instance.HeroController)
                            {
                                currentCharacter = leftParty.Characters[i];
                            }
                        }
                    }
                };

            GameManager.Instance.UILoadingScene.Hide(callBack);
        }

        /// <summary>
        /// Reveals both parties, then runs StartBattle as a BetterCoroutine tied to this component
        /// on the Update loop.
        /// </summary>
        void CompleteAnimationBackground()
        {
            leftParty.ShowCharacter();
            rightParty.ShowCharacter();

            this.StartBetterCoroutineLinked(StartBattle(), UpdateLoop.Update);
        }
        /// <summary>
        /// Waits for the parties to finish initializing, then shows the start banner, with a boss
        /// warning first on boss waves; the banner's callback makes every character fight and
        /// switches the state to Playing.
        /// </summary>
        IEnumerator StartBattle()
        {
            // Keeps waiting only while both parties still have an uninitialized member; as soon as
            // one party is fully initialized the loop ends.
            while (leftParty.Characters.FindAll((Character i) => i.IsInitialized == true).Count != leftParty.Characters.Count
                &&
                rightParty.Characters.FindAll((Character i) => i.IsInitialized == true).Count != rightParty.Characters.Count)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            // Runs when the start banner finishes: every character starts playing with automatic
            // behaviour on, and the heroes' MaxHeath is added to the party total.
            Action onComplete = () =>
            {
                for (int i = 0; i < leftParty.Characters.Count; i++)
                {
                    leftParty.Characters[i].StartPlayGame();
                    leftParty.Characters[i].CanAuto = true;
                    // Added onto, not reset here; OnDisable clears it.
                    total_heath_left_party += leftParty.Characters[i].MaxHeath;
                }

                for (int i = 0; i < rightParty.Characters.Count; i++)
                {
                    rightParty.Characters[i].StartPlayGame();
                }

                for (int i = 0; i < rightParty.Characters.Count; i++)
                {
                    rightParty.Characters[i].CanAuto = true;
                }
                isInitialized = true;

                // The tutorial, the party movement and every item drop are started only in PVE
                // mode; the state still becomes Playing in any mode.
                if (Player.Instance.Mode == Player.BattleMode.PVE)
                {
                    CheckWaveTutorial();
                    leftParty.State = Party.PartyState.Move;
                    rightParty.State = Party.PartyState.Move;
                    // Code move tutorial
                    if (!TutorialManager.Instance.IsHandMoveCharacter && this.currentWave == 1)
                    {
                        // Fixed local path for the tutorial hand. Its length is about 368.5, the
                        // distance from (160, 54) to (-195, -45), so with 10 dots they sit about
                        // 36.9 apart; dot i sits i steps from the start, so dot 0 is on the start
                        // and the last dot one step short of the end.
                        Vector3 startPos = new Vector3(160, 54, 0);
                        Vector3 endPos = new Vector3(-195, -45, 0);
                        float lenghtTwoPoint = Vector3.Distance(endPos, startPos);
                        float betweenTwoPoint = lenghtTwoPoint / listDotTutorials.Count;
                        Vector3 directionMove = (endPos - startPos).normalized;
                        var listPostionDot = new List<Vector3>();
                        for (int i = 0; i < listDotTutorials.Count; i++)
                        {
                            Vector3 itemPos = startPos + i * betweenTwoPoint * directionMove;
                            listPostionDot.Add(itemPos);
                        }
                        tutorialhand_movehand.SetActive(true);
                        tutorialhand_movehand.transform.localPosition = startPos;
                        int index = 0;
                        int maxCount = listPostionDot.Count - 1;
                        // Moves the hand along the path in 2 seconds, linearly and restarting
                        // forever. Each frame, once the hand is more than one spacing away from
                        // the next dot's position, that dot is shown there and the index moves on;
                        // stopping at Count - 1 leaves the last dot hidden, and a hidden hand
                        // hides all dots.
                        tutorialhand_movehand.transform.DOLocalMove(endPos, 2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).OnUpdate(() =>
                       {
                           if (index >= maxCount)
                               return;
                           if (Vector3.Distance(tutorialhand_movehand.transform.localPosition, listPostionDot[index]) > betweenTwoPoint && tutorialhand_movehand.activeSelf)
                           {
                               listDotTutorials[index].SetActive(true);
                               listDotTutorials[index].transform.localPosition = listPostionDot[index];
                               index++;
                           }
                           else if (!tutorialhand_movehand.activeSelf)
                           {
                               for (int i = 0; i < listDotTutorials.Count; i++)
                               {
                                   listDotTutorials[i].SetActive(false);
                               }
                           }

                       }).OnStepComplete(() =>
                       {
                           for (int i = 0; i < listDotTutorials.Count; i++)
                           {
                               listDotTutorials[i].SetActive(false);
                           }
                           index=0;
                       });
                    }
                    // The item tutorial runs once, on wave WAVE_TUTORIAL_RECEIVE_ITEM, until
                    // TutorialManager records it as done.
                    if (currentWave == WAVE_TUTORIAL_RECEIVE_ITEM && !TutorialManager.Instance.IsReceiveItemInBattle)
                    {
                        ShowTutorialWave_2();
                    }
                    // Boom and special-chest drops are started only here because each schedules
                    // its next drop itself; the other four are evaluated again at every new wave.
                    DropItems_Boom();
                    DropItems_RewardSpecial();
                    DropItem_RewardNormal();
                    DropItem_IceCold();
                    DropItem_Shield();
                    DropItems_Sunshine();
                }
                state = BattleState.Playing;
                showMiniTutorialBattle = false;
            };
            // With no map loaded nothing ever calls onComplete, so the state stays Ready.
            if (mapCurrent != null)
            {
                bool isBoss = false;
                for (int i = 0; i < mapCurrent.ListBuc.Count; i++)
                {
                    BaseNpc baseNpc = DataManager.BaseNPC[mapCurrent.ListBuc[i].BaseNPC];
                    if (baseNpc.Type == NpcType.Boss)
                    {
                        isBoss = true;
                    }
                }
                if (!isBoss)
                {
                    battleStartAnimation.ShowTextBattle(onComplete);
                }
                else
                {
                    Action showBatle = () =>
                    {
                        battleStartAnimation.ShowTextBattle(onComplete);
                    };
                    // On boss waves the danger popup plays first and the start banner follows when
                    // it closes.
                    bossDangerPopup.Show(showBatle);
                }
            }
            // Until the move-hand tutorial is done, the preview dots are shown at their stored
            // positions.
            if (!TutorialManager.Instance.IsHandMoveCharacter)
            {
                for (int i = 0; i < listPostitionDot_tutorials.Count; i++)
                {
                    listDotTutorials_previews[i].SetActive(true);
                    listDotTutorials_previews[i].transform.position = listPostitionDot_tutorials[i];

                }
            }
        }
        /// <summary>
        /// The show callback receives the tutorial's button, pauses the battle and makes the button
        /// resume it. The completion callback resumes the battle, marks the tutorial as done and
        /// adds 2 to the Quantity of every entry in Player.Instance.ListItemInfo.
        /// </summary>
        void ShowTutorialWave_2()
        {
            Action logicCompleteTutorial = () =>
            {
                PauseBattle(false);
                TutorialManager.Instance.IsReceiveItemInBattle = true;
                for (int i = 0; i < Player.Instance.ListItemInfo.Count; i++)
                {
                    Player.Instance.ListItemInfo[i].Quantity += 2;
                }
            };

            Action<Button> actionLogicShowTutorial = (Button btn) =>
            {
                btn.onClick.AddListener(() =>
                {
                    PauseBattle(false);
                });
                PauseBattle(true);
            };
            UIBattleManager.Instance.Tutorial_Wave_2.Show(actionLogicShowTutorial, logicCompleteTutorial);
        }
        /// <summary>
        /// Spawns one hero per lineup slot from a pool keyed by BaseName and star, for example
        /// BaseName archer at star 3 uses pool "archer_3" loaded from "Hero/archer". A null slot
        /// adds a null member so positions line up, and a frame passes after each new pool is
        /// created.
        /// </summary>
        IEnumerator InitLeftParty(List<HeroInfo> heroInfo, List<Character> members)
        {
            int countMember = 0;
            for (int i = 0; i < heroInfo.Count; i++)
            {
                if (heroInfo[i] == null)
                {
                    members.Add(null);
                }
                else
                {
                    string current_name_hero = heroInfo[i].BaseName + "_" + heroInfo[i].CurrentStar;
                    if (!PoolManager.Pools.ContainsKey(current_name_hero))
                    {
                        PoolManager.InitPool(current_name_hero, "Hero/" + heroInfo[i].BaseName);
                        yield return BetterCoroutines.WaitForEndOfFrame;
                    }
                    GameObject objectCharacter = PoolManager.Get(current_name_hero);
                    // Heroes start just outside the screen's top-left corner, 10 units left and 10
                    // up.
                    objectCharacter.transform.position = new Vector3(resolutionManager.ScreenTopLeft.x - 10, resolutionManager.ScreenTopLeft.y + 10, objectCharacter.transform.position.z);
                    objectCharacter.name = current_name_hero;
                    Character script = objectCharacter.GetComponent<Character>();
                    script.Init(heroInfo[i], leftParty);
                    // The AI type comes from DataManager.BaseHeroes keyed by the hero's Name, not
                    // its BaseName.
                    script.SetAiType(DataManager.BaseHeroes[heroInfo[i].Name].AIType);
                    members.Add(script);
                    countMember++;
                }
            }
        }
        /// <summary>
        /// Spawns one enemy from a pool keyed by its Name; the prefab is loaded from "Hero/" when
        /// the name is also a hero key, otherwise from "Monster/". It starts 10 units right of and
        /// 10 above the screen's top-right corner, and one frame passes after each enemy.
        /// </summary>
        IEnumerator InitPveRightParty(NpcInfo npcInfo, List<Character> members, AiType aiType = AiType.Type_1)
        {
            if (!PoolManager.Pools.ContainsKey(npcInfo.Name))
            {
                if (DataManager.BaseHeroes.ContainsKey(npcInfo.Name))
                {
                    PoolManager.InitPool(npcInfo.Name, "Hero/" + npcInfo.Base_Name);
                }
                else
                {
                    PoolManager.InitPool(npcInfo.Name, "Monster/" + npcInfo.Base_Name);
                }
            }
            GameObject objectCharacter = PoolManager.Get(npcInfo.Name);
            objectCharacter.transform.position = new Vector3(resolutionManager.ScreenTopRight.x + 10, resolutionManager.ScreenTopRight.y + 10, objectCharacter.transform.position.z);
            objectCharacter.name = npcInfo.Name;
            Character character = objectCharacter.GetComponent<Character>();
            // Pooled objects can come back with the Character component disabled, so it is turned
            // on before Init.
            if (!character.enabled)
            {
                character.enabled = true;
            }
            // The AI type is stored on the NpcInfo and set on the character before Init runs.
            npcInfo.AIType = aiType;
            character.SetAiType(aiType);
            character.Init(npcInfo, rightParty);
            members.Add(character);
            yield return BetterCoroutines.WaitForEndOfFrame;
        }

        #region Comet 
        /// <summary>
        /// Adds and removes are not checked for duplicates or absent entries.
        /// </summary>
        public void AddProjectile(Battle.Projectile.Projectile projectile)
        {
            listProjectileInBattle.Add(projectile);
        }

        public void RemoveProjectile(Battle.Projectile.Projectile projectile)
        {
            listProjectileInBattle.Remove(projectile);
        }
        #endregion

        #region Mode battle pve

        /// <summary>
        /// Ends the current wave: the heroes other than the controlled one stop picking targets,
        /// this wave's obstacles are returned to their pools or destroyed, and the wave counter
        /// advances before the next wave is started or a dialog is shown.
        /// </summary>
        public void NextWave()
        {
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                if (leftParty.Characters[i] != null && leftParty.Characters[i] != currentCharacter)
                {
                    // These heroes get WaitNextFindTarget once the next wave's enemies are set up
                    // in ModePVE_NextWave.
                    leftParty.Characters[i].CanFightTarget = false;
                }
            }
            for (int i = 0; i < listCachedObstacle.Count; i++)
            {
                if (listCachedObstacle[i] != null)
                {
                    // Obstacles carrying PoolItems are despawned back to their pool; any other
                    // obstacle is destroyed.
                    PoolItems pool = listCachedObstacle[i].GetComponent<PoolItems>();
                    if (pool != null)
                    {
                        pool.DeSpwan();
                    }
                    else
                    {
                        Destroy(listCachedObstacle[i].gameObject);
                    }
                }
            }
            listCachedObstacle.Clear();

            // Stays false until ModePVE_NextWave has prepared the new enemies, so no normal chest
            // drops in between.
            isInitialized = false;
            bool isPopWave = false;
            // The increment goes through the property, so the new wave is saved, broadcast and
            // reported before anything else happens.
            CurrentWave++;
            // The last entry of LIST_CHECK_POINT is taken as the highest checkpoint; up to it,
            // reaching a wave that is in the list shows the next-wave dialog instead of starting
            // the wave directly.
            if (currentWave <= Constant.LIST_CHECK_POINT[Constant.LIST_CHECK_POINT.Count - 1])
            {
                isPopWave = Constant.LIST_CHECK_POINT.Exists((i) => i == currentWave);
            }
            else
            {
                isPopWave = (currentWave == this.CurrentWave + 4);
            }
            if (isPopWave)
            {
                UIBattleManager.Instance.NextWaveDialog.Show();
            }
            else
            {
                StartCoroutine(ModePVE_NextWave());
            }
        }
        /// <summary>
        /// Spawns the map's obstacles when HasVatCan is set. Each obstacle type gets a pool named
        /// "Map_" plus the background's map index and the helper's obstacle name, created on first
        /// use from the "Map/" prefab under a new holder object beneath PoolManager; each instance
        /// is reparented, given its data and the resolution, and cached for the update loops.
        /// </summary>
        void InitObstacle(MapItem mapCurrent)
        {
            if (mapCurrent.HasVatCan)
            {
                for (int i = 0; i < mapCurrent.Vat_Can.Count; i++)
                {
                    string obName = ("Map_" + mainBackground.IndexMap + "/" + GameHelper.LoadNameObstaceMap(mainBackground.IndexMap, mapCurrent.Vat_Can[i].Type_VatCan));
                    if (!PoolManager.Pools.ContainsKey(obName))
                    {
                        GameObject originalFireBill = Resources.Load("Map/" + obName) as GameObject;
                        GameObject newGameObj = new GameObject(obName);
                        newGameObj.transform.SetParent(PoolManager.Instance.transform);
                        PoolSettings pool = new PoolSettings(obName, originalFireBill, newGameObj.transform);
                        PoolManager.InsertPool(pool);
                    }
                    GameObject go = PoolManager.Get(obName);
                    go.transform.SetParent(obstacleParent);
                    MidleMapObstacle mm = go.GetComponent<MidleMapObstacle>();
                    mm.Set(mapCurrent.Vat_Can[i], resolutionManager);
                    listCachedObstacle.Add(mm);
                }
            }
        }
        /// <summary>
        /// Builds the next wave while the heroes stay in place: it clears the old ground stones,
        /// loads and spawns the new map and enemies, schedules the per-wave drops and switches the
        /// enemies to automatic behaviour once they are initialized.
        /// </summary>
        IEnumerator ModePVE_NextWave()
        {
            // Ground stones left from the previous wave are destroyed and their list emptied.
            if (!rightParty.ListGroundStone.IsNullOrEmpty())
            {
                for (int i = 0; i < rightParty.ListGroundStone.Count; i++)
                {
                    if (rightParty.ListGroundStone[i] != null)
                    {
                        Destroy(rightParty.ListGroundStone[i].gameObject);
                    }
                }
                rightParty.ListGroundStone.Clear();
            }
            mapCurrent = null;
            List<Character> memberRightSide = new List<Character>();

            mapCurrent = GetMap();
            InitObstacle(mapCurrent);
            List<string> listNpcName = new List<string>();
            List<AiType> listBaseAI = new List<AiType>();
            List<BaseNpc> listNpc = new List<BaseNpc>();
            bool isBoss = false;
            for (int i = 0; i < mapCurrent.ListBuc.Count; i++)
            {
                BaseNpc baseNpc = DataManager.BaseNPC[mapCurrent.ListBuc[i].BaseNPC];
                if (baseNpc.Type == NpcType.Boss)
                {
                    isBoss = true;
                }
                listNpcName.Add(mapCurrent.ListBuc[i].BaseNPC);
                listBaseAI.Add(mapCurrent.ListBuc[i].AiType);
            }
            // Regular wave: enemies move at once, each gets a defense effect with argument 1, and
            // the heroes other than the controlled one start looking for targets again.
            if (!isBoss)
            {

                for (int i = 0; i < listNpcName.Count; i++)
                {
                    yield return InitPveRightParty(new NpcInfo(listNpcName[i], currentWave), memberRightSide, listBaseAI[i]);
                }
                yield return rightParty.InitPartySinglePlay(memberRightSide, false, false, mapCurrent.ListBuc);
                rightParty.ShowCharacter();
                rightParty.State = Party.PartyState.Move;
                for (int i = 0; i < rightParty.Characters.Count; i++)
                {
                    rightParty.Characters[i].StartPlayGame();
                    EffectDefense effectDefense = EffectBattle.GetEffectDefense();
                    effectDefense.Init(rightParty.Characters[i], 1);
                }
                for (int i = 0; i < leftParty.Characters.Count; i++)
                {
                    if (leftParty.Characters[i] != null && leftParty.Characters[i] != currentCharacter)
                    {
                        this.StartBetterCoroutineLinked(leftParty.Characters[i].WaitNextFindTarget());
                    }
                }

            }
            else
            {
                // Walked from the end, as in InitBattleSinglePlay.
                List<string> listBoss = new List<string>();
                // Same split as the first wave: bosses are set aside so the regular monsters spawn
                // first.
                for (int i = listNpcName.Count - 1; i >= 0; i--)
                {
                    BaseNpc baseNpc = DataManager.BaseNPC[mapCurrent.ListBuc[i].BaseNPC];
                    if (baseNpc.Type == NpcType.Boss)
                    {
                        listBoss.Insert(0, listNpcName[i]);
                        listNpcName.RemoveAt(i);
                        listBaseAI.RemoveAt(i);
                    }
                }

                for (int i = 0; i < listNpcName.Count; i++)
                {
                    if (!listBaseAI.IsNullOrEmpty())
                    {
                        yield return InitPveRightParty(new NpcInfo(listNpcName[i], currentWave), memberRightSide, listBaseAI[i]);
                    }
                    else
                    {
                        yield return InitPveRightParty(new NpcInfo(listNpcName[i], currentWave), memberRightSide, AiType.Type_1);
                    }
                }

                for (int i = 0; i < listBoss.Count; i++)
                {
                    yield return InitPveRightParty(new NpcInfo(listBoss[i], currentWave), memberRightSide, AiType.Type_1);
                }

                // As on the first wave, the first boss found is handed to InitPartyBoss separately
                // and its ListBuc entry removed.
                Character characterBoss = null;
                for (int i = 0; i < memberRightSide.Count; i++)
                {
                    string npcName = memberRightSide[i].Base_Character.Name;
                    if (DataManager.BaseNPC[npcName].Type == NpcType.Boss)
                    {
                        characterBoss = memberRightSide[i];
                        memberRightSide.Remove(memberRightSide[i]);
                        MapItem.BucMonster values = mapCurrent.ListBuc.Find((MapItem.BucMonster o) => o.BaseNPC == npcName);
                        if (values != null)
                        {
                            mapCurrent.ListBuc.Remove(values);
                        }
                        break;
                    }
                }
                yield return rightParty.InitPartyBoss(memberRightSide, characterBoss, false, mapCurrent.ListBuc);
                rightParty.ShowCharacter();
                SoundManager.ChangeMusicWaveToBoss();
                // On boss waves the enemies start moving and the heroes retarget only after the
                // danger popup closes.
                Action actionCompletePopupDangerBoss = () =>
                {
                    rightParty.State = Party.PartyState.Move;
                    for (int i = 0; i < rightParty.Characters.Count; i++)
                    {
                        rightParty.Characters[i].StartPlayGame();
                        EffectDefense effectDefense = EffectBattle.GetEffectDefense();
                        effectDefense.Init(rightParty.Characters[i], 1);
                    }
                    for (int i = 0; i < leftParty.Characters.Count; i++)
                    {
                        if (leftParty.Characters[i] != null && leftParty.Characters[i] != currentCharacter)
                        {
                            this.StartBetterCoroutineLinked(leftParty.Characters[i].WaitNextFindTarget());
                        }
                    }
                };
                bossDangerPopup.Show(actionCompletePopupDangerBoss);
            }
            isWaveBoss = isBoss;
            // Recomputed from the new enemies' CurrentHeath.
            fullHeathRightParty = 0;
            for (int i = 0; i < rightParty.Characters.Count; i++)
            {
                fullHeathRightParty += rightParty.Characters[i].CurrentHeath;
            }
            if (currentWave == WAVE_TUTORIAL_RECEIVE_ITEM && !TutorialManager.Instance.IsReceiveItemInBattle)
            {
                ShowTutorialWave_2();
            }
            // Cleared before DropItems_Sunshine so a sunshine can be scheduled for this wave.
            useItemSunshine = false;

            //drop item
            DropItem_RewardNormal();
            DropItem_IceCold();
            DropItem_Shield();
            DropItems_Sunshine();

            showMiniTutorialBattle = false;
            // Find returns the first initialized enemy or null, and Unity's bool conversion treats
            // null as false, so this waits until at least one enemy is initialized.
            while (!rightParty.Characters.Find((i) => i.IsInitialized))
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            // Automatic behaviour is turned on for all enemies first; CheckWaveTutorial then turns
            // it back off on the early waves.
            for (int i = 0; i < rightParty.Characters.Count; i++)
            {
                rightParty.Characters[i].CanAuto = true;
            }
            CheckWaveTutorial();
            isInitialized = true;
        }
        #endregion
        /// <summary>
        /// Clears the shared references, restores a time scale of 1 so leaving a paused battle does
        /// not leave the game frozen, and stops the BetterCoroutines, ending the drop timers.
        /// </summary>
        void Dispose()
        {
            listCachedObstacle = null;
            instance = null;
            currentCharacter = null;
            character_reborn = false;
            useItemSunshine = false;
            PauseBattle(false);
            BetterCoroutines.StopAll();
        }

        /// <summary>
        /// Shows the loading screen with an empty completion callback.
        /// </summary>
        public void Back()
        {
            GameManager.Instance.UILoadingScene.Show(() =>
            {
            });
        }
        /// <summary>
        /// Shows the power-up mini tutorial unless another mini tutorial has already been shown
        /// this wave.
        /// </summary>
        public void ActiveMiniTutorial_PowerUp()
        {
            if (!showMiniTutorialBattle)
            {
                showMiniTutorialBattle = true;
                UIBattleManager.Instance.MainUI.ActiveMiniTutorial_PowerUp();
            }

        }
        /// <summary>
        /// Suggests the party heal when the heroes' current health is below half their starting
        /// maximum and the player holds more than one buff item; for example 400 out of 1000 gives
        /// 0.4, which qualifies with at least 2 buff items.
        /// </summary>
        public void ActiveMiniTutorial_BuffParty()
        {
            if (showMiniTutorialBattle)

                return;
            float heathCurrentLeftGroup = 0;
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                heathCurrentLeftGroup += leftParty.Characters[i].CurrentHeath;
            }
            float heathLeftGroupPercent = heathCurrentLeftGroup / total_heath_left_party;
            if (heathLeftGroupPercent < 0.5f)
            {
                ItemInfo itemInfo = Player.Instance.ListItemInfo.Find((i) => i.ItemType == ItemType.Buff_Hp_Party);
                if (itemInfo != null)
                {
                    if (itemInfo.Quantity > 1)
                    {
                        showMiniTutorialBattle = true;
                        UIBattleManager.Instance.MainUI.ActiveMiniTutorial_BuffHP();
                    }
                }
            }
        }
        /// <summary>
        /// Needs more than three enemies and the heroes below half health, then picks ice cold or
        /// defense with equal odds; if the picked item is missing or at zero, nothing is shown even
        /// when the other item is available.
        /// </summary>
        public void ActiveMiniTutorial_IceCold_Or_Defense()
        {
            if (showMiniTutorialBattle)
                return;
            float heathCurrentLeftGroup = 0;
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                heathCurrentLeftGroup += leftParty.Characters[i].CurrentHeath;
            }
            float heathLeftGroupPercent = heathCurrentLeftGroup / total_heath_left_party;
            if ((rightParty.Characters.Count > 3) && (heathLeftGroupPercent < 0.5f))
            {
                ItemInfo itemInfo;
                // Range with int arguments excludes the maximum, so rdIndex is 0 or 1 and the
                // default branch is not reached.
                int rdIndex = UnityEngine.Random.Range(0, 2);
                switch (rdIndex)
                {
                    case 0:
                        itemInfo = Player.Instance.ListItemInfo.Find((i) => i.ItemType == ItemType.Ice_Cold_Party);
                        if (itemInfo != null)
                        {
                            if (itemInfo.Quantity > 0)
                            {
                                showMiniTutorialBattle = true;
                                UIBattleManager.Instance.MainUI.ActiveMiniTutorial_IceCold();
                            }
                        }
                        break;
                    case 1:
                        itemInfo = Player.Instance.ListItemInfo.Find((i) => i.ItemType == ItemType.Defense_Party);
                        if (itemInfo != null)
                        {
                            if (itemInfo.Quantity > 0)
                            {
                                showMiniTutorialBattle = true;
                                UIBattleManager.Instance.MainUI.ActiveMiniTutorial_Defense();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Hides the drag circles and, while the move-hand tutorial is unfinished, shows the
        /// tutorial hand again.
        /// </summary>
        public void DisableCircleTouch()
        {
            circleTouchBegan.gameObject.SetActive(false);
            circleTouchEnd.gameObject.SetActive(false);
            if (!TutorialManager.Instance.IsHandMoveCharacter)
            {
                tutorialhand_movehand.SetActive(true);
            }

        }
        /// <summary>
        /// Marks the move-hand tutorial done in TutorialManager, hides the preview dots and stops
        /// the hand and its dots.
        /// </summary>
        public void CompleteTutorialMoveHand()
        {
            TutorialManager.Instance.IsHandMoveCharacter = true;
            for (int i = 0; i < listDotTutorials_previews.Count; i++)
            {
                listDotTutorials_previews[i].SetActive(false);
            }
            DisableTutorialMoveHand();
        }
        /// <summary>
        /// Hides the tutorial hand during a drag, places the start and end circles and the line
        /// between them, and turns the start circle toward the drag. canShoot is passed to both
        /// circles' SetActive.
        /// </summary>
        public void SetCircleTouch(Vector3 startPosition, Vector3 endPosition, float length, bool canShoot)
        {
            if (!TutorialManager.Instance.IsHandMoveCharacter)
            {
                tutorialhand_movehand.SetActive(false);
            }

            circleTouchBegan.gameObject.SetActive(true);
            circleTouchEnd.gameObject.SetActive(true);
            circleTouchBegan.SetActive(canShoot);
            circleTouchEnd.SetActive(canShoot);
            circleTouchBegan.transform.position = startPosition;
            circleTouchEnd.transform.position = endPosition;

            circleTouchLineRenderer.SetPosition(0, startPosition);
            circleTouchLineRenderer.SetPosition(1, endPosition);

            // The drag's angle in degrees plus 135: dragging straight right gives 0 + 135 = 135,
            // straight up gives 90 + 135 = 225.
            float rotationZ = (Mathf.Atan2(endPosition.y - startPosition.y, endPosition.x - startPosition.x) * Mathf.Rad2Deg) + 135;

            circleTouchBegan.transform.localEulerAngles = new Vector3(0f, 0f, rotationZ);
        }

        #region Drop reward

        /// <summary>
        /// Starts a special chest countdown once a rewarded ad is ready, waiting for one if needed.
        /// If no special chest is pending, the delay is a whole number of seconds from 90 to 149 up
        /// to wave 50 and from 180 to 299 after; the int overload of Random.Range excludes the
        /// maximum.
        /// </summary>
        void DropItems_RewardSpecial()
        {
            Action CompleteAdsVideo = () =>
            {
                if (isShowingRewardSpecial == false)
                {
                    float timeWaitToInit = 90;
                    if (currentWave <= 50)
                    {
                        timeWaitToInit = UnityEngine.Random.Range(90, 150);
                    }
                    else
                    {
                        timeWaitToInit = UnityEngine.Random.Range(180, 300);
                    }
                    this.StartBetterCoroutineLinked(WaitToDrop_RewardSpecial(timeWaitToInit));
                }
            };

            if (Advertising.IsRewardedAdReady())
            {
                CompleteAdsVideo?.Invoke();
            }
            else
            {
                this.StartBetterCoroutineLinked(WaitForRewardVideo(CompleteAdsVideo));
            }
        }
        /// <summary>
        /// Checks the ad every frame until one is ready, then runs the callback.
        /// </summary>
        IEnumerator WaitForRewardVideo(Action callBack)
        {
            while (!Advertising.IsRewardedAdReady())
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            callBack?.Invoke();
        }
        IEnumerator WaitToDrop_RewardSpecial(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            ShowRewardSpecial();
        }
        /// <summary>
        /// Spawns the special chest from the pool at one of the drop positions allowed for the
        /// current wave, for example wave 30 allows indices 0, 1, 2 and 4 and Range(0, 4) picks one
        /// of them, and hands GetRewardSpecial to the chest as its callback.
        /// </summary>
        void ShowRewardSpecial()
        {
            // Set before spawning; it is cleared only after a claim or when the controlled hero is
            // missing or dead at the hit.
            isShowingRewardSpecial = true;

            string nameReward = "item_reward_special";

            if (!PoolManager.Pools.ContainsKey(nameReward))
            {
                PoolManager.InitPool(nameReward, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[nameReward].Get;

            List<int> listIndexItemsCanAvailable = new List<int>();
            if (currentWave <= 20)
            {
                //bomb, cold, defense
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(3);

            }
            else if (currentWave <= 50)
            {
                //bomb, cold, defense, powerup
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(4);

            }
            else if (currentWave <= 75)
            {
                //cold, buffhp, powerup
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }
            else
            {
                //defense, cold, buffhp, powerup
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }



            int typeItem = UnityEngine.Random.Range(0, listIndexItemsCanAvailable.Count);

            // The allowed indices go up to 4, so listPositionDropItems needs at least five entries
            // here.
            instanceItem.transform.position = listPositionDropItems[listIndexItemsCanAvailable[typeItem]].position;

            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

            ItemReward itemReward = itemScript as ItemReward;

            if (itemReward != null)
            {
                itemReward.InitRewardSpecial(GetRewardSpecial);
            }
            itemScript.Move();
        }
        public void AddProjectileSunshine(ProjectileSunshine sunshine)
        {
            listProjectileSunshine.Add(sunshine);
        }
        /// <summary>
        /// Tolerates a null list and an entry that was never added.
        /// </summary>
        public void RemoveProjectileSunshine(ProjectileSunshine sunshine)
        {
            if (listProjectileSunshine != null)
            {
                if (listProjectileSunshine.Contains(sunshine))
                    listProjectileSunshine.Remove(sunshine);
            }
        }

        /// <summary>
        /// Drops the normal chest only while the battle is Playing and the wave is initialized,
        /// choosing its position from the same wave bands as the special chest; otherwise the
        /// pending flag is cleared.
        /// </summary>
        void ShowRewardNormal()
        {
            if (state == BattleState.Playing && isInitialized)
            {
                string nameReward = "item_reward_normal";

                if (!PoolManager.Pools.ContainsKey(nameReward))
                {
                    PoolManager.InitPool(nameReward, "Item");
                }
                GameObject instanceItem = PoolManager.Pools[nameReward].Get;

                List<int> listIndexItemsCanAvailable = new List<int>();
                if (currentWave <= 20)
                {
                    //bomb, cold, defense
                    listIndexItemsCanAvailable.Add(0);
                    listIndexItemsCanAvailable.Add(1);
                    listIndexItemsCanAvailable.Add(3);

                }
                else if (currentWave <= 50)
                {
                    //bomb, cold, defense, powerup
                    listIndexItemsCanAvailable.Add(0);
                    listIndexItemsCanAvailable.Add(1);
                    listIndexItemsCanAvailable.Add(2);
                    listIndexItemsCanAvailable.Add(4);

                }
                else if (currentWave <= 75)
                {
                    //cold, buffhp, powerup
                    listIndexItemsCanAvailable.Add(1);
                    listIndexItemsCanAvailable.Add(3);
                    listIndexItemsCanAvailable.Add(4);
                }
                else
                {
                    //defense, cold, buffhp, powerup
                    listIndexItemsCanAvailable.Add(1);
                    listIndexItemsCanAvailable.Add(2);
                    listIndexItemsCanAvailable.Add(3);
                    listIndexItemsCanAvailable.Add(4);
                }

                int typeItem = UnityEngine.Random.Range(0, listIndexItemsCanAvailable.Count);

                instanceItem.transform.position = listPositionDropItems[listIndexItemsCanAvailable[typeItem]].position;

                Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

                ItemReward itemReward = itemScript as ItemReward;

                itemReward.InitRewardNormal(GetRewardNormal);

                itemScript.Move();
            }
            else
            {
                // No chest this time, so a later tenth wave may offer one.
                isShowingRewardNormal = false;
            }
        }

        /// <summary>
        /// Schedules a normal chest on every tenth wave, such as 10, 20 and 30, when none is
        /// pending, after a random delay between 0 and 3 seconds.
        /// </summary>
        void DropItem_RewardNormal()
        {
            if ((isShowingRewardNormal == false) && currentWave > 1 && currentWave % 10 == 0)
            {
                isShowingRewardNormal = true;
                float timeWaitToInit = UnityEngine.Random.Range(0f, 3f);
                this.StartBetterCoroutineLinked(WaitToInitRewardNormal(timeWaitToInit));
            }
        }

        IEnumerator WaitToInitRewardNormal(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            ShowRewardNormal();
        }
        /// <summary>
        /// You will receive the golds, item as gold, buff hp, article, power up.
        /// </summary>
        /// <param name="itemReward"></param>
        void GetRewardNormal(ItemReward itemReward)
        {
            // Normal chests always give gold from Formula.CalculateGoldReceiveNormal for this wave
            // plus one random item; the chest flies to its marker at a speed of 35, then despawns,
            // is reported and shows the claim button, and claiming clears the pending flag.
            int goldAdded = Formula.CalculateGoldReceiveNormal(currentWave);

            int item_Quantity = 1;
            // Int Range excludes 4, so the index is 0 to 3 and the default branch is not reached.
            int indexRandomItem = UnityEngine.Random.Range(0, 4);
            ItemInfo itemInfo = null;
            switch (indexRandomItem)
            {
                case 0:
                    itemInfo = new ItemInfo(ItemType.Buff_Hp_Party, item_Quantity);
                    break;
                case 1:
                    itemInfo = new ItemInfo(ItemType.PowerUp_Character, item_Quantity);
                    break;
                case 2:
                    itemInfo = new ItemInfo(ItemType.Ice_Cold_Party, item_Quantity);
                    break;
                case 3:
                    itemInfo = new ItemInfo(ItemType.Defense_Party, item_Quantity);
                    break;
                default:
                    throw new System.NotSupportedException("not supported index: " + indexRandomItem);
            }

            isShowingRewardNormal = true;
            itemReward.transform.DOLocalMove(positionRewardNormal.position, 35).SetSpeedBased(true).SetEase(Ease.InOutQuad).OnComplete(() =>
                   {
                       itemReward.Despawn();
                       FireBaseManager.PlayerHit_ChestNormal();

                       Action actionCompleteClaim = () => { isShowingRewardNormal = false; };
                       UIBattleManager.Instance.MainUI.SetButtonRewardNormal(goldAdded, itemInfo, actionCompleteClaim);


                   });
        }
        void GetRewardSpecial(ItemReward itemReward)
        {
            // Nothing is given if the controlled hero is missing or dead. The chest is then lost and
            // the wait for the next one starts again.
            if (currentCharacter == null || currentCharacter.IsDead)
            {
                itemReward.Despawn();
                isShowingRewardSpecial = false;
                DropItems_RewardSpecial();
                return;
            }
            // Six equally likely outcomes to start with. Waves divisible by 5 add two defense and
            // two ice cold, so defense and ice cold are each 3 in 10. Other waves from 10 to 29,
            // such as 13, add four gem and two gold instead: gem 5 in 12, gold 3 in 12, every
            // other outcome 1 in 12.
            var _package = new List<string>
            {
                "gold",
                "gem",
                "item_buff",
                "item_ice_cold",
                "item_defense",
                "item_powerup",

            };
            if (currentWave % 5 == 0 || currentWave % 10 == 0)
            {
                _package.Add("item_defense"); _package.Add("item_defense");
                _package.Add("item_ice_cold"); _package.Add("item_ice_cold");
            }
            else if ((currentWave / 10) == 1 || (currentWave / 10 == 2))
            {
                _package.Add("gem"); _package.Add("gem");
                _package.Add("gem"); _package.Add("gem");
                _package.Add("gold"); _package.Add("gold");
            }

            Currency currency = null;
            ItemInfo itemInfo = null;

            int item_Quantity = 0;

            int indexRandomItem = UnityEngine.Random.Range(0, _package.Count);
            string itemType = _package[indexRandomItem];
            switch (itemType)
            {
                case "gold":
                    {
                        int goldAdded = Formula.CalculateGoldReceiveSpecial(currentWave);
                        currency = new Currency((ObscuredInt)goldAdded, 0);
                    }
                    break;
                case "gem":
                    {
                        int gemAdded = Formula.CalculateGemReceiveSpeical(currentWave);
                        currency = new Currency(0, (ObscuredInt)gemAdded);
                    }
                    break;
                case "item_buff":
                    // Range(2, 4) with ints yields 2 or 3 items.
                    item_Quantity = UnityEngine.Random.Range(2, 4);
                    itemInfo = new ItemInfo(ItemType.Buff_Hp_Party, item_Quantity);
                    break;
                case "item_ice_cold":
                    item_Quantity = 2;
                    itemInfo = new ItemInfo(ItemType.Ice_Cold_Party, item_Quantity);
                    break;
                case "item_defense":
                    item_Quantity = 2;
                    itemInfo = new ItemInfo(ItemType.Defense_Party, item_Quantity);
                    break;
                case "item_powerup":
                    item_Quantity = UnityEngine.Random.Range(2, 4);
                    itemInfo = new ItemInfo(ItemType.PowerUp_Character, item_Quantity);
                    break;

                default:
                    throw new NotSupportedException("not supported item: " + itemType);

            }

            // After the flight the chest despawns and is reported, and the claim button is shown;
            // claiming clears IsShowingAds and the pending flag, then starts the countdown to the
            // next special chest.
            itemReward.transform.DOLocalMove(positionRewardSpecial.position, 35).SetSpeedBased(true).SetEase(Ease.InOutQuad).OnComplete(() =>
                  {
                      itemReward.Despawn();

                      FireBaseManager.PlayerHit_ChestGold();

                      Action actionCompleteClaim = () =>
                      {
                          Player.Instance.IsShowingAds = false;
                          isShowingRewardSpecial = false;
                          DropItems_RewardSpecial();
                      };
                      UIBattleManager.Instance.MainUI.SetButtonRewardSpecial(currency, itemInfo, actionCompleteClaim);
                  });
        }

        #endregion


        public void ShowEffectLose(Action callBack)
        {
            animationEffectLose.SetUpAnimation(callBack);
        }

        /// <summary>
        /// Resumes play after the controlled hero is revived: the state becomes Playing, every
        /// living enemy and every living hero other than the controlled one resumes, and the
        /// controlled hero gets a defense effect with argument 1.
        /// </summary>
        public void RebornCharacter()
        {
            state = BattleState.Playing;
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                Character character = leftParty.Characters[i];
                if (character != null && !character.IsDead && character != currentCharacter)
                {
                    character.ResumeCharacter(true);
                }
            }

            for (int i = 0; i < rightParty.Characters.Count; i++)
            {
                Character character = rightParty.Characters[i];
                if (character != null && !character.IsDead)
                {
                    character.ResumeCharacter(true);
                }
            }

            EffectDefense effectDefense = EffectBattle.GetEffectDefense();
            effectDefense.Init(currentCharacter, 1);
        }

        public void AddProjectileRainArrow(ProjectileRainArrow projectile)
        {
            listProjectileRainArrow.Add(projectile);
        }

        public void RemoveProjectileRainArrow(ProjectileRainArrow projectile)
        {
            listProjectileRainArrow.Remove(projectile);
        }
        List<BaseNpc> GetListNpcTest()
        {
            List<BaseNpc> listBaseNpc = new List<BaseNpc>();
            BaseNpc baseNpc = DataManager.BaseNPC["harley_quinn_5"];
            listBaseNpc.Add(baseNpc);
            return listBaseNpc;
        }
        BaseNpc GetNpcGreen_Arrow()
        {
            return DataManager.BaseNPC["green_arrow_3"];
        }

        #region Logic Pause When Leader Team Die.

        /// <summary>
        /// Pauses every living enemy and every living hero except the controlled one;
        /// RebornCharacter resumes them.
        /// </summary>
        public void PauseWhenLeaderDie()
        {
            for (int i = 0; i < rightParty.Characters.Count; i++)
            {
                Character member = rightParty.Characters[i];
                if (member != null && !member.IsDead)
                {
                    member.PauseCharacter();
                }
            }
            for (int i = 0; i < leftParty.Characters.Count; i++)
            {
                Character member = leftParty.Characters[i];
                if (member != null && member != currentCharacter && !member.IsDead)
                {
                    member.PauseCharacter();
                }
            }
        }
        #endregion

        #region Logic Drop Items in battle.

        /// <summary>
        /// Called on every kill through CountMonsterDie. Each countdown above zero is decreased,
        /// and when it reaches zero the item drops and the countdown restarts from its wave band; a
        /// countdown already at or below zero only restarts, without a drop. For example a buff
        /// countdown of 1 on wave 10 goes to 0, drops a buff and restarts at 15.
        /// </summary>
        public void CheckCountKillMonster()
        {
            if (CountShow_Item_BuffHP > 0)
            {
                CountShow_Item_BuffHP -= 1;

                if (CountShow_Item_BuffHP <= 0)
                {
                    //drop item.
                    DropItem_BuffParty();

                    //reset next wave to show.
                    CountShow_Item_BuffHP = Calculate_NextShowBuffParty();
                }
            }
            else
            {
                CountShow_Item_BuffHP = Calculate_NextShowBuffParty();
            }

            if (CountShow_Item_PowerUp > 0)
            {
                CountShow_Item_PowerUp -= 1;

                if (CountShow_Item_PowerUp <= 0)
                {
                    //drop item.
                    DropItem_PowerUp();

                    //reset next wave to show.
                    CountShow_Item_PowerUp = Calculate_NextShowPowerUp();
                }
            }
            else
            {
                CountShow_Item_PowerUp = Calculate_NextShowPowerUp();
            }
        }

        /// <summary>
        /// Kills until the next power-up: 5 up to wave 17, 15 up to 33, 23 up to 75, 25 after.
        /// </summary>
        int Calculate_NextShowPowerUp()
        {
            int quantity_remaining = 0;
            if (currentWave <= 17)
            {
                quantity_remaining = 5;
            }
            else if (currentWave <= 33)
            {
                quantity_remaining = 15;
            }
            else if (currentWave <= 75)
            {
                quantity_remaining = 23;
            }
            else
            {
                quantity_remaining = 25;
            }
            return quantity_remaining;
        }

        /// <summary>
        /// Int Range gives a delay of 0, 1 or 2 whole seconds.
        /// </summary>
        void DropItem_PowerUp()
        {
            float timeWaitToInit = UnityEngine.Random.Range(0, 3);
            this.StartBetterCoroutineLinked(WaitToDropItems_Powerup(timeWaitToInit));
        }

        /// <summary>
        /// Resumes any character of either party that is in its Die animation while its animation
        /// is paused.
        /// </summary>
        public void CheckCharacterDie()
        {
            if (!leftParty.Characters.IsNullOrEmpty())
            {
                for (int i = 0; i < leftParty.Characters.Count; i++)
                {
                    if (leftParty.Characters[i] != null && leftParty.Characters[i].CurrentAnimation == Character.CharacterAnimation.Die
                        && leftParty.Characters[i].ActorAnimation.IsPause)
                    {
                        leftParty.Characters[i].ResumeCharacter(false);
                    }
                }
            }
            if (!rightParty.Characters.IsNullOrEmpty())
            {
                for (int i = 0; i < rightParty.Characters.Count; i++)
                {
                    if (rightParty.Characters[i] != null && rightParty.Characters[i].CurrentAnimation == Character.CharacterAnimation.Die
                        && rightParty.Characters[i].ActorAnimation.IsPause)
                    {
                        rightParty.Characters[i].ResumeCharacter(false);
                    }
                }
            }
        }
        IEnumerator WaitToDropItems_Powerup(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            InitItem_PowerUp();
        }

        /// <summary>
        /// Spawns the power-up pickup at a random allowed drop position; the first band here ends
        /// at wave 16, while the buff pickup's ends at 17.
        /// </summary>
        void InitItem_PowerUp()
        {
            string name_item_powerup = "item_power_up_character";

            if (!PoolManager.Pools.ContainsKey(name_item_powerup))
            {
                PoolManager.InitPool(name_item_powerup, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[name_item_powerup].Get;
            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

            List<int> listIndexItemsCanAvailable = new List<int>();
            if (currentWave <= 16)
            {
                //bomb, cold, defense
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(3);

            }
            else if (currentWave <= 33)
            {
                //bomb, cold, defense, powerup
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(4);

            }
            else if (currentWave <= 75)
            {
                //cold, buffhp, powerup
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }
            else
            {
                //defense, cold, buffhp, powerup
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }
            int typeItem = UnityEngine.Random.Range(0, listIndexItemsCanAvailable.Count);
            Vector3 position = listPositionDropItems[listIndexItemsCanAvailable[typeItem]].position;

            instanceItem.transform.position = position;

            itemScript.Move();
        }

        /// <summary>
        /// Int Range gives a delay of 0 to 3 whole seconds.
        /// </summary>
        void DropItem_BuffParty()
        {
            float timeWaitToInit = UnityEngine.Random.Range(0, 4);
            this.StartBetterCoroutineLinked(WaitToDropItems_BuffParty(timeWaitToInit));
        }

        /// <summary>
        /// Kills until the next buff: 15 up to wave 17, 27 up to 33, 33 up to 75, 27 after.
        /// </summary>
        int Calculate_NextShowBuffParty()
        {
            int quantity = 0;
            if (currentWave <= 17)
            {
                quantity = 15;
            }
            else if (currentWave <= 33)
            {
                quantity = 27;
            }
            else if (currentWave <= 75)
            {
                quantity = 33;
            }
            else
            {
                quantity = 27;
            }
            return quantity;
        }

        IEnumerator WaitToDropItems_BuffParty(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            InitItem_BuffParty();
        }

        /// <summary>
        /// Spawns the buff pickup at a random drop position allowed for the current wave band.
        /// </summary>
        void InitItem_BuffParty()
        {
            string name_item_buff_hp_party = "item_buff_hp_party";

            if (!PoolManager.Pools.ContainsKey(name_item_buff_hp_party))
            {
                PoolManager.InitPool(name_item_buff_hp_party, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[name_item_buff_hp_party].Get;
            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

            List<int> listIndexItemsCanAvailable = new List<int>();

            if (currentWave <= 17)
            {
                //bomb, cold, defense
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(3);

            }
            else if (currentWave <= 33)
            {
                //bomb, cold, defense, powerup
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(4);

            }
            else if (currentWave <= 75)
            {
                //cold,  buffhp, powerup
                listIndexItemsCanAvailable.Add(1);

                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);


            }
            else
            {
                //defense, cold, buffhp, poweup
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }
            int typeItem = UnityEngine.Random.Range(0, listIndexItemsCanAvailable.Count);
            Vector3 position = listPositionDropItems[listIndexItemsCanAvailable[typeItem]].position;

            instanceItem.transform.position = position;

            itemScript.Move();
        }

        /// <summary>
        /// Up to wave 51 ice cold drops only on the listed waves, 5 to 10 seconds in, at position 3
        /// or 4. After that the countdown drops by one per wave; at zero the item drops within 5
        /// seconds and the countdown gains 4 or 6, for example 1 on wave 60 becomes 0, drops, then
        /// 4, so the next drop is on wave 64. A countdown already at zero or below is reset to 6
        /// without a drop.
        /// </summary>
        void DropItem_IceCold()
        {
            if (this.currentWave <= 51)
            {
                if (currentWave == 10 ||
                    currentWave == 20 ||
                    currentWave == 25 ||
                    currentWave == 30 ||
                    currentWave == 33||
                    currentWave == 41||
                    currentWave == 51)
                {
                    float timeWaitToInit = UnityEngine.Random.Range(5f, 10f);
                    this.StartBetterCoroutineLinked(WaitToDropItems_IceCold(timeWaitToInit, true));
                }
            }
            else
            {
                if (CountShow_Item_IceCold > 0)
                {
                    CountShow_Item_IceCold -= 1;

                    if (CountShow_Item_IceCold <= 0)
                    {
                        //drop item.
                        float timeWaitToInit = UnityEngine.Random.Range(0f, 5f);
                        this.StartBetterCoroutineLinked(WaitToDropItems_IceCold(timeWaitToInit, false));

                        //reset next wave to show.
                        int quantity_next = UnityEngine.Random.Range(0, 2);
                        if (quantity_next == 0)
                        {
                            CountShow_Item_IceCold += 4;
                        }
                        else
                        {
                            CountShow_Item_IceCold += 6;
                        }
                    }
                }
                else
                {
                    CountShow_Item_IceCold = 6;
                }
            }
        }

        IEnumerator WaitToDropItems_IceCold(float time, bool showPosition)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            InitItems_IceCold(showPosition);
        }

        /// <summary>
        /// The fixed-wave drops use positions 3 or 4; the countdown drops pick from 0, 1, 2, 4 and
        /// 5, so listPositionDropItems needs at least six entries for them.
        /// </summary>
        void InitItems_IceCold(bool showPosition)
        {
            string nameObj = "item_ice_cold_party";

            if (!PoolManager.Pools.ContainsKey(nameObj))
            {
                PoolManager.InitPool(nameObj, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[nameObj].Get;
            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

            List<int> listIndexItemsCanAvailable = new List<int>();
            if (showPosition)
            {
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }
            else
            {
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(4);
                listIndexItemsCanAvailable.Add(5);
            }

            int typeItem = UnityEngine.Random.Range(0, listIndexItemsCanAvailable.Count);
            Vector3 position = listPositionDropItems[listIndexItemsCanAvailable[typeItem]].position;

            instanceItem.transform.position = position;

            itemScript.Move();
        }

        #region Item Shield

        /// <summary>
        /// Same scheme as ice cold: fixed waves up to 51 with a delay of up to 5 seconds, then a
        /// per-wave countdown that gains 5 or 7 after each drop and is reset to 7 when found at
        /// zero or below.
        /// </summary>
        void DropItem_Shield()
        {
            if (this.currentWave <= 51)
            {
                if (currentWave ==16 ||
                    currentWave == 26 ||
                    currentWave == 31 ||
                    currentWave == 32 ||
                    currentWave == 40 ||
                    currentWave == 47 ||
                    currentWave == 50
                    )
                {
                    float timeWaitToInit = UnityEngine.Random.Range(0f, 5f);
                    this.StartBetterCoroutineLinked(WaitToDropItems_Shield(timeWaitToInit, true));
                }
            }
            else
            {
                if (CountShow_Item_Shield > 0)
                {
                    CountShow_Item_Shield -= 1;

                    if (CountShow_Item_Shield <= 0)
                    {
                        //drop item.
                        float timeWaitToInit = UnityEngine.Random.Range(0f, 5f);
                        this.StartBetterCoroutineLinked(WaitToDropItems_Shield(timeWaitToInit, false));

                        //reset next wave to show.
                        int showDuble = UnityEngine.Random.Range(0, 2);
                        if (showDuble == 0)
                        {
                            CountShow_Item_Shield += 5;
                        }
                        else
                        {
                            CountShow_Item_Shield += 7;
                        }
                    }
                }
                else
                {
                    CountShow_Item_Shield = 7;
                }
            }
        }

        IEnumerator WaitToDropItems_Shield(float time, bool showPosition)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            InitItems_Shield(showPosition);
        }

        private void InitItems_Shield(bool showPosition)
        {
            string nameObj = "item_defense_party";

            if (!PoolManager.Pools.ContainsKey(nameObj))
            {
                PoolManager.InitPool(nameObj, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[nameObj].Get;
            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

            List<int> listIndexItemsCanAvailable = new List<int>();
            if (showPosition)
            {
                listIndexItemsCanAvailable.Add(3);
                listIndexItemsCanAvailable.Add(4);
            }
            else
            {
                listIndexItemsCanAvailable.Add(0);
                listIndexItemsCanAvailable.Add(1);
                listIndexItemsCanAvailable.Add(2);
                listIndexItemsCanAvailable.Add(4);
                listIndexItemsCanAvailable.Add(5);
            }

            int typeItem = UnityEngine.Random.Range(0, listIndexItemsCanAvailable.Count);

            Vector3 position = listPositionDropItems[listIndexItemsCanAvailable[typeItem]].position;

            instanceItem.transform.position = position;

            itemScript.Move();
        }
        #endregion
        #region Item Boom

        /// <summary>
        /// Int Range gives 30 to 89 whole seconds; the wait coroutine schedules the next boom after
        /// each spawn, so booms keep dropping until the coroutines are stopped.
        /// </summary>
        void DropItems_Boom()
        {
            float timeWaitToInit = UnityEngine.Random.Range(30, 90);
            this.StartBetterCoroutineLinked(WaitToDropItems_Boom(timeWaitToInit));
        }

        IEnumerator WaitToDropItems_Boom(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            InitItems_Boom();

            DropItems_Boom();
        }

        void InitItems_Boom()
        {
            string nameObj = "item_boom_character";

            if (!PoolManager.Pools.ContainsKey(nameObj))
            {
                PoolManager.InitPool(nameObj, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[nameObj].Get;
            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();

            float minX = positionLeftDisplayItems.position.x;
            float maxX = positionRightDisplayItems.position.x;

            // A random x between the two display markers, at the right marker's height and z of 0.
            float posX = UnityEngine.Random.Range(minX, maxX);
            instanceItem.transform.position = new Vector3(posX, positionRightDisplayItems.position.y, 0);

            itemScript.Move();
        }

        #endregion

        #region Drop Items Boss
        /// <summary>
        /// Up to wave 51 the sunshine drops at once on waves 20, 31, 40 and 51; later it drops 50
        /// to 79 whole seconds into a wave if none has been used yet.
        /// </summary>
        void DropItems_Sunshine()
        {
            if (this.currentWave <= 51)
            {
                if (currentWave == 20 ||
                    currentWave == 31 ||
                    currentWave == 40 ||
                    currentWave == 51)
                {
                    this.StartBetterCoroutineLinked(WaitToDropItems_Sunshine(0));
                }
            }
            else
            {
                if (!useItemSunshine)
                {
                    float timeWaitToInit = UnityEngine.Random.Range(50, 80);
                    this.StartBetterCoroutineLinked(WaitToDropItems_Sunshine(timeWaitToInit));
                }
            }
        }
        IEnumerator WaitToDropItems_Sunshine(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            InitItems_Sunshine();
        }

        /// <summary>
        /// The flag is checked again at spawn time because it can change during the wait; setting
        /// it here blocks further sunshines until the next wave clears it.
        /// </summary>
        void InitItems_Sunshine()
        {
            if (useItemSunshine)
                return;
            string nameObj = "item_sunshine";

            if (!PoolManager.Pools.ContainsKey(nameObj))
            {
                PoolManager.InitPool(nameObj, "Item");
            }
            GameObject instanceItem = PoolManager.Pools[nameObj].Get;
            Items.Items itemScript = instanceItem.GetComponent<Items.Items>();
            ItemSunshine sunshine = itemScript as ItemSunshine;
            useItemSunshine = true;
            sunshine.InitItem();
        }
        #endregion

        #endregion

        #region Logic Tutorial Wave
        /// <summary>
        /// Tutorial pacing: on waves up to 2 no enemy acts on its own, and on wave 3 one random
        /// enemy keeps automatic behaviour while the rest are switched off.
        /// </summary>
        void CheckWaveTutorial()
        {
            if (currentWave <= 2)
            {
                for (int i = 0; i < rightParty.Characters.Count; i++)
                {
                    if (rightParty.Characters[i] != null)
                    {
                        rightParty.Characters[i].CanAuto = false;
                    }
                }
            }
            else if (currentWave == 3)
            {
                // Int Range excludes Count, so the index always names an existing enemy; with no
                // enemies it returns 0 and the loop does nothing.
                var randomID = UnityEngine.Random.Range(0, rightParty.Characters.Count);
                for (int i = 0; i < rightParty.Characters.Count; i++)
                {
                    if (rightParty.Characters[i] != null && i != randomID)
                    {
                        rightParty.Characters[i].CanAuto = false;
                    }
                }
            }

        }
        #endregion
    }
}
