/*
 * Shows the hero inventory as current heroes over slots and lets the player buy more slots with
 * gems. Enabling binds the buy button, draws the count and subscribes to the player's slot-change
 * event; disabling undoes all three. A purchase goes through a confirm dialog, checks the gem
 * balance, then raises the slot count, spends gems, redraws and shows a result alert.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Misc
{
    public class ButtonBuySlotHero : MonoBehaviour
    {
        [SerializeField]
        [Required]
        private Button buttonAddSlot;
        [SerializeField]
        [Required]
        private TextMeshProUGUI labelValueInventory;

        private void OnDisable()
        {
            this.Dispose();
        }

        private void OnEnable() 
        {
            // When the player is not yet created, nothing is bound, and Dispose on disable skips it.
            if(Player.Instance == null) return;

            this.Init();
        }

        private void Dispose()
        {
            if (Player.Instance != null)
            {
                Player.Instance.OnValueSlotHeroChange -= this.Instance_OnValueSlotHeroChange;
            }
            this.buttonAddSlot.onClick.RemoveAllListeners();
            this.labelValueInventory.text = string.Empty;
        }

        private void Init()
        {
            // Clearing first keeps a single click listener even if Init runs twice without a
            // Dispose in between.
            this.buttonAddSlot.onClick.RemoveAllListeners();
            this.buttonAddSlot.onClick.AddListener(AddedSlotInventory);
            LoadCountInventory();
            Player.Instance.OnValueSlotHeroChange += Instance_OnValueSlotHeroChange;
        }

        private void Instance_OnValueSlotHeroChange(int obj)
        {
            LoadCountInventory();
        }

        private void LoadCountInventory()
        {
            var currentHero = Player.Instance.ListHeroInfo.Count;
            var maximumHero = Player.Instance.SlotInventory;
            // Counts under ten get a leading zero but the maximum does not: 7 heroes and 20 slots
            // show as 07/20, 12 heroes as 12/20.
            var currentHeroTxt = string.Format("{0}{1}", (currentHero < 10 ? "0" : string.Empty), currentHero);

            this.labelValueInventory.text = string.Format("{0}/{1}", currentHeroTxt, maximumHero);
        }

        private void AddedSlotInventory()
        {
            SoundManager.ButtonClick();
            UIMainViewManager.Instance.ExitsDialog.ShowDialogIncreaseInventory(() => {
                // Once confirmed, the button stays disabled until an alert is dismissed, which
                // blocks repeat purchases while dialogs are open.
                this.buttonAddSlot.interactable = false;
                // Only a balance below the price is refused; with exactly the price the purchase
                // goes through and leaves zero gems.
                if(Player.Instance.Gem < Constant.GEM_BUY_SLOT_IN_INVENTORY)
                {
                    UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.Common.MessageNotEnoughGem, true, () => {
                            this.buttonAddSlot.interactable = true;;
                        });
                    return;
                }

                // SlotInventory is raised before gems are spent, and the label is redrawn directly
                // here rather than only through the slot-change handler.
                Player.Instance.SlotInventory+=Constant.COUNT_SLOT_INVENTORY_ADDED_WHEN_BUY;
                Player.Instance.Gem-=Constant.GEM_BUY_SLOT_IN_INVENTORY;
                LoadCountInventory();
                UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.ExitDialog.MessageIncreaseSlotInventorySuccess(Constant.COUNT_SLOT_INVENTORY_ADDED_WHEN_BUY), true, () => {
                    this.buttonAddSlot.interactable = true;
                });

                // The confirm dialog is hidden after the success alert is shown; on the
                // not-enough-gem path it returns early and the confirm dialog stays open under the
                // alert.
                UIMainViewManager.Instance.ExitsDialog.Hide();

            });

            
        }

        public void Refresh()
        {
            this.LoadCountInventory();
        }
    }
}
