/*
 * Drives the hero-hall button on the home page and one shared notification icon that pulses while
 * a free hero from either the gold source or the gem source can be claimed. On enable it handles
 * each source on its own: when the source is initialized it syncs to the current state and
 * subscribes to its can-claim event, otherwise a coroutine waits for initialization and then runs
 * the same steps. The two handlers share the icon, and each leaves it showing while the other
 * source can still claim. The click action comes from outside through SetEvent, and OnDisable
 * removes it along with the event subscriptions and the pulse.
 */
using System;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using DailyReward;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace JALLEVIO.StickmanArcher.UI.HomePage
{
    public class ButtonHeroHall : MonoBehaviour
    {
        [SerializeField, Required] private Button button;
        [SerializeField, Required] private GameObject iconNotification;
        //PROPERTY
        public Button Button => this.button;
        //FIELD
        //PUBLIC & PRIVATE METHOD ========================================================================================

        private void OnEnable()
        {
            if (BuyHeroFreeGold.Instance.IsInitalized)
            {
                // Removing the handler before adding it keeps exactly one subscription even if
                // OnEnable runs again without a matching OnDisable.
                BuyHeroFreeGold.Instance.onCanClaim -= this.Instance_onCanClaim_Gold;
                this.Instance_onCanClaim_Gold(BuyHeroFreeGold.Instance.CanClaimFree);
                BuyHeroFreeGold.Instance.onCanClaim += this.Instance_onCanClaim_Gold;
            }
            else
            {
                // Runs the same unsubscribe, sync and subscribe steps, but only after the gold
                // source reports it is initialized.
                Action callBack = () =>
                {
                    BuyHeroFreeGold.Instance.onCanClaim -= this.Instance_onCanClaim_Gold;
                    this.Instance_onCanClaim_Gold(BuyHeroFreeGold.Instance.CanClaimFree);
                    BuyHeroFreeGold.Instance.onCanClaim += this.Instance_onCanClaim_Gold;
                };
                this.StartBetterCoroutineLinked(this.WaitForInitTimer_ForGold(callBack), UpdateLoop.Update);
            }

            if (BuyHeroFreeGem.Instance.IsInitalized)
            {
                BuyHeroFreeGem.Instance.onCanClaim -= this.Instance_onCanClaim_Gem;
                this.Instance_onCanClaim_Gem(BuyHeroFreeGem.Instance.CanClaimFree);
                BuyHeroFreeGem.Instance.onCanClaim += this.Instance_onCanClaim_Gem;
            }
            else
            {
                Action callBack = () =>
                {
                    BuyHeroFreeGem.Instance.onCanClaim -= this.Instance_onCanClaim_Gem;
                    this.Instance_onCanClaim_Gem(BuyHeroFreeGem.Instance.CanClaimFree);
                    BuyHeroFreeGem.Instance.onCanClaim += this.Instance_onCanClaim_Gem;
                };
                this.StartBetterCoroutineLinked(this.WaitForInitTimer_ForGem(callBack), UpdateLoop.Update);
            }
        }
        
        private void Instance_onCanClaim_Gem(bool canClaim)
        {
            // The icon is shared with the gold source, so while it is showing and a free gold hero
            // is still claimable, a gem event must not hide it or restart its pulse. For example,
            // with gold claimable and gem turning false, the method returns here and the icon
            // keeps pulsing.
            if (this.iconNotification.activeSelf && BuyHeroFreeGold.Instance.CanClaimFree)
            {
                return;
            }
            // Stops any running pulse and resets the scale to 0.8 before deciding, so at most one
            // tween animates the icon.
            this.DisableAnimationNotify();
            if (canClaim)
            {
                if (!iconNotification.activeSelf)
                {
                    // Pulses from 0.8 up to 1 over 0.5 s in yoyo mode with infinite loops (-1),
                    // with linear easing.
                    iconNotification.transform.localScale = Vector3.one * 0.8f;
                    iconNotification.SetActive(true);
                    iconNotification.transform.DOScale(Vector3.one, 0.5f)
                        .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                // Only reached when the gold source is not claimable or the icon is hidden, so
                // both sources are then non-claimable as far as the icon goes.
                iconNotification.SetActive(false);
            }
        }

        private void Instance_onCanClaim_Gold(bool canClaim)
        {
            // Mirror of the gem check: a gold event leaves the icon alone while it is showing and
            // a free gem hero is still claimable.
            if (this.iconNotification.activeSelf && BuyHeroFreeGem.Instance.CanClaimFree)
            {
                return;
            }
            this.DisableAnimationNotify();
            if (canClaim)
            {
                if (!iconNotification.activeSelf)
                {
                    // DisableAnimationNotify has already set the scale to 0.8, so the pulse starts
                    // from the same size as in the gem handler.
                    iconNotification.SetActive(true);
                    iconNotification.transform.DOScale(Vector3.one, 0.5f)
                        .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                iconNotification.SetActive(false);
            }
        }

        private void DisableAnimationNotify()
        {
            if (DOTween.IsTweening(this.iconNotification.transform))
            {
                this.iconNotification.transform.DOKill();
            }
            // 0.8 is the low end of the pulse, so a later DOScale to 1 begins from a known size.
            this.iconNotification.transform.localScale = Vector3.one * 0.8f;
        }

        private void OnDisable()
        {
            DisableAnimationNotify();
            // Hidden with its pulse, so the next enable shows and pulses it afresh.
            iconNotification.SetActive(false);
            BuyHeroFreeGold.Instance.onCanClaim -= this.Instance_onCanClaim_Gold;
            BuyHeroFreeGem.Instance.onCanClaim -= this.Instance_onCanClaim_Gem;
            // Removes the click action set by SetEvent, so the owner must call SetEvent again
            // after each re-enable.
            button.onClick.RemoveAllListeners();
        }
        //HANDLE METHOD ==================================================================================================
        //PUBLIC METHOD
        public void SetEvent(Action actionClick)
        {
            // Replaces any earlier action, so the button runs only the latest one; a null action
            // is kept but does nothing on click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (actionClick != null)
                {
                    actionClick();
                }
            });
        }
        //CALL BACK ANIMATION COMPLETED ==================================================================================
        private System.Collections.IEnumerator WaitForInitTimer_ForGold(Action callBack)
        {
            while (!BuyHeroFreeGold.Instance.IsInitalized)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            // The callback carries the unsubscribe, sync and subscribe steps prepared in OnEnable.
            if (callBack != null)
            {
                callBack();
            }
        }

        private System.Collections.IEnumerator WaitForInitTimer_ForGem(Action callBack)
        {
            while (!BuyHeroFreeGem.Instance.IsInitalized)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            if (callBack != null)
            {
                callBack();
            }
        }
    }
}
