/*
 * Shows one numbered team slot in the single-play screen. It holds a HeroInfo and a
 * HeroIconElement, passes pointer down, drag and up events to the active SinglePlayeScreen, and
 * moves icons back to a home position with DOTween. Start records the icon's local position as
 * that home, so it must run before HeroIconMoveToOrigin or ResetPosition is used. ChangeSlot swaps
 * icon and info between two slots, then each slot tweens its new icon home. When a hero sits in
 * the slot and its ID equals Player.Instance.HeroController, the slot shows the controller marker
 * and controller border; otherwise it uses the normal border.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2
{
    public class SlotHero : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField]
        private _2dxFX_Shiny_Reflect effect_controller;
        [SerializeField]
        private Image imageBorderSlot = null;
        [SerializeField]
        private Sprite background_normal = null;
        [SerializeField]
        private Sprite background_controller = null;

        [SerializeField]
        private int indexSlot = 0;
        [SerializeField]
        private TextMeshProUGUI textSlotIndex = null;

        [SerializeField]
        private HeroIconElement heroIcon = null;
        [SerializeField]
        private GameObject iconMainController = null;

        /// <summary>
        /// Home local position of the icon inside this slot, captured once in Start. Both return
        /// methods move icons to this point, so in ChangeSlot each icon lands at its new slot's
        /// home.
        /// </summary>
        private Vector3 positionHeroIcon = Vector3.zero;

        /// <summary>
        /// Null when the slot is empty. SetHeroInfo sets it, Dispose clears it and ChangeSlot swaps
        /// it.
        /// </summary>
        private HeroInfo cachedHeroInfo;

        public int IndexSlot
        {
            get { return indexSlot; }
        }
        public HeroInfo CachedHero
        {
            get { return cachedHeroInfo; }
        }
        public HeroIconElement HeroIcon
        {
            get { return heroIcon; }
        }

        void Start()
        {
            this.positionHeroIcon = heroIcon.transform.localPosition;
        }

        void OnDisable()
        {
            // Disabling empties the slot, so a re-enabled slot shows nothing until SetHeroInfo
            // runs again.
            this.Dispose();
            effect_controller.enabled = false;
        }

        public void SetHeroInfo(HeroInfo heroInfo)
        {
            effect_controller.enabled = false;
            imageBorderSlot.overrideSprite = background_normal;
            cachedHeroInfo = heroInfo;       
            heroIcon.gameObject.SetActive(true);
            heroIcon.LoadInfoHero(heroInfo);
            heroIcon.DisplayIconMainController(false);
            // The marker is shown only when this hero is the player's current controller, and the
            // border sprite then follows the marker's state.
            iconMainController.SetActive(Player.Instance.HeroController == heroInfo.ID);
            if(iconMainController.activeSelf)
            {
                imageBorderSlot.overrideSprite = background_controller;
            }
            else
            {
                imageBorderSlot.overrideSprite = background_normal;
            }
        }
        public void InitIndex()
        {
            Dispose();
            // The label is one-based, so indexSlot 0 shows 1.
            this.textSlotIndex.text = (indexSlot + 1).ToString();
        }
        public void Dispose()
        {
            effect_controller.enabled = false;
            heroIcon.gameObject.SetActive(false);
            cachedHeroInfo = null;     
            iconMainController.SetActive(false);
            imageBorderSlot.overrideSprite = background_normal;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SinglePlayeScreen singlePlayScreen = UIMainViewManager.Instance.SinglePlayScreen;
            // Pointer events are dropped when the screen is missing or inactive.
            if(singlePlayScreen != null && singlePlayScreen.gameObject.activeSelf)
            {
                singlePlayScreen.OnPointerSlotDown(eventData, this);
            }
        }
        public void OnDrag(PointerEventData eventData)
        {
            SinglePlayeScreen singlePlayScreen = UIMainViewManager.Instance.SinglePlayScreen;
            if (singlePlayScreen != null && singlePlayScreen.gameObject.activeSelf)
            {
                singlePlayScreen.OnPointerSlotDrag(eventData, this);
                // The controller marker and border are hidden while the icon is dragged; they come
                // back when the icon is returned home.
                ShowIconHeroController(false);
            }
        }
        public void ShowIconHeroController(bool display)
        {
            if(display)
            {
                // Making the marker the last sibling draws it above the other children, including
                // the icon that was placed last earlier.
                iconMainController.transform.SetAsLastSibling();
                imageBorderSlot.overrideSprite = background_controller;
            }
            else
            {
                imageBorderSlot.overrideSprite = background_normal;
                imageBorderSlot.overrideSprite = background_normal;
            }
            iconMainController.SetActive(display);         
        }        
        public void OnPointerUp(PointerEventData eventData)
        {
            SinglePlayeScreen singlePlayScreen = UIMainViewManager.Instance.SinglePlayScreen;
            if (singlePlayScreen != null && singlePlayScreen.gameObject.activeSelf)
            {
                singlePlayScreen.OnPointerSlotUp(eventData, this);
            }
        }

        /// <summary>
        /// tra lai slot cu
        /// </summary>
        public void HeroIconMoveToOrigin(HeroIconElement iconElement)
        {
            // Adopts the given icon as this slot's icon and reparents it here, so the local move
            // below runs in this slot's space.
            heroIcon = iconElement;
            heroIcon.transform.SetParent(this.transform);
            heroIcon.transform.SetAsLastSibling();
            // A running tween on this icon is killed before the new move starts.
            if (DOTween.IsTweening(heroIcon.transform))
            {
                DOTween.Kill(heroIcon.transform);
            }
            // The icon glides home in 0.2 seconds. The marker is chosen only on completion, from
            // whatever CachedHero holds at that moment.
            heroIcon.transform.DOLocalMove(this.positionHeroIcon, 0.2f)
                .SetEase(Ease.InOutQuad)
                .OnComplete(() => {
                    if (CachedHero != null && CachedHero.ID == Player.Instance.HeroController)
                    {
                        ShowIconHeroController(true);
                    }
                    else
                    {
                        ShowIconHeroController(false);
                    }
                });
        }
        /// <summary>
        /// Same as HeroIconMoveToOrigin, but it snaps the icon home at once and sets the marker
        /// immediately.
        /// </summary>
        public void ResetPosition(HeroIconElement iconElement)
        {
            heroIcon = iconElement;
            heroIcon.transform.SetParent(this.transform);
            heroIcon.transform.SetAsLastSibling();
            if (DOTween.IsTweening(heroIcon.transform))
            {
                DOTween.Kill(heroIcon.transform);
            }
            heroIcon.transform.localPosition = this.positionHeroIcon;
            if (CachedHero != null && CachedHero.ID == Player.Instance.HeroController)
            {
                ShowIconHeroController(true);
            }
            else
            {
                ShowIconHeroController(false);
            }
        }

        /// <summary>
        /// thay doi vi tri voi slot khac
        /// </summary>
        public void ChangeSlot(SlotHero _slotChange)
        {
            // Both slots' icon and info are exchanged, with the other slot's private fields
            // written directly, before either move starts. This way each tween's completion check
            // sees the new hero.
            HeroIconElement iconChange = _slotChange.HeroIcon;
            HeroInfo infoChange = _slotChange.CachedHero;

            _slotChange.heroIcon = this.heroIcon;
            _slotChange.cachedHeroInfo = cachedHeroInfo;

            this.heroIcon = iconChange;
            this.cachedHeroInfo = infoChange;

            // Each slot then moves its newly held icon to its own home; for example, slot A's old
            // icon travels to slot B's recorded position.
            _slotChange.HeroIconMoveToOrigin(_slotChange.HeroIcon);
            this.HeroIconMoveToOrigin(this.HeroIcon);
        }
    }
}
