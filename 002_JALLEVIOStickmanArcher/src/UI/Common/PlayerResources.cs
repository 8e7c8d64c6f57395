/*
 * Shows the player's gold or gem balance, chosen by the serialized type, and keeps it current by
 * subscribing to the player's change event while the object is enabled. Clicking the button opens
 * the shop on the matching tab. OnEnable sets up the label, the event handler and the click
 * listener, and OnDisable removes them, so listeners do not pile up across enable cycles.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.Shop;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Common
{
    public class PlayerResources : MonoBehaviour
    {
        public enum ResourcesType
        {
            Gold,
            Gem
        }

        [SerializeField] private ResourcesType type;
        [SerializeField, Required] private Button uIButton;
        [SerializeField, Required] private TextMeshProUGUI labelResources;

        private void OnEnable()
        {
            Show();
        }
        private void OnDisable()
        {
            Dispose();
        }

        private void Show()
        {
            // Any value other than Gold or Gem, such as an integer cast to the enum, reaches the
            // default branch and throws NotSupportedException.
            switch (type)
            {
                case ResourcesType.Gold:
                    labelResources.text = Player.Instance.Gold.ToString();
                    Player.Instance.OnValueGoldChange += Instance_OnValueGoldChange;
                    uIButton.onClick.AddListener(() =>
                    {
                        SoundManager.ButtonClick();
                        // If the shop is already open on the Coin tab, the click only plays the
                        // sound. Otherwise the shop's Show is called with the Coin tab.
                        if (UIMainViewManager.Instance.ShopScreen.gameObject.activeSelf &&
                            UIMainViewManager.Instance.ShopScreen.TypeShop == ShopScreen.ShopType.Coin)
                        {
                            return;
                        }

                        UIMainViewManager.Instance.ShopScreen.Show(ShopScreen.ShopType.Coin);
                    });
                    break;
                case ResourcesType.Gem:
                    labelResources.text = Player.Instance.Gem.ToString();
                    Player.Instance.OnValueGemChange += Instance_OnValueGemChange;
                    uIButton.onClick.AddListener(() =>
                    {
                        SoundManager.ButtonClick();
                        if (UIMainViewManager.Instance.ShopScreen.gameObject.activeSelf &&
                            UIMainViewManager.Instance.ShopScreen.TypeShop == ShopScreen.ShopType.Gem)
                        {
                            return;
                        }

                        UIMainViewManager.Instance.ShopScreen.Show(ShopScreen.ShopType.Gem);
                    });
                    break;
                default:
                    throw new System.NotSupportedException("not supported type: " + type);
            }
        }

        private void Instance_OnValueGoldChange(int value)
        {
            labelResources.text = value.ToString();
        }

        private void Instance_OnValueGemChange(int value)
        {
            labelResources.text = value.ToString();
        }

        /// <summary>
        /// RemoveAllListeners removes only listeners added from script, such as the one added in
        /// Show, and not ones set in the Inspector. Both events are unsubscribed whatever the type,
        /// because removing a handler that was never added has no effect.
        /// </summary>
        private void Dispose()
        {
            uIButton.onClick.RemoveAllListeners();
            labelResources.text = string.Empty;
            Player.Instance.OnValueGoldChange -= Instance_OnValueGoldChange;
            Player.Instance.OnValueGemChange -= Instance_OnValueGemChange;
        }

        void OpenShopGold()
        {
        }

        void OpenShopGem()
        {
        }
    }
}
