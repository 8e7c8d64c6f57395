/*
 * Runs a cooldown for a free gem claim. Once the shared ManagerTimer is ready, the start-up
 * coroutine restores the saved next-reward time from ObscuredPrefs. After that, each clock tick
 * recomputes the remaining time and reopens the claim when it reaches zero. ClaimFreeGem stores
 * now plus maxTime and closes the claim, and listeners hear of each CanClaimFree assignment
 * through onCanClaim.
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
    public class BuyHeroFreeGem : MonoBehaviour
    {
        [SerializeField]
        private bool canClaimFree;
        /// <summary>
        /// Cooldown length in seconds; with 3600, a claim at 10:00 becomes available again at
        /// 11:00.
        /// </summary>
        [SerializeField]
        private float maxTime = 3600;


        public event Action<bool> onCanClaim;
        public event Action onClaimFreeGem;
        public event Action OnValueChangeTimer;

        /// <summary>
        /// The setter raises onCanClaim on every assignment, even when the value is unchanged.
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

        private static BuyHeroFreeGem instance;

        private const string TIMED_Free_Gem = "Timed_Buy_Hero_Free_Gem";
        /// <summary>
        /// The round-trip "O" format keeps the full DateTime, so ParseExact below can read it back
        /// exactly.
        /// </summary>
        private const string FMT = "O";
        public bool IsInitalized => isInitalized;

        public static BuyHeroFreeGem Instance => instance;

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
        /// Polls once per frame until ManagerTimer exists and is initialized, since both branches
        /// below read its Now.
        /// </summary>
        IEnumerator InitializeTimer()
        {
            while (ManagerTimer.Instance == null || !ManagerTimer.Instance.IsInitialized)
            {
                yield return new WaitForEndOfFrame();
            }

            ManagerTimer.Instance.OnValueChangeTimer += Instance_OnValueChangeTimer;

            string lastRewardTimeStr = string.Empty;

            if (ObscuredPrefs.HasKey(TIMED_Free_Gem))
            {
                lastRewardTimeStr = ObscuredPrefs.GetString(TIMED_Free_Gem);
                nextRewardTime = DateTime.ParseExact(lastRewardTimeStr, FMT, CultureInfo.InvariantCulture);
                timer = nextRewardTime - ManagerTimer.Instance.Now;
                // Starts locked even when the saved time has passed; the first clock tick then
                // finds timer at or below zero and unlocks it.
                CanClaimFree = false;
            }
            else
            {
                CanClaimFree = true;
                timer = ManagerTimer.Instance.Now.TimeOfDay;
                // Stores the current time under the key, and on a later start it is read back as
                // the next reward time.
                ObscuredPrefs.SetString(TIMED_Free_Gem, ManagerTimer.Instance.Now.ToString(FMT));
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


                // The remaining time is published before the unlock, so OnValueChangeTimer
                // listeners see the final value before onCanClaim fires.
                if (timer.TotalSeconds <= 0)
                {
                    CanClaimFree = true;
                }
            }
        }

        public void ClaimFreeGem()
        {
            var newRewardTime = ManagerTimer.Instance.Now.Add(TimeSpan.FromSeconds(maxTime));

            nextRewardTime = newRewardTime;
            // Saved at once so the cooldown survives a restart.
            ObscuredPrefs.SetString(TIMED_Free_Gem, newRewardTime.ToString(FMT));
            ObscuredPrefs.Save();

            timer = newRewardTime - ManagerTimer.Instance.Now;

            if (onClaimFreeGem != null)
                onClaimFreeGem();

            CanClaimFree = false;
        }
    }
}
