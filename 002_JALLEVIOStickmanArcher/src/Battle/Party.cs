/*
 * Holds one side of a battle: the characters fighting on it and the ground items that carry them.
 * It drives their per-frame updates while the battle is playing. One of the two coroutines,
 * InitPartySinglePlay or InitPartyBoss, rebuilds the character list and instantiates a ground
 * prefab for each character under this transform. Update, LateUpdate, ShowCharacter and the ground
 * lookups then work on that state. Update and LateUpdate do nothing until BattleManager is
 * initialized and in the Playing state. RemoveCharacter, ShowCharacter, GetGround,
 * IceColdCharacter and StartAnimationGround all match grounds to characters through
 * CachedCharacter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Map;
using static JALLEVIO.StickmanArcher.Data.Map.MapItem;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.HeroGame;
using JALLEVIO.StickmanArcher.Model.Character.NpcGame;
using JALLEVIO.StickmanArcher.Passive;
using JALLEVIO.StickmanArcher.Pool;
using Sirenix.OdinInspector;
using UnityEngine;
using Utilities;
using Random = UnityEngine.Random;
using DG.Tweening;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class Party:MonoBehaviour
    {
        /// <summary>
        /// Ground items walked by the update loops and searched by CachedCharacter. Dispose
        /// deactivates these entries but does not remove them.
        /// </summary>
        [SerializeField] [Required] private List<GroundItem> listGroundStone;
        [SerializeField] private List<HeathBar> listHeathBar;
        /// <summary>
        /// Each Init coroutine replaces this with a new list and Dispose sets it to null. Null
        /// entries of the input lists are never added.
        /// </summary>
        [SerializeField] [ReadOnly] private List<Character> characters = null;
        #region Method
        public List<Character> Characters => characters;

        /// <summary>
        /// Builds a new filtered list on every read, dropping null and dead entries, so callers get
        /// a snapshot rather than a live view.
        /// </summary>
        public List<Character> AliveMember => characters.FindAll(i => i != null && !i.IsDead);

        public List<GroundItem> ListGroundStone => listGroundStone;
        public void Update()
        {
            // Nothing is updated until BattleManager is initialized and the state is Playing, so
            // grounds and characters freeze together in any other state.
            if (!JALLEVIO.StickmanArcher.Manager.BattleManager.Instance.IsInitialized) return;
            if(BattleManager.Instance.State != BattleManager.BattleState.Playing) return;
            if (!listGroundStone.IsNullOrEmpty())
            {
                // Grounds run before characters each frame. Null or inactive grounds are skipped,
                // not removed.
                for (int i = 0; i < listGroundStone.Count; i++)
                {
                    if (listGroundStone[i] == null) continue;
                    if (!listGroundStone[i].gameObject.activeSelf) continue;
                    listGroundStone[i].OnUpdate();
                }
            }
            if (!characters.IsNullOrEmpty())
            {
                // Dead and inactive characters stay in the list but get no OnUpdate calls.
                for (int i = 0; i < characters.Count; i++)
                {
                    if (characters[i] == null) continue;
                    if (characters[i].IsDead) continue;
                    if (!characters[i].gameObject.activeSelf) continue;
                    characters[i].OnUpdate();
                }
            }
        }

        /// <summary>
        /// Same guards, order and skipping rules as Update, calling OnLateUpdate instead.
        /// </summary>
        public void LateUpdate()
        {
            if (!JALLEVIO.StickmanArcher.Manager.BattleManager.Instance.IsInitialized) return;
            if(BattleManager.Instance.State != BattleManager.BattleState.Playing) return;
            if (!listGroundStone.IsNullOrEmpty())
            {
                for (int i = 0; i < listGroundStone.Count; i++)
                {
                    if (listGroundStone[i] == null) continue;
                    if (!listGroundStone[i].gameObject.activeSelf) continue;
                    listGroundStone[i].OnLateUpdate();
                }
            }
            if (!characters.IsNullOrEmpty())
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if (characters[i] == null) continue;
                    if (characters[i].IsDead) continue;
                    if (!characters[i].gameObject.activeSelf) continue;
                    characters[i].OnLateUpdate();
                }
            }
        }

        /// <summary>
        /// Returns a uniformly chosen living member, or null when the party has no characters or
        /// all of them are dead.
        /// </summary>
        public Character GetRandomCharacterBattle()
        {
            if (!characters.IsNullOrEmpty())
            {
                var resultList = AliveMember;
                if(resultList.IsNullOrEmpty()) return null;
                if (resultList != null && resultList.Count != 0)
                {
                    // The int overload of Random.Range excludes its maximum, so with three living
                    // members the index is 0, 1 or 2.
                    var random = UnityEngine.Random.Range(0, resultList.Count);
                    return resultList[random];
                }
            }

            return null;
        }

        /// <summary>
        /// Walks listCharacters in order and gives each non-null entry a ground parented to this
        /// transform. Left-side characters get a hero ground, while right-side grounds are built
        /// only in PVE mode, from listBuc. The slot index passed on is the position in
        /// listCharacters, so a null entry leaves a gap.
        /// </summary>
        public IEnumerator InitPartySinglePlay(List<Character> listCharacters,bool isLeftSide, bool isStartBattle, List<BucMonster> listBuc = null)
        {
            state = PartyState.None;
            characters = new List<Character>();
            for (int i = 0; i < listCharacters.Count; i++)
            {
                if (listCharacters[i] == null) continue;
                if (isLeftSide)
                {
                    GameObject groundObject = null;
                    var heroCharacter = listCharacters[i] as Hero;
                    if (heroCharacter != null)
                    {
                        // The hero whose ID matches Player.Instance.HeroController gets the
                        // controller ground and the others get the support ground. With IndexMap 2
                        // the Resources path is Map/Map_2/Ground_Hero_Controller.
                        if (heroCharacter.CachedHeroInfo.ID == Player.Instance.HeroController)
                        {
                            groundObject = Instantiate(Resources.Load("Map/Map_" + BattleManager.Instance.MainBackground.IndexMap +  "/Ground_Hero_Controller")) as GameObject;
                        }
                        else
                        {
                            groundObject = Instantiate(Resources.Load("Map/Map_" + BattleManager.Instance.MainBackground.IndexMap +"/Ground_Hero_Support")) as GameObject;
                        }
                    }
                    groundObject.transform.SetParent(transform);
                    var ground = groundObject.GetComponent<GroundItem>();
                    ground.InitPositionSlot(listCharacters[i],isStartBattle,i, BattleManager.Instance.Resolution);
                    ground.InitLayer(isLeftSide);
                }
                else
                {
                    if (Player.Instance.Mode == Player.BattleMode.PVE)
                    {
                        // listBuc is read at the same index as listCharacters, so in PVE it needs
                        // an entry at every index that holds a non-null character. Its GroundNpc
                        // picks the prefab for the current map.
                        var ground = GameHelper.LoadGroundTypeMap(BattleManager.Instance.MainBackground.IndexMap, listBuc[i].GroundNpc);
                        var groundObject = Instantiate(ground);
                        groundObject.transform.SetParent(transform);
                        var ground1 = groundObject.GetComponent<GroundItem>();
                        ground1.SetUp(this);
                        ground1.Init(listCharacters[i], isLeftSide, isStartBattle,listBuc[i], BattleManager.Instance.Resolution);
                        ground1.InitLayer(isLeftSide);
                    }
                }
                characters.Add(listCharacters[i]);
            }
            // The single yield lets a caller resume after the end of the frame in which all
            // grounds were instantiated.
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Builds the enemy side of a boss battle. Each non-null minion gets a ground from listBuc,
        /// always with isLeftSide false. The boss is appended last and gets no ground of its own.
        /// </summary>
        public IEnumerator InitPartyBoss(List<Character> listCharacters, Character characterBoss, bool isStartBattle, List<BucMonster> listBuc)
        {
            state = PartyState.None;
            characters = new List<Character>();
            for (int i = 0; i < listCharacters.Count; i++)
            {
                if (listCharacters[i] == null) continue;
                if (Player.Instance.Mode == Player.BattleMode.PVE)
                {
                    var ground = GameHelper.LoadGroundTypeMap(BattleManager.Instance.MainBackground.IndexMap, listBuc[i].GroundNpc);
                    var groundObject = Instantiate(ground);
                    groundObject.transform.SetParent(transform);
                    var ground1 = groundObject.GetComponent<GroundItem>();
                    ground1.SetUp(this);
                    ground1.Init(listCharacters[i], false, isStartBattle,listBuc[i], BattleManager.Instance.Resolution);
                }
                characters.Add(listCharacters[i]);
            }
            //boss
            if (characterBoss != null)
            {
                var bossX = 0f;
                var bossY = 0f;
                // The boss is parented and added to characters before its name is checked, so it
                // is already a member when an unsupported name throws NotSupportedException.
                characterBoss.transform.SetParent(transform);
                characters.Add(characterBoss);
                switch (characterBoss.Base_Character.Name)
                {
                    case "hades":
                        var hades = characterBoss as Hades;
                        // Hades is placed relative to the canvas bottom-right corner: with that
                        // corner at (20, -8) it starts at (10, -10).
                        bossX = BattleManager.Instance.Resolution.CanvasBottomRight.x - 10f;
                        bossY = BattleManager.Instance.Resolution.CanvasBottomRight.y - 2;
                        hades.InitPositionMove(bossX,bossY);
                        break;
                    default: throw new NotSupportedException("not support name: " + characterBoss.Base_Character.Name);
                }
            }
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Does nothing when the character is BattleManager's CurrentCharacter. Otherwise it drops
        /// the character from the party and clears every ground still holding it, so ground lookups
        /// stop finding it.
        /// </summary>
        public void RemoveCharacter(Character _character)
        {
            if(BattleManager.Instance.CurrentCharacter == _character)return;
            characters.Remove(_character);
            for (int i = 0; i < listGroundStone.Count; i++)
            {
                if (listGroundStone[i].CachedCharacter != null)
                {
                    if (listGroundStone[i].CachedCharacter == _character)
                    {
                        listGroundStone[i].Clear();
                    }
                }
            }
        }

        public HeathBar GetHeathBar()
        {
            // Takes a pooled object by the key Heath Bar and returns its HeathBar component. The
            // bar is not tied to any character here.
            var heathBarObject = PoolManager.Get("Heath Bar");
            return heathBarObject.GetComponent<HeathBar>();
        }

        #endregion

        #region State

        public enum PartyState
        {
            None,Move
        }

        private PartyState state = PartyState.None;
        public PartyState State
        {
            get => state;
            set
            {
                if (state != value)
                {
                    state = value;
                }
            }
        }

        #endregion

        public void InitSlotCharacterPve(Character character,int index,bool isLeftSide)
        {
            if (index > 3 || index < 0)
            {
                return;
            }
        }

        /// <summary>
        /// Acts only in PVE mode. The left party reveals each character through its ground with
        /// ShowHero. On the other party, a character with a ground uses ShowNpcPve, and one without
        /// a ground, such as the boss from InitPartyBoss, is cast to NPC and calls BossXuaHien.
        /// </summary>
        public void ShowCharacter()
        {
            for (int i = 0; i < characters.Count; i++)
            {
                var _character = characters[i];
                if (Player.Instance.Mode == Player.BattleMode.PVE)
                {
                    var ground = listGroundStone.Find(_ground => _ground.CachedCharacter == _character);
                    if (this == BattleManager.Instance.LeftParty)
                    {    
                        ground.ShowHero();
                    }
                    else
                    {
                        if (ground != null)
                        {
                            ground.ShowNpcPve();
                        }
                        else
                        {
                            var boss = _character as NPC;
                            boss.BossXuaHien();
                        }
  
                    }
                }
            }
        }

        /// <summary>
        /// Tweens every active ground that holds a character to scale 1.85 over time seconds with
        /// an InOutQuad ease. Right-side grounds get a negative x so they stay mirrored, and z
        /// keeps its current value.
        /// </summary>
        public void StartAnimationGround(float time, float percentStartScale)
        {
            for (int i = 0; i < listGroundStone.Count; i++)
            {
                var ground = listGroundStone[i];
                if(ground.CachedCharacter == null || !ground.gameObject.activeSelf) continue;
                var scale = new Vector3(ground.IsLeftSide ? 1.85f : -1.85f, 1.85f, ground.transform.localScale.z);
                ground.transform.DOScale(scale, time).SetEase(Ease.InOutQuad);
            }
        }

        /// <summary>
        /// Pauses the ground that carries the character, if there is one. A character without a
        /// ground is left untouched.
        /// </summary>
        public void IceColdCharacter(Character character, float timeActive)
        {
            var npc = character as NPC;
            var ground = listGroundStone.Find(i => i.CachedCharacter == character);
            if (ground != null)
            {
                ground.Pause();
            }
        }

        /// <summary>
        /// Returns the first ground whose CachedCharacter is the given character, or null when none
        /// matches.
        /// </summary>
        public GroundItem GetGround(Character character)
        {
            return listGroundStone.Find(i => i.CachedCharacter == character);
        }
    
        /// <summary>
        /// Deactivates every ground without destroying it, then empties and drops the character
        /// list. After this Characters returns null until an Init coroutine runs again.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < listGroundStone.Count; i++)
            {
                listGroundStone[i].gameObject.SetActive(false);
            }
            if (!characters.IsNullOrEmpty())
            {
                characters.Clear();
            }
            characters = null;
        }

    }
}
