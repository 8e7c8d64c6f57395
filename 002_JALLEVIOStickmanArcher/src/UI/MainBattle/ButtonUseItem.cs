/*
 * Runs a battle button for one consumable item type. Init binds an ItemInfo, shows its quantity
 * and routes clicks to UseItem. While the battle is Playing, UseItem applies the effect chosen by
 * the serialized itemType to living characters of the left or right party, then lowers the item's
 * quantity by one. Quantity changes reported by the item refresh the label, the interactable state
 * and a grayscale material, and they play a particle and punch when the count rises. OnDisable
 * unbinds the item and listeners so the button can be initialised again.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using UnityEngine;
using DG.Tweening;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine.UI;
using JALLEVIO.StickmanArcher.Info;
using Sirenix.OdinInspector;
using TMPro;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Firebase;
using Utilities;

namespace JALLEVIO.StickmanArcher.UI.MainBattle
{
    public class ButtonUseItem : MonoBehaviour
    {
        [SerializeField] private Image                      iconItem;
        /// <summary>
        /// Chooses which effect UseItem applies; the bound item's own ItemType is not compared with
        /// it.
        /// </summary>
        [SerializeField] private ItemType                   itemType;
        [SerializeField, Required] private Button           button;
        [SerializeField, Required] private TextMeshProUGUI  labelQuantity;
        [SerializeField] private Transform                  positionOnScreen;
        [SerializeField] private ParticleSystem             particleSystem;
        /// <summary>
        /// Set only between Init and Dispose; UseItem and ExcuteItem dereference it without a null
        /// check, so clicks are expected only after Init.
        /// </summary>
        private ItemInfo                                    cachedItem;
        private Tweener                                     tweener;
        public ItemType                                     ItemType {  get { return itemType; } }
        public Transform                                    PositionOnScreen { get { return positionOnScreen; } }
        private void OnDisable() 
        {
            Dispose();
        }
        private void Dispose()
        {
            button.onClick.RemoveAllListeners();
            labelQuantity.text = string.Empty;
            iconItem.material = null;
            // OnDisable may come before Init, with no item bound yet.
            if (cachedItem != null)
            {
                cachedItem.OnQuantityItemChange -= CachedItem_OnQuantityItemChange;
            }
            cachedItem = null;
            // Only the punch tween held in tweener is killed here; the scale is reset to 1 either
            // way.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }
            transform.localScale = Vector3.one;
        }
        /// <summary>
        /// Called last by each UseItem method, so the quantity drops only after the effect is
        /// applied, and never when that method's state check returned early.
        /// </summary>
        private void ExcuteItem()
        {
            cachedItem.Quantity--;
        }
        /// <summary>
        /// itemInfo must not be null. With Quantity 0 the button starts disabled and grayed. The
        /// label starts as a plain integer, which the change handler later parses.
        /// </summary>
        public void Init(ItemInfo itemInfo)
        {
            cachedItem = itemInfo;
            cachedItem.OnQuantityItemChange += CachedItem_OnQuantityItemChange;
            labelQuantity.text = cachedItem.Quantity.ToString();
            button.onClick.AddListener(UseItem);
            button.interactable = cachedItem.Quantity > 0;
            iconItem.material = cachedItem.Quantity > 0 ? null : GameManager.Instance.GrayScale;
        }

        public void ResetAnimationMiniTutorial()
        {
            // Stops the pulse from ActiveTutorialMiniTutorial; the scale is reset only when a
            // tween was running.
            if (transform.IsTweening())
            {
                transform.DOKill();
                transform.localScale = Vector3.one;
            }
        }

        public void ActiveTutorialMiniTutorial()
        {
            // Loops without end between the current scale and 1.1, taking 0.4 seconds each way,
            // until ResetAnimationMiniTutorial kills it.
            transform.DOScale(1.1f, 0.4f)
                    .SetEase(Ease.InOutQuad)
                    .SetLoops(-1, LoopType.Yoyo);
        }

        private void UseItem()
        {
            // Items are used only while the battle is initialized and Playing, so the sound and
            // analytics event fire only for an item that is consumed.
            if (cachedItem.Quantity > 0 && BattleManager.Instance.IsInitialized && BattleManager.Instance.State == BattleManager.BattleState.Playing)
            {
                switch (itemType)
                {
                    case ItemType.PowerUp_Character:
                        SoundManager.PlaySound(SoundBattleManager.SoundUseItemPowerUp);
                        UseItemPowerUp();
                        FireBaseManager.PlayerUseItem_PowerUp();
                        break;
                    case ItemType.Buff_Hp_Party:
                        SoundManager.PlaySound(SoundBattleManager.SoundUseItemBuffHp);
                        UseItemBuff();
                        FireBaseManager.PlayerUseItem_Heal();
                        break;
                    case ItemType.Defense_Party:
                        SoundManager.PlaySound(SoundBattleManager.SoundUseItemDefense);
                        UseItemDefense();
                        FireBaseManager.PlayerUseItem_Shield();
                        break;
                    case ItemType.Ice_Cold_Party:
                        SoundManager.PlaySound(SoundBattleManager.SoundUseItemIceCold);
                        UseItemIceCold();
                        FireBaseManager.PlayerUseItem_Ice_Cold();
                        break;
                    // Types other than the four handled throw, and only after the quantity and
                    // battle checks pass.
                    default:
                        throw new System.NotSupportedException("not supported type: " + itemType);
                }
            }
        }

        private void UseItemBuff()
        {
            // Returning early here also skips ExcuteItem, so no item is spent outside play.
            if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
            {
                return;
            }
            for (int i = 0; i < BattleManager.Instance.LeftParty.Characters.Count; i++)
            {
               Character chracter = BattleManager.Instance.LeftParty.Characters[i];
               if(chracter != null && !chracter.IsDead)
               {
                    EffectBattle.GetEffectUseItemBuffHP(chracter);
                    // Heals a flat 15 plus 30% of max health: MaxHeath 200 gives 15 + 60 = 75.
                    float amout = 15f + chracter.MaxHeath * 0.3f;
                    chracter.IncreaseHeath(amout, true);
               }
            }
            ExcuteItem();
        }

        private void UseItemIceCold()
        {
            if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
            {
                return;
            }
            Party enemy = BattleManager.Instance.RightParty;
            // With a null or empty enemy list nothing is frozen, but the item is still consumed
            // below.
            if (!enemy.Characters.IsNullOrEmpty())
            {
                for (int i = 0; i < enemy.Characters.Count; i++)
                {
                    Character chracter = enemy.Characters[i];
                    if (chracter != null && !chracter.IsDead)
                    {
                        // Each living enemy is paused and gets an ice effect, both for
                        // TIME_VALUE_USE_ITEM_ICE_COLD, so the visual lasts as long as the pause.
                        chracter.PauseCharacter(TIME_VALUE_USE_ITEM_ICE_COLD);
                        EffectIceCold icecold = EffectBattle.GetEffectIceCold();
                        icecold.Init(chracter, TIME_VALUE_USE_ITEM_ICE_COLD);
                    }
                }
            }
            ExcuteItem();
        }

        private void UseItemDefense()
        {
            if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
            {
                return;
            }
            for (int i = 0; i < BattleManager.Instance.LeftParty.Characters.Count; i++)
            {
                Character chracter = BattleManager.Instance.LeftParty.Characters[i];
                if (chracter != null && !chracter.IsDead)
                {
                    // Each living ally gets its own shield effect, lasting
                    // TIME_VALUE_USE_ITEM_SHIELD.
                    EffectDefense defense = EffectBattle.GetEffectDefense();
                    defense.Init(chracter, TIME_VALUE_USE_ITEM_SHIELD);
                }
            }
            ExcuteItem();
        }

        private void CachedItem_OnQuantityItemChange(int value)
        {
            // A negative value leaves the label, interactable state and material as they were.
            if (value < 0)
            {
                return;
            }
            // The previous count is read back from the label, which Init and this handler keep as
            // a plain integer; a value above it counts as a gain. Example: label 2 and value 3
            // plays the punch, while value 1 only changes the label to 1.
            int lastQuantitye = int.Parse(labelQuantity.text);
            if (lastQuantitye < value)
            {
                if (tweener != null && tweener.IsPlaying())
                {
                    tweener.Kill();
                }
                particleSystem.Play();
                // A new punch replaces any running one. On completion the scale is set back to 1,
                // and a gained power-up starts its mini tutorial through BattleManager.
                tweener = transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f, 10).SetEase(Ease.InOutQuad).OnComplete(() =>
                {
                    transform.localScale = Vector3.one;
                    switch (itemType)
                    {
                        case ItemType.PowerUp_Character:
                            BattleManager.Instance.ActiveMiniTutorial_PowerUp();
                            break;
                    }
                });
            }
            // Interactable and grayscale follow cachedItem.Quantity, not the value passed in.
            button.interactable = cachedItem.Quantity > 0;
            iconItem.material = cachedItem.Quantity>0?null: GameManager.Instance.GrayScale;
            labelQuantity.text = value.ToString();
        }

        private void UseItemPowerUp()
        {
            if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
            {
                return;
            }
            for (int i = 0; i < BattleManager.Instance.LeftParty.Characters.Count; i++)
            {
                Character chracter = BattleManager.Instance.LeftParty.Characters[i];
                if (chracter != null && !chracter.IsDead)
                {
                    // The amount is the gap from CurrentManaRegen to MaxMana: MaxMana 100 and
                    // CurrentManaRegen 40 gives 60.
                    float amout = chracter.MaxMana-chracter.CurrentManaRegen;
                    chracter.IncreaseManaRegenCharacter(amout, true);
                }
            }
            ExcuteItem();
        }
    }
}
