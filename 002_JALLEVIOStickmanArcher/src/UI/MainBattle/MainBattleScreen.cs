/*
 * Drives the battle HUD: gold and wave labels, the pause button, item buttons, reward buttons and
 * item pickup animations. Show reads gold and the current wave from Player and BattleManager,
 * subscribes to wave changes, wires the pause button and initializes each item button from the
 * player's items before calling the base Show. OnDisable hides both reward buttons and undoes what
 * Show set up. Other code drives the rest through public calls: pickup animations fly an object
 * into the matching item button, reward buttons are armed with their click and disable actions,
 * and mini tutorials are turned on per item type.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.MainBattle
{
    public class MainBattleScreen : UISystemScreen
    {
        #region UNITY

        /// <summary>
        /// Reward buttons are only turned on by SetButtonRewardNormal or SetButtonRewardSpecial, so
        /// hiding them here means a later Show starts with neither visible.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
            buttonRewardNormal.gameObject.SetActive(false);
            buttonRewardSpecial.gameObject.SetActive(false);
            this.Dispose();
        }

        #endregion

        #region VARS

        [SerializeField]
        private ButtonShowRewardDialog buttonRewardNormal;
        [SerializeField]
        private ButtonShowRewardDialog buttonRewardSpecial;
        [SerializeField]
        private IconGoldAnimation iconAnimationGold;
        [SerializeField]
        [Required]
        private TextMeshProUGUI labelGold;
        public IconGoldAnimation IconGold { get => iconAnimationGold; }
        public TextMeshProUGUI LabelGold { get => labelGold; }
        [SerializeField]
        private TextMeshProUGUI labelCurrentWave;
        [SerializeField]
        [Required]
        private Button buttonPauseGame;
        /// <summary>
        /// Entries are matched by ItemType; the lookups below take the first button of a type and
        /// expect one to exist for Buff_Hp_Party, PowerUp_Character, Ice_Cold_Party and
        /// Defense_Party.
        /// </summary>
        [SerializeField]
        private List<ButtonUseItem> listButtonItem;

        private int idRoutineLabelGold = -1;
        #endregion

        #region CLASS METHODS
        /// <summary>
        /// Show
        /// </summary>
        public override void Show()
        {
            // Removing the handler before adding it keeps a single subscription even if Show runs
            // again without OnDisable in between; removing a handler that is not attached does
            // nothing.
            BattleManager.Instance.OnCurrentWaveChange -= this.Instance_OnValueCurrentWaveChange;
            this.labelGold.text = Player.Instance.Gold.ToString();
            this.labelCurrentWave.text = LocalizeKey.Battle.CurrentWaveBattle(BattleManager.Instance.CurrentWave);
            BattleManager.Instance.OnCurrentWaveChange += this.Instance_OnValueCurrentWaveChange;
            this.buttonPauseGame.onClick.AddListener(this.OpenSettingsDialog);
            this.ShowItems();
            base.Show();
        }

        private void Dispose()
        {
            this.buttonPauseGame.onClick.RemoveAllListeners();
            this.labelGold.text = string.Empty;
            this.labelCurrentWave.text = string.Empty;
            // The wave handler is only removed when a BattleManager instance exists; the pause
            // listener and both labels are cleared either way.
            if(BattleManager.Instance != null)
            {
                BattleManager.Instance.OnCurrentWaveChange -= this.Instance_OnValueCurrentWaveChange;
            }
        }

        private void Instance_OnValueCurrentWaveChange(int value)
        {
            this.labelCurrentWave.text = LocalizeKey.Battle.CurrentWaveBattle(value);
        }

        /// <summary>
        /// Shows the value the caller passes rather than rereading Player.Instance.Gold, which only
        /// Show reads for the first value.
        /// </summary>
        public void UpdateLabelTextGold(int _value)
        {
            this.labelGold.text = _value.ToString();
        }

        private void OpenSettingsDialog()
        {
            SoundManager.ButtonClick();
            UIBattleManager.Instance.SettingsDialog.Show();
        }

        /// <summary>
        /// Each item button gets the player's item info of the same type; when the player has none,
        /// it gets an empty one of that type.
        /// </summary>
        private void ShowItems()
        {
            for( var i = 0; i < this.listButtonItem.Count; i++)
            {
                var itemInfo = Player.Instance.ListItemInfo.Find(item => item.ItemType == this.listButtonItem[i].ItemType );
                this.listButtonItem[i].Init(itemInfo ?? new ItemInfo(this.listButtonItem[i].ItemType, 0));
            }
        }

        public void ExcuteAnimationReceiveBuff(GameObject itemBuff, Action actionComplete)
        {
            // Finds the item button for this pickup type; the other three ExcuteAnimationReceive
            // methods differ only in the type they look up.
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.Buff_Hp_Party);
            this.ExcuteAnimationItem(itemBuff, buttonUse, actionComplete);
            
        }

        public void ExcuteAnimationReceivePowerup(GameObject item, Action actionComplete)
        {
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.PowerUp_Character);
            this.ExcuteAnimationItem(item, buttonUse, actionComplete);
        }

        public void ExcuteAnimationReceiveIceCold(GameObject item, Action actionComplete)
        {
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.Ice_Cold_Party);
            this.ExcuteAnimationItem(item, buttonUse, actionComplete);
        }

        public void ExcuteAnimationReceiveDefense(GameObject item, Action actionComplete)
        {
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.Defense_Party);
            this.ExcuteAnimationItem(item, buttonUse, actionComplete);
        }

        private void ExcuteAnimationItem(GameObject itemBuff, ButtonUseItem buttonUse, Action actionComplete)
        {
            // With SetSpeedBased below, 35 is a speed in world units per second rather than a
            // duration, so a pickup 70 units from its button arrives in about 2 seconds.
            var speed = 35f;

            Action completeTween = () =>
            {
                // If the button is still pulsing from an earlier pickup, that tween is paused and
                // the scale reset to one, so the new pulse grows from 1 to 1.2 instead of from
                // whatever mid-pulse scale it had.
                if(DOTween.IsTweening(buttonUse.transform) )
                {
                    DOTween.Pause(buttonUse.transform);
                    buttonUse.transform.localScale = Vector3.one;
                }
                
               var newScale = new Vector3(buttonUse.transform.localScale.x + 0.2f, buttonUse.transform.localScale.y + 0.2f, buttonUse.transform.localScale.z + 0.2f );
                // Two Yoyo loops of 0.1 seconds grow the button to the new scale and back, 0.2
                // seconds in all; actionComplete is invoked right away without waiting for the
                // pulse.
                buttonUse.transform.DOScale(newScale, 0.1f).SetEase(Ease.InOutBounce).SetLoops(2, LoopType.Yoyo);
                actionComplete?.Invoke();
            };
            
            itemBuff.transform.DOMove(buttonUse.PositionOnScreen.position, speed).SetEase(Ease.Linear).OnComplete(()=>
            {
                // Killing the item's tweens stops the 1.5 second shrink started in OnStart if the
                // move ends first, so the object does not keep shrinking after it arrives.
                DOTween.Kill(itemBuff.transform);
                completeTween?.Invoke();
            })
            .SetSpeedBased()
            .OnStart(()=>
            {
                 // The item shrinks to zero over a fixed 1.5 seconds while it moves, whatever the
                 // length of the move.
                 itemBuff.transform.DOScale(0, 1.5f).SetEase(Ease.Linear);
            });
        }
        
        public void SetButtonRewardNormal(int gold_added, ItemInfo itemInfo, Action onDisableButton)
        {
            // The click action opens the normal reward dialog with the gold and item captured
            // here; onDisableButton goes to the button unchanged.
            Action actionOnclick = () => 
            {
                UIBattleManager.Instance.RewardGiftDialogNormal.ShowRewardNormal(gold_added, itemInfo);
            };
            this.buttonRewardNormal.gameObject.SetActive(true);
            this.buttonRewardNormal.SetRewardNormal(actionOnclick, onDisableButton);
        }
        public void SetButtonRewardSpecial(Currency currency, ItemInfo itemInfo, Action onDisableButton)
        {
            this.buttonRewardSpecial.gameObject.SetActive(true);
            this.buttonRewardSpecial.SetReward(currency, itemInfo, onDisableButton);
        }

        public void PlayAnimationGold()
        {
            this.iconAnimationGold.PlayAnimation();
        }

        public void ActiveMiniTutorial_PowerUp()
        {
            // Each ActiveMiniTutorial method turns on the mini tutorial of the first item button
            // of its type; ResetMiniTutorial resets every button in the list.
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.PowerUp_Character);
            buttonUse.ActiveTutorialMiniTutorial();
        }

        public void ActiveMiniTutorial_BuffHP()
        {
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.Buff_Hp_Party);
            buttonUse.ActiveTutorialMiniTutorial();
        }

        public void ActiveMiniTutorial_IceCold()
        {
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.Ice_Cold_Party);
            buttonUse.ActiveTutorialMiniTutorial();
        }

        public void ActiveMiniTutorial_Defense()
        {
            var buttonUse = this.listButtonItem.Find( i => i.ItemType == Constant.ItemType.Defense_Party);
            buttonUse.ActiveTutorialMiniTutorial();
        }

        public void ResetMiniTutorial()
        {
            for( var i = 0; i < this.listButtonItem.Count; i++)
            {
                this.listButtonItem[i].ResetAnimationMiniTutorial();
            }
        }

        #endregion
    }
}
