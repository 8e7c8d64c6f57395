/*
 * Builds a party of up to three heroes from a horizontally scrolling roster, then starts a PVE
 * battle. Show wires buttons and animation callbacks; after the open animation, LoadDataHero fills
 * the roster through the EnhancedScroller delegate methods and fills the party slots from
 * Player.Instance.PartyHeroes. Tapping a roster cell adds the hero to the first free slot or
 * removes it. Pressing a slot and releasing it without dragging empties it, while dragging swaps
 * it with the slot found under the pointer. Fields slotSelected and stateSlot track one slot
 * gesture at a time, and isLoadDataSuccess holds back the skill-party tutorial until the scroller
 * has settled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Tutorials;
using JALLEVIO.StickmanArcher.UI.AlertCommon;
using JALLEVIO.StickmanArcher.UI.Misc;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2
{
  public class SinglePlayeScreen : UISystemScreen, IEnhancedScrollerDelegate
  {
    /// <summary>
    /// Tracks the slot gesture: None before any drag, ChangeSlot once the selected slot's icon has
    /// been lifted to follow the pointer.
    /// </summary>
    public enum StateSlot
    {
      None,
      ChangeSlot
    }

    [SerializeField] Transform contenScroller;
    [SerializeField] Button buttonShowSkillParty;
    [SerializeField] GameObject tutorial_hand_show_skill;
    [SerializeField] FrameSkillParty frameSkill;
    [SerializeField] TextMeshProUGUI labelCountHero;
    [SerializeField] HeroIconElement heroController;
    [SerializeField] GraphicRaycaster m_Raycaster;
    [SerializeField, Required] EnhancedScroller enhancedScroller;
    [SerializeField, Required] EnhancedScrollerCellView cellPrefabs;
    [SerializeField, Required] Button buttonUpgrade;
    [SerializeField, Required] Button buttonFight;
    [SerializeField, Required] ButtonBuySlotHero buttonBuySlot;
    [SerializeField, Required] GameObject leftArrow;
    [SerializeField, Required] GameObject rightArrow;
    [SerializeField, Required] List<SlotHero> slotHeroes;
    /// <summary>
    /// Set on pointer down and the only slot that drag and up events act on until pointer up clears
    /// it.
    /// </summary>
    SlotHero slotSelected;
    StateSlot stateSlot;
    List<HeroInfo> listHeroInfo;
    /// <summary>
    /// Set by ShowTutorialSkillParty and invoked by SelectHero after a hero is added to a slot.
    /// </summary>
    Action actionClickTutorialSkill;
    /// <summary>
    /// Becomes true in LoadScrollRectFinish, 0.2 seconds after the scroller finishes loading;
    /// WaitForLoadDataSuccess polls it.
    /// </summary>
    bool isLoadDataSuccess;
    TutorialDialog tutorialDialog;

    public StateSlot SlotState => stateSlot;

    public bool IsFullParty
    {
      get
      {
        // Empty strings mark free slots, so a party of ["a", "", "b"] counts 2 and is not full.
        var findAll = Player.Instance.PartyHeroes.FindAll(i => !string.IsNullOrEmpty(i)).Count;
        return findAll >= 3;
      }
    }

    public bool HasLeader
    {
      get
      {
        // A leader needs a non-empty controller ID that is also still in the party, so a
        // controller removed from the party counts as no leader.
        if (string.IsNullOrEmpty(Player.Instance.HeroController))
        {
          return false;
        }

        var id = Player.Instance.HeroController;
        return Player.Instance.PartyHeroes.Exists(i => i == id);
      }
    }

    public override void OnDisable()
    {
      // Dispose removes the button listeners that Show adds, so the next Show does not stack
      // duplicates.
      Dispose();
      if (tutorialDialog != null)
      {
        Destroy(tutorialDialog.gameObject);
      }

      if (backgroundScreen != null)
      {
        // Undoes the background colour that ShowTutorialSkillParty applies.
        var color = GameHelper.StringToColor("#FFFFFF00");
        backgroundScreen.GetComponent<Image>().color = color;
      }

      listHeroInfo = null;
      labelCountHero.text = string.Empty;
      actionClickTutorialSkill = null;
      isLoadDataSuccess = false;
      base.OnDisable();
    }

    void SetLabelCountHero()
    {
      var findAll = Player.Instance.PartyHeroes.FindAll(i => !string.IsNullOrEmpty(i)).Count;
      // Uses the same non-empty count and fixed maximum of 3 as IsFullParty.
      labelCountHero.text = LocalizeKey.SinglePlayScreen.GetCountCurrentHeroParty(findAll, 3);
    }

    public override void Show()
    {
      isLoadDataSuccess = false;

      // Before the screen opens, a party without a valid leader gets the member with the highest
      // upgrade level.
      if (!HasLeader)
      {
        var heroInfo = GetStroggestInParty();
        if (heroInfo != null) Player.Instance.HeroController = heroInfo.ID;
      }

      OnStartAnimationShow.AddListener(() =>
      {
        ResetSlotIndex();
        frameSkill.LoadDataSkillParty();
        stateSlot = StateSlot.None;
      });

      buttonUpgrade.onClick.AddListener(() =>
      {
        SoundManager.ButtonClick();
        FireBaseManager.SinglePressUpgrade();
        UIMainViewManager.Instance.UpgradeHeroScreen.Show();
      });

      buttonFight.onClick.AddListener(FightBattle);
      heroController.SetEventButton(UIMainViewManager.Instance.DialogSelectHero.Show);

      OnFinishAnimationShow.AddListener(() =>
      {
        // LoadDataHero runs as a coroutine linked to this component, on the Update loop.
        this.StartBetterCoroutineLinked(LoadDataHero(), UpdateLoop.Update);
        if (!TutorialManager.Instance.IsHandMoveCharacter)
          UIMainViewManager.Instance.Tutorial_Step_2();
      });

      OnStartAnimationClose.AddListener(() =>
      {
        if (slotSelected != null)
        {
          slotSelected.ResetPosition(slotSelected.HeroIcon);
        }

        DisableTutorialShowSkill();
      });

      buttonShowSkillParty.onClick.AddListener(() =>
      {
        SoundManager.ButtonClick();
        UIMainViewManager.Instance.SkillPartyDialog.Show();
      });

      base.Show();
    }

    IEnumerator LoadDataHero()
    {
      LoadListHero();

      // The slots are filled only after the screen state reaches Opened.
      while (CurrentState != States.Opened)
      {
        yield return null;
      }

      ShowSlotParty();

      // The tutorial runs only if it has not been shown yet and the player owns more than one
      // hero.
      if (!TutorialManager.Instance.IsShowSkillParty &&
          Player.Instance.ListHeroInfo.Count > 1)
      {
        yield return WaitForLoadDataSuccess();
      }
    }

    IEnumerator WaitForLoadDataSuccess()
    {
      while (!isLoadDataSuccess)
      {
        yield return BetterCoroutines.WaitForEndOfFrame;
      }

      ShowTutorialSkillParty();
    }

    void ShowSlotParty()
    {
      // Slot i mirrors party entry i, so slotHeroes needs at least as many entries as PartyHeroes,
      // and every non-empty ID must be a DictHeroInfo key, or the indexers throw.
      for (int i = 0; i < Player.Instance.PartyHeroes.Count; i++)
      {
        var id = Player.Instance.PartyHeroes[i];
        if (!String.IsNullOrEmpty(id))
        {
          slotHeroes[i].SetHeroInfo(Player.Instance.DictHeroInfo[id]);
        }
      }

      SetLabelCountHero();
    }

    void Dispose()
    {
      enhancedScroller.Delegate = null;
      enhancedScroller.ClearAllCell();
      enhancedScroller.scrollerScrolled = null;
      buttonUpgrade.onClick.RemoveAllListeners();
      buttonFight.onClick.RemoveAllListeners();
      buttonShowSkillParty.onClick.RemoveAllListeners();
      // Stops any DOTween animation still running on the skill button's transform.
      buttonShowSkillParty.transform.DOKill();
      stateSlot = StateSlot.None;
      slotSelected = null;
    }

    void ResetSlotIndex()
    {
      for (int i = 0; i < slotHeroes.Count; i++)
      {
        slotHeroes[i].InitIndex();
      }
    }

    void LoadData()
    {
      leftArrow.SetActive(false);
      rightArrow.SetActive(false);
      // The first load assigns this screen as the delegate, and later loads reload the data
      // through the existing delegate.
      if (enhancedScroller.Delegate == null)
      {
        enhancedScroller.Delegate = this;
      }
      else
      {
        enhancedScroller.ReloadData();
      }

      // A one-shot callback: LoadEnhancedScrollerFinish clears it after it runs once.
      enhancedScroller.scrollerLoadCellViewFinished = LoadEnhancedScrollerFinish;
    }

    void LoadEnhancedScrollerFinish(EnhancedScroller scroller)
    {
      // Snaps both the scroll position and the container's x offset back to the start of the
      // roster.
      scroller.ScrollPosition = 0;
      scroller._container.localPosition = new Vector3(
        0,
        scroller._container.localPosition.y,
        scroller._container.localPosition.z);

      var scrollRect = enhancedScroller.GetComponent<ScrollRect>();
      // Elasticity stays at 0 while the position is reset, and LoadScrollRectFinish raises it to
      // 0.1 after a delay.
      scrollRect.elasticity = 0f;
      // With more than 7 cells the roster overflows, so the right arrow shows; with 7 or fewer
      // both arrows stay hidden.
      rightArrow.SetActive(scroller.NumberOfCells > 7);
      scroller.scrollerScrolled = displayShadow;
      enhancedScroller.scrollerLoadCellViewFinished = null;
      this.StartBetterCoroutineLinked(LoadScrollRectFinish(0.2f), UpdateLoop.Update);
    }

    void SelectHero(HeroInfo heroInfo, HeroIconElement element)
    {
      SoundManager.ButtonClick();
      // Clears the new-hero badge the first time the hero is tapped.
      if (heroInfo.IsNewHero)
      {
        heroInfo.IsNewHero = false;
        element.ObjectHeroNew.SetActive(false);
      }

      if (!element.IsOn)
      {
        // The cell's button stays disabled until the alert is dismissed, so repeated taps cannot
        // open more alerts.
        if (IsFullParty)
        {
          element.Button.interactable = false;
          UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.SinglePlayScreen.PartyFull, true,
            () => { element.Button.interactable = true; });
          return;
        }
        else
        {
          // Takes the first empty slot in list order, and the slot's IndexSlot decides where the
          // hero goes in PartyHeroes.
          var slot = slotHeroes.Find(i => i.CachedHero == null);
          if (slot != null)
          {
            element.IsOn = true;
            slot.SetHeroInfo(heroInfo);
            Player.Instance.AddHeroToParty(heroInfo.ID, slot.IndexSlot);
            // When the party had no leader, the hero just added becomes leader, and active cells
            // are refreshed to show that.
            if (!HasLeader)
            {
              Player.Instance.HeroController = heroInfo.ID;
              slot.ShowIconHeroController(true);
              enhancedScroller.RefreshActiveCellViews();
            }

            if (actionClickTutorialSkill != null)
            {
              actionClickTutorialSkill();
            }
          }
        }
      }
      else
      {
        // Removal finds the slot holding this hero's ID, clears it and writes an empty string into
        // that party position.
        var slot = slotHeroes.Find(i => i.CachedHero != null && i.CachedHero.ID == heroInfo.ID);
        if (slot != null)
        {
          element.IsOn = false;
          slot.InitIndex();
          Player.Instance.AddHeroToParty(String.Empty, slot.IndexSlot);
        }
      }

      SetLabelCountHero();
      frameSkill.LoadDataSkillParty();
      // Reloads the roster so the cells show the new party membership.
      LoadListHero();
    }

    void LoadListHero()
    {
      listHeroInfo = GameHelper.FilterHeroesPlayerDefault();
      LoadData();
    }

    void FightBattle()
    {
      SoundManager.ButtonClick();

      if (!HasLeader)
      {
        buttonFight.interactable = false;
        UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.SinglePlayScreen.PartyNotLeader, true,
          () => { buttonFight.interactable = true; });
      }
      else
      {
        // Passed to the loading screen, which runs it; it counts non-empty party entries for
        // analytics before the Battle scene opens.
        Action changeSceneToBattle = () =>
        {
          SoundManager.ChangeMusicSceneUIToBattle();
          var countHeroParty = 0;

          for (int i = 0; i < Player.Instance.PartyHeroes.Count; i++)
          {
            if (!string.IsNullOrEmpty(Player.Instance.PartyHeroes[i]))
            {
              countHeroParty++;
            }
          }

          FireBaseManager.UserFightBattle(countHeroParty);
          // The mode is set to PVE in the scene-open callback.
          Helper.GameHelper.OpenScene("Battle", LoadSceneMode.Single,
            () => { Player.Instance.Mode = Player.BattleMode.PVE; });
        };
        if (!TutorialManager.Instance.IsHandMoveCharacter)
          UIMainViewManager.Instance.Next_TutorialStep_3();

        GameManager.Instance.UILoadingScene.Show(changeSceneToBattle);
      }
    }

    void displayShadow(EnhancedScroller scroller, Vector2 val, float scrollPosition)
    {
      // Both arrows stay hidden when every cell fits, using the same 7-cell limit as
      // LoadEnhancedScrollerFinish.
      if (scroller.NumberOfCells <= 7)
      {
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        return;
      }

      // A positive content x means the roster is at or past its start, so only the right arrow can
      // show.
      if (scroller.ScrollRect.content.anchoredPosition.x > 0)
      {
        leftArrow.SetActive(false);
        rightArrow.SetActive(scroller.NumberOfCells > 7);
      }
      else
      {
        leftArrow.SetActive(true);
        if (scroller.ScrollRect.content.anchoredPosition.x < scroller.ScrollRect.content.rect.width)
        {
          rightArrow.SetActive(false);
        }
        else
        {
          rightArrow.SetActive(true);
        }
      }
    }

    IEnumerator LoadScrollRectFinish(float time)
    {
      // Waits 0.2 seconds, as passed by LoadEnhancedScrollerFinish, before the scroll reset and
      // elasticity restore.
      yield return BetterCoroutines.WaitForSeconds(time);
      enhancedScroller.ScrollPosition = 0;
      var _rect = enhancedScroller.GetComponent<ScrollRect>();
      _rect.elasticity = 0.1f;
      isLoadDataSuccess = true;
    }

    public void OnPointerSlotDown(PointerEventData eventData, SlotHero slotHero)
    {
      // Only a slot that holds a hero can be picked, and only when no other slot is already
      // selected.
      if (slotHero.CachedHero != null && slotSelected == null)
      {
        slotSelected = slotHero;
      }
    }

    public void OnPointerSlotDrag(PointerEventData eventData, SlotHero slotHero)
    {
      if (slotHero != slotSelected)
      {
        return;
      }

      // The first drag event only moves the icon under this screen's transform and brings it to
      // the front, and later events move it.
      if (stateSlot == StateSlot.None)
      {
        stateSlot = StateSlot.ChangeSlot;
        slotSelected.HeroIcon.transform.SetParent(transform);
        slotSelected.HeroIcon.transform.SetAsLastSibling();
      }
      else if (stateSlot == StateSlot.ChangeSlot)
      {
        // The pointer is projected onto the plane at 0, and local z is zeroed so the icon stays
        // flat in the canvas.
        var pos = GameHelper.GetWorldPositionOnPlane(UIMainViewManager.Instance.Camera, eventData.position, 0);
        slotSelected.HeroIcon.transform.position = pos;
        slotSelected.HeroIcon.transform.localPosition = new Vector3(
          slotSelected.HeroIcon.transform.localPosition.x,
          slotSelected.HeroIcon.transform.localPosition.y,
          0);
      }
    }

    /// <summary>
    /// Dims the screen and lifts the second roster cell (child index 2, after the scroller's first
    /// padder) and the hand above the dimmer. The content needs at least three children for this.
    /// </summary>
    public void ShowTutorialSkillParty()
    {
      if (backgroundScreen != null)
      {
        backgroundScreen.transform.SetAsLastSibling();
        var color = GameHelper.StringToColor("#0000007F");
        backgroundScreen.GetComponent<Image>().color = color;
      }

      // cellHero is kept in the closure below so the finish action can put it back at sibling
      // index 2 in the scroller content.
      var cellHero = contenScroller.GetChild(2);
      cellHero.SetParent(transform);
      cellHero.SetAsLastSibling();
      tutorial_hand_show_skill.transform.SetAsLastSibling();
      tutorial_hand_show_skill.SetActive(true);

      // Runs on the next hero added in SelectHero, and opens the tutorial dialog only while the
      // hand is visible and the tutorial is unfinished.
      actionClickTutorialSkill = () =>
      {
        if (tutorial_hand_show_skill.activeSelf && !TutorialManager.Instance.IsShowSkillParty)
        {
          Action actionFinishTutorial = () =>
          {
            TutorialManager.Instance.IsShowSkillParty = true;
            DisableTutorialShowSkill();
            cellHero.transform.SetParent(contenScroller);
            cellHero.transform.SetSiblingIndex(2);
            // Puts the background back behind the content and hides it once the tutorial ends.
            backgroundScreen.transform.SetAsFirstSibling();
            backgroundScreen.SetActive(false);
            if (tutorialDialog != null)
            {
              Destroy(tutorialDialog.gameObject);
            }
          };
          var resourceDialog = Resources.Load("Tutorial/Dialog Tutorial UI Show Skill", typeof(GameObject)) as
            GameObject;
          var gameObjectDialog =
            Instantiate(resourceDialog, UIMainViewManager.Instance.DialogsCanvas);
          gameObjectDialog.transform.SetAsLastSibling();
          tutorialDialog = gameObjectDialog.GetComponent<TutorialDialog>();
          tutorialDialog.Show(null, actionFinishTutorial);
        }
      };
    }

    void DisableTutorialShowSkill()
    {
      tutorial_hand_show_skill.SetActive(false);
    }

    /// <summary>
    /// Scans the party and keeps the first ID unless a later member has a strictly higher
    /// CurrentLevelUpgrade. Example: party ["a", "b", "c"] with levels 3, 5, 5 gives "b", because
    /// ties keep the earlier hero.
    /// </summary>
    HeroInfo GetStroggestInParty()
    {
      string idFirst = string.Empty;
      for (int i = 0; i < Player.Instance.PartyHeroes.Count; i++)
      {
        var heroId = Player.Instance.PartyHeroes[i];
        if (!string.IsNullOrEmpty(heroId))
        {
          if (string.IsNullOrEmpty(idFirst))
          {
            idFirst = heroId;
          }
          else
          {
            var heroOne = Player.Instance.DictHeroInfo[idFirst];
            var heroSecond = Player.Instance.DictHeroInfo[heroId];
            if (heroSecond.CurrentLevelUpgrade > heroOne.CurrentLevelUpgrade)
            {
              idFirst = heroId;
            }
          }
        }
      }

      if (Player.Instance.DictHeroInfo.ContainsKey(idFirst))
      {
        return Player.Instance.DictHeroInfo[idFirst];
      }

      return null;
    }

    public void OnPointerSlotUp(PointerEventData eventData, SlotHero slotHero)
    {
      if (slotHero != slotSelected)
      {
        return;
      }

      // A release with no drag removes the hero from its slot.
      if (stateSlot == StateSlot.None)
      {
        // The party entry is cleared before GetStroggestInParty runs, so the hero being removed
        // cannot be picked as the new leader.
        Player.Instance.AddHeroToParty(String.Empty, slotHero.IndexSlot);
        if (slotHero.CachedHero != null && slotHero.CachedHero.ID == Player.Instance.HeroController)
        {
          var heroNearest = GetStroggestInParty();
          if (heroNearest != null)
          {
            Player.Instance.HeroController = heroNearest.ID;
            var slotTarget = slotHeroes.Find(i => i.CachedHero != null && i.CachedHero.ID == heroNearest.ID);
            if (slotTarget != null)
            {
              slotTarget.ShowIconHeroController(true);
            }
          }
        }

        // Clears the slot's own display after the party and leader data have been updated.
        slotHero.Dispose();
        frameSkill.LoadDataSkillParty();
        SetLabelCountHero();
        LoadListHero();
      }
      else if (stateSlot == StateSlot.ChangeSlot)
      {
        List<RaycastResult> listRaycastResult = new List<RaycastResult>();
        // Raycasts under the pointer, and the first hit with a SlotHero in its parents becomes the
        // drop target.
        m_Raycaster.Raycast(eventData, listRaycastResult);
        SlotHero target = null;
        foreach (var item in listRaycastResult)
        {
          target = item.gameObject.GetComponentInParent<SlotHero>();
          if (target != null)
          {
            break;
          }
        }

        if (target != null)
        {
          // Dropping onto its own slot just returns the icon to its origin.
          if (target == slotSelected)
          {
            target.HeroIconMoveToOrigin(target.HeroIcon);
          }
          else
          {
            // Swaps the two slots, then writes both cached heroes back to their party indices so
            // Player data matches the slots.
            target.ChangeSlot(slotSelected);
            Player.Instance.AddHeroToParty(target.CachedHero, target.IndexSlot);
            Player.Instance.AddHeroToParty(slotSelected.CachedHero, slotSelected.IndexSlot);
          }
        }
        else
        {
          slotSelected.HeroIconMoveToOrigin(slotSelected.HeroIcon);
        }
      }

      // Every release clears the gesture, so the next press can select a slot again.
      slotSelected = null;
      stateSlot = StateSlot.None;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
      HeroIconElement cellView = scroller.GetCellView(cellPrefabs) as HeroIconElement;
      cellView.transform.localScale = Vector3.one;
      cellView.transform.localPosition = Vector3.zero;
      bool isLastHero = false;
      // Marks the final data index, for example index 4 of 5 heroes, so the cell can show itself
      // as the last hero.
      if (dataIndex == listHeroInfo.Count - 1)
      {
        isLastHero = true;
      }

      cellView.SetHeroIconSinglePlay(listHeroInfo[dataIndex], isLastHero,
        Player.Instance.PartyHeroes, SelectHero);
      return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
      // Every roster cell has a fixed size of 232 along the scroll axis.
      return 232;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
      // listHeroInfo is set by LoadListHero before the delegate is assigned.
      return listHeroInfo.Count;
    }
  }
}
