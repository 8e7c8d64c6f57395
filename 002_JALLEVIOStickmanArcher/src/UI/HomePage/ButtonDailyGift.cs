/*
 * Shows the daily-gift button on the home page, with a pulsing notification icon while a reward
 * can be claimed and a countdown label while it can't. It relies on the shared TimedRewards
 * instance: once that instance reports it is initialized, this component subscribes to its
 * timer-tick and can-claim events and syncs to the current state at once. If the instance is not
 * ready when the component is enabled, a coroutine polls once per frame until it is, then
 * subscribes the same way. OnDisable unsubscribes and resets the label, the icon and its tween, so
 * the next enable starts from a blank state.
 */
using System;
using System.Collections;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using DailyReward;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.HomePage
{
    public class ButtonDailyGift : MonoBehaviour
    {
        [SerializeField, Required] private Button button;
        [SerializeField, Required] private TextMeshProUGUI labelTextTime;
        [SerializeField, Required] private GameObject iconNotification;
        //FIELD


        //PUBLIC & PRIVATE METHOD ========================================================================================
        private void OnDisable()
        {
            // Unsubscribing by handler is harmless when the handlers were never added, for example
            // if the object was disabled while the coroutine was still waiting.
            TimedRewards.Instance.OnValueChangeTimer -= Instance_OnValueChangeTimer;
            TimedRewards.Instance.onCanClaim -= Instance_onCanClaim;
            Dispose();
        }

        private void OnEnable()
        {
            // Removed again in Dispose, so each enable adds exactly one click listener.
            button.onClick.AddListener(OpenDailyGiftDialog);
            if (TimedRewards.Instance.IsInitalized)
            {
                TimedRewards.Instance.OnValueChangeTimer += Instance_OnValueChangeTimer;
                TimedRewards.Instance.onCanClaim += Instance_onCanClaim;
                // Syncs the icon right away; otherwise it would stay hidden until the next
                // can-claim event.
                Instance_onCanClaim(TimedRewards.Instance.CanClaim);
            }
            else
            {
                this.StartBetterCoroutineLinked(WaitForInitalizedTimer(), UpdateLoop.Update);
            }
        }

        private IEnumerator WaitForInitalizedTimer()
        {
            while (!TimedRewards.Instance.IsInitalized)
            {
                // Checks once per frame; nothing is subscribed and the label stays empty until
                // initialization finishes.
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            TimedRewards.Instance.OnValueChangeTimer += Instance_OnValueChangeTimer;
            TimedRewards.Instance.onCanClaim += Instance_onCanClaim;
            Instance_onCanClaim(TimedRewards.Instance.CanClaim);
        }
        //HANDLE METHOD ==================================================================================================
        private void OpenDailyGiftDialog()
        {
            // The dialog is only opened once the timer manager is ready; otherwise the retry
            // dialog is shown, and its callback calls InitTime again.
            if (!ManagerTimer.Instance.IsInitialized)
            {
                UIMainViewManager.Instance.ExitsDialog.ShowDialogRetryInternet(() => ManagerTimer.Instance.InitTime());
            }
            else
            {
                SoundManager.ButtonClick();
                UIMainViewManager.Instance.DialogDailyGift.Show();
            }
        }

        private void Dispose()
        {
            button.onClick.RemoveAllListeners();
            labelTextTime.text = string.Empty;
            iconNotification.SetActive(false);
            // Kills the infinite pulse tween so it doesn't keep running on the hidden icon.
            if (DOTween.IsTweening(iconNotification.transform))
            {
                iconNotification.transform.DOKill();
            }
        }
        //CALL BACK ANIMATION COMPLETED ==================================================================================
        private void OnClaimPrize(int rewardIndex)
        {
            iconNotification.SetActive(false);
        }

        private void Instance_onCanClaim(bool isCanClaim)
        {
            if (isCanClaim)
            {
                // Restarts the pulse only when the icon is hidden, so repeated true events don't
                // reset an animation that is already running.
                if (!iconNotification.activeSelf)
                {
                    if (DOTween.IsTweening(iconNotification.transform))
                    {
                        iconNotification.transform.DOKill();
                    }

                    // Pulses between 0.8 and 1 scale: 0.8 → 1 over 0.5 s, then back, looping
                    // forever (-1) in yoyo mode.
                    iconNotification.transform.localScale = Vector3.one * 0.8f;
                    iconNotification.SetActive(true);
                    iconNotification.transform.DOScale(Vector3.one, 0.5f)
                        .SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
                }
                // A claimable reward has no countdown, so the label is cleared.
                labelTextTime.text = String.Empty;
            }
            else
            {
                if (iconNotification.activeSelf)
                {
                    if (DOTween.IsTweening(iconNotification.transform))
                    {
                        iconNotification.transform.DOKill();
                    }
                    // The scale is reset to the pulse's starting size so the next show begins from
                    // 0.8.
                    iconNotification.transform.localScale = Vector3.one * 0.8f;
                    iconNotification.SetActive(false);
                }
            }
        }

        private void Instance_OnValueChangeTimer()
        {
            if (!TimedRewards.Instance.CanClaim)
            {
                TimeSpan timer = TimedRewards.Instance.Timer;
                // If the remaining time is zero or less while the reward still can't be claimed,
                // the label keeps its previous text.
                if (timer.TotalSeconds > 0)
                {
                    // Formats as HH:MM:SS; for example 1 h 5 min 9 s gives "01:05:09".
                    // TimeSpan.Hours holds only the hour part, so any whole days are not shown.
                    labelTextTime.text = String.Format("{0:D2}:{1:D2}:{2:D2}", timer.Hours, timer.Minutes, timer.Seconds);
                }
            }
            else
            {
                labelTextTime.text = String.Empty;
            }
        }

    }
}
