/*
 * Keeps a running game clock seeded from an online world-clock service, or from the last saved
 * time when the service fails. Awake starts the request; once the clock is set, Update advances it
 * by each frame's delta time and raises OnValueChangeTimer, and OnApplicationPause adds the real
 * time spent paused. SaveTime writes the clock in round-trip form so the fallback can read it back
 * on a later run.
 */
using System;
using System.Collections;
using System.Globalization;
using DailyReward;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Manager
{
    public class ManagerTimer : MonoBehaviour
    {
        private const string LAST_TIME_PLAY = "last_time_play";
        [SerializeField] private string worldClockUrl = "http://worldclockapi.com/api/json/est/now";
        [SerializeField] private string worldClockFMT = "yyyy-MM-dd'T'HH:mmzzz";
        [SerializeField] private bool useWorldClockApi = true;
        [SerializeField] private string errorMessage;
        [SerializeField] private bool isErrorConnect = false;
        public event Action OnValueChangeTimer;
        private DateTime now;
        private const string FMT = "O";
        private bool isInitialized;
        private WorldClock worldClock;
        private static ManagerTimer instance;
        private int countRetries;
        private bool isPauseGame;
        private float last_time_pause;

        public static ManagerTimer Instance => instance;

        public DateTime Now => now;

        public bool IsInitialized => isInitialized;

        void Awake()
        {
            instance = this;
            InitTime();
        }

        private void Update()
        {
            if (isInitialized && !isPauseGame)
            {
                // Frame time only counts while unpaused; time spent in the background is added on
                // resume instead.
                now = now.AddSeconds(Time.deltaTime);
                if (OnValueChangeTimer != null)
                {
                    OnValueChangeTimer();
                }
            }
        }

        void OnApplicationPause(bool pause)
        {
            isPauseGame = pause;
            if (isPauseGame)
            {
                last_time_pause = Time.realtimeSinceStartup;
            }
            else
            {
                if (isInitialized)
                {
                    // Real elapsed time covers the whole pause: paused at 100 s and resumed at 160
                    // s adds 60 seconds. A pause that ends before the clock is set adds nothing.
                    var delta = Time.realtimeSinceStartup - last_time_pause;
                    now += TimeSpan.FromSeconds(delta);
                }
            }
        }

        /// <summary>
        /// FMT "O" is the round-trip format, so CheckTime can parse the value back exactly with
        /// ParseExact. A clock that never initialized has no time to save.
        /// </summary>
        public void SaveTime()
        {
            if (isInitialized)
            {
                string savedTime = now.ToString(FMT);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(LAST_TIME_PLAY, savedTime);
            }
        }

        /// <summary>
        /// Used after every retry has failed, or when the answer is not the service's time. Without
        /// a saved time, the clock stays uninitialized and Update never moves it.
        /// </summary>
        void CheckTime()
        {
            isPauseGame = false;
            if (isInitialized == false && isErrorConnect)
            {
                if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(LAST_TIME_PLAY))
                {
                    string s = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(LAST_TIME_PLAY);
                    now = DateTime.ParseExact(s, FMT, CultureInfo.InvariantCulture);
                    isInitialized = true;
                }
                else
                {
                    isInitialized = false;
                }
            }
        }

        public void InitTime()
        {
            // Two retries allow at most three requests: failures count down 2, 1, 0, and the third
            // failure falls back to CheckTime. Retries start at once with no delay.
            countRetries = 2;
            StartCoroutine(InitializeDate());
        }

        public IEnumerator InitializeDate()
        {
            // With the service turned off nothing sets the clock, and CheckTime is never reached,
            // so the clock stays uninitialized.
            if (useWorldClockApi)
            {
                using var www = new WWW(worldClockUrl);

                while (!www.isDone)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(www.error) == false)
                {
                    isErrorConnect = true;
                    errorMessage = www.error;
                    if (countRetries <= 0)
                    {
                        CheckTime();
                    }
                    else
                    {
                        countRetries--;
                        // Each retry starts a new coroutine and this one ends, disposing its
                        // request.
                        StartCoroutine(InitializeDate());
                    }
                }
                else
                {
                    string date = www.text;
                    try
                    {
                        worldClock = JsonUtility.FromJson<WorldClock>(date);
                        string datetime = worldClock.currentDateTime;
                        // The service format stops at minutes, so the device clock's seconds are
                        // added: if DateTime.Now reads 37 seconds, 37 seconds go on top. The
                        // offset in the text makes ParseExact return local time.
                        now = DateTime.ParseExact(datetime, worldClockFMT, CultureInfo.InvariantCulture);
                        now = now.AddSeconds(DateTime.Now.Second);
                        isInitialized = true;
                    }
                    catch (Exception e)
                    {
                        // An answer that is not the service's time (a sign-in page, say) falls
                        // back to the saved time.
                        isErrorConnect = true;
                        errorMessage = e.Message;
                        CheckTime();
                    }
                }
            }
        }
    }
}
