/*
 * Runs a repeating reward cooldown. Start registers the singleton and starts a coroutine that
 * waits for ManagerTimer, subscribes to its tick and restores the saved reward index and
 * next-claim time from ObscuredPrefs. Each tick recomputes Timer and sets CanClaim once it reaches
 * zero. ClaimReward stores the index, moves the next-claim time maxTime seconds ahead and locks
 * claiming again. Read Timer and LastReward only after IsInitalized is true.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using UnityEngine;

namespace DailyReward
{
    public class TimedRewards : MonoBehaviour
    {
        /// <summary>
        /// Counted in seconds. The inspector value replaces this initializer, and 3600 puts the
        /// next claim one hour after a claim.
        /// </summary>
        [SerializeField] float maxTime = 60 * 60; // 1hours

        [SerializeField] int lastReward;

        [SerializeField] bool canClaim;

        bool isInitalized;

        DateTime nextRewardTime;

        TimeSpan timer;

        static TimedRewards instance;

        const string LAST_REWARD = "LastReward";
        const string TIMED_REWARDS_TIME = "TimedRewardsTime";
        const string FMT = "O";

        public event Action<bool> onCanClaim;
        public event Action<int> onClaimPrize;
        public event Action OnValueChangeTimer;
        public bool CanClaim
        {
            get => canClaim;
            // Fires on every set, even when the value does not change.
            set
            {
                canClaim = value;
                onCanClaim?.Invoke(canClaim);
            }
        }

        public TimeSpan Timer => timer;

        public bool IsInitalized => isInitalized;
        public static TimedRewards Instance => instance;
        public int LastReward
        {
            get => lastReward;
            set
            {
                // Setting 27 or more stores -1, so claiming index 27 restarts the sequence. Each
                // set writes the pref, but only ClaimReward calls Save.
                if(value >= 27)
                {
                    value = -1;
                }
                lastReward = value;
                ObscuredPrefs.SetInt(LAST_REWARD, lastReward);
            }
        }

        void Start()
        {
            instance = this;
            StartCoroutine(InitializeTimer());
        }

        /// <summary>
        /// Assumes ManagerTimer.Instance still exists here; it is read without a null check. The
        /// clock is left at destroy, so the countdown goes on while this is disabled.
        /// </summary>
        private void OnDestroy()
        {
            JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.OnValueChangeTimer -= Instance_OnValueChangeTimer;
        }

        IEnumerator InitializeTimer()
        {
            // Checks once per frame. Nothing below runs, and IsInitalized stays false, until the
            // manager exists and is initialized.
            while(JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance == null || JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.IsInitialized == false)
            {
                yield return new WaitForEndOfFrame();
            }
            JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.OnValueChangeTimer += Instance_OnValueChangeTimer;
            string lastRewardTimeStr = string.Empty;
            if (ObscuredPrefs.HasKey(TIMED_REWARDS_TIME)) // not first time
            {
                // Writes the field directly, so the wrap check and the pref write in LastReward
                // are skipped.
                lastReward = ObscuredPrefs.GetInt(LAST_REWARD);
                lastRewardTimeStr = ObscuredPrefs.GetString(TIMED_REWARDS_TIME);
                nextRewardTime = DateTime.ParseExact(lastRewardTimeStr, FMT, System.Globalization.CultureInfo.InvariantCulture);
                timer = nextRewardTime - JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.Now;
                // Starts locked even if the saved time has already passed. The first tick then
                // sees a zero or negative timer and unlocks.
                CanClaim = false;
            }
            else // first time
            {
                LastReward = -1; // will increase at claim prize
                CanClaim = true;
                timer = JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.Now.TimeOfDay;
                ObscuredPrefs.SetString(TIMED_REWARDS_TIME, JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.Now.ToString(FMT));
            }
            isInitalized = true;       
        }

        private void Instance_OnValueChangeTimer()
        {
            if (!canClaim)
            {
                // Example: next reward at 12:00 and now 11:15 gives 00:45:00. Once now passes
                // 12:00 the span is negative.
                timer = nextRewardTime - JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.Now;
                // Raised before the unlock, so listeners see the final zero or negative timer once
                // before onCanClaim(true).
                OnValueChangeTimer?.Invoke();
                if (timer.TotalSeconds <= 0)
                {
                    CanClaim = true;
                }
            }
        }
        /// <summary>
        /// reward index base on 0
        /// </summary>
        /// <param name="rewardIdx"></param>
        public void ClaimReward(int rewardIdx)
        {
            // Saves the next reward time and the index before the events, so the cooldown and the
            // claimed index are stored together even if a listener throws.
            nextRewardTime = JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.Now.Add(TimeSpan.FromSeconds(maxTime));
            ObscuredPrefs.SetString(TIMED_REWARDS_TIME, nextRewardTime.ToString(FMT));
            LastReward = rewardIdx;
            ObscuredPrefs.Save();
            timer = nextRewardTime - JALLEVIO.StickmanArcher.Manager.ManagerTimer.Instance.Now;
            // Listeners still see CanClaim as true here. It turns false only after they run.
            onClaimPrize?.Invoke(rewardIdx);
            CanClaim = false;
        }
    }
}
