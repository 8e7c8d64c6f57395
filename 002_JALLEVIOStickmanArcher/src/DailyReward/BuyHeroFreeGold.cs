/*
 * Runs a cooldown for a free gold claim. It waits for ManagerTimer to initialize and then loads
 * the stored next-reward time. On each ManagerTimer change it updates the countdown until the time
 * runs out, which sets CanClaimFree back to true. ClaimFreeGold writes a new deadline maxTime
 * seconds ahead and locks the claim, and each assignment to CanClaimFree is broadcast through
 * onCanClaim.
 */
using JALLEVIO.StickmanArcher.Manager;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DailyReward
{
    public class BuyHeroFreeGold : MonoBehaviour
    {
        [SerializeField]
        private bool canClaimFree;
        /// <summary>
        /// Seconds between claims; claiming at 14:30 with 3600 sets the next reward to 15:30.
        /// </summary>
        [SerializeField]
        private float maxTime = 3600;

        public event Action<bool> onCanClaim;
        public event Action onClaimFreeGold;
        public event Action OnValueChangeTimer;
        /// <summary>
        /// Every set raises onCanClaim with the new value, whether or not it changed.
        /// </summary>
        public bool CanClaimFree
        {
            get
            {
                return canClaimFree;
            }
            set
            {
                canClaimFree = value;

                if (onCanClaim != null)
                    onCanClaim(canClaimFree);
            }
        }
        private bool isInitalized = false;
        private DateTime nextRewardTime;
        private TimeSpan timer;
        public TimeSpan Timer => timer;
        private static BuyHeroFreeGold instance;

        private const string TIMED_Free_Gold = "Timed_Buy_Hero_Free_Gold";
        /// <summary>
        /// "O" is the round-trip date format, matched by ParseExact with the invariant culture when
        /// loading.
        /// </summary>
        private const string FMT = "O";
        public bool IsInitalized => isInitalized;

        public static BuyHeroFreeGold Instance => instance;

        // Start is called before the first frame update
        void Start()
        {
            instance = this;
            StartCoroutine(InitializeTimer());
        }

        private void OnDestroy()
        {
            ManagerTimer.Instance.OnValueChangeTimer -= Instance_OnValueChangeTimer;

        }

        /// <summary>
        /// Both branches need ManagerTimer.Instance.Now, so the coroutine waits frame by frame
        /// until that timer reports it is initialized.
        /// </summary>
        IEnumerator InitializeTimer()
        {
            while (ManagerTimer.Instance == null || !ManagerTimer.Instance.IsInitialized)
            {
                yield return new WaitForEndOfFrame();
            }

            ManagerTimer.Instance.OnValueChangeTimer += Instance_OnValueChangeTimer;

            string lastRewardTimeStr = string.Empty;

            if (ObscuredPrefs.HasKey(TIMED_Free_Gold))
            {
                lastRewardTimeStr = ObscuredPrefs.GetString(TIMED_Free_Gold);
                nextRewardTime = DateTime.ParseExact(lastRewardTimeStr, FMT, CultureInfo.InvariantCulture);
                timer = nextRewardTime - ManagerTimer.Instance.Now;
                // The claim stays locked here until a tick computes a non-positive timer, even if
                // the stored deadline is already past.
                CanClaimFree = false;
            }
            else
            {
                CanClaimFree = true;
                timer = ManagerTimer.Instance.Now.TimeOfDay;
                // On the first run the current time is written, and the next start parses it as
                // the deadline.
                ObscuredPrefs.SetString(TIMED_Free_Gold, ManagerTimer.Instance.Now.ToString(FMT));
            }

            isInitalized = true;
        }


        private void Instance_OnValueChangeTimer()
        {
            if (!CanClaimFree)
            {
                timer = nextRewardTime - ManagerTimer.Instance.Now;
                if (OnValueChangeTimer != null)
                {
                    OnValueChangeTimer();
                }


                // Reached only while locked, after listeners have received the new remaining time.
                if (timer.TotalSeconds <= 0)
                {
                    CanClaimFree = true;
                }
            }
        }

        public void ClaimFreeGold()
        {
            var newRewardTime = ManagerTimer.Instance.Now.Add(TimeSpan.FromSeconds(maxTime));

            nextRewardTime = newRewardTime;
            ObscuredPrefs.SetString(TIMED_Free_Gold, newRewardTime.ToString(FMT));
            // Flushes the new deadline to storage immediately.
            ObscuredPrefs.Save();

            timer = newRewardTime - ManagerTimer.Instance.Now;

            if (onClaimFreeGold != null)
                onClaimFreeGold();

            // onClaimFreeGold fires above while CanClaimFree is still true, and onCanClaim(false)
            // follows here.
            CanClaimFree = false;
        }

    }
}
