using System;
using System.IO;
using System.Linq;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StickmanArcher.Tests
{
    /// <summary>
    /// Starts the game as the example does (its scenes and project settings), on saves kept in a
    /// fresh temporary folder unless a test keeps the previous one.
    /// </summary>
    public static class Game
    {
        static Game()
        {
            Program.Setup();
            Debug.Verbose = false;
            // The world-clock replacement the example starts (one may run already, from the example).
            Clock = WorldClockService.WorldClockServer.Start(Program.WorldClockPort);
        }

        public static WorldClockService.WorldClockServer Clock;

        public static void Start(string scene = "GameStart", bool keepSaves = false)
        {
            Host.Reset();
            // A new start of the app: the player profile is read again from the saves.
            typeof(Player).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            UnityEngine.Random.InitState(7);
            if (!keepSaves)
            {
                PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "stickman-tests-" + Guid.NewGuid().ToString("N"));
            }
            Host.LoadScene(scene);
        }

        public static void Run(float seconds) => Host.Run(seconds);

        /// <summary>Runs a command of the example and fails the test on a command it refuses.</summary>
        public static void Do(string command)
        {
            string output = HostConsole.Execute(command);
            Assert.True(output.Length == 0, output);
        }

        /// <summary>Boots to the home page of the UI scene.</summary>
        public static void Boot(bool keepSaves = false)
        {
            Start("GameStart", keepSaves);
            Run(5);
            if (UIMainViewManager.Instance.LanguageDialog.CurrentState == UISystemScreen.States.Opened)
            {
                Do("tap languageDialog/buttonClose");
                Run(1);
            }
        }

        /// <summary>From the home page, Single Play then Fight, until the battle plays the given wave.</summary>
        public static BattleManager Fight(int wave = 1, Action setup = null)
        {
            Boot();
            setup?.Invoke();
            Player.Instance.CurrentWave = wave;
            Do("tap buttonSinglePlay");
            Run(2);
            Do("tap buttonFight");
            Assert.True(Host.RunUntil(() => BattleManager.Instance != null && BattleManager.Instance.State == BattleManager.BattleState.Playing, 20));
            return BattleManager.Instance;
        }

        /// <summary>The leader dies and the second chance is declined, until the game-over dialog is open.</summary>
        public static void GameOver(BattleManager battle)
        {
            battle.CurrentCharacter.ReceiveDamage(10000);
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.SecondChanceDialogs.CurrentState == UISystemScreen.States.Opened, 10));
            Do("tap secondChanceDialogs/buttonClose");
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.GameOverDialog.CurrentState == UISystemScreen.States.Opened, 5));
        }

        /// <summary>
        /// The drag on the touch input that sends the leader's arrow through the point: the pull's angle (at most 45
        /// degrees up) and strength are solved for the arrow's arc from the shoot position.
        /// </summary>
        public static string AimAt(Vector3 point)
        {
            var shooter = BattleManager.Instance.CurrentCharacter;
            Vector3 from = ((Transform)Fields.Get(shooter, "shootPosition")).position;
            float speed = (float)Fields.Get(shooter, "forceVelocity"), radius = (float)Fields.Get(shooter, "maxForceRadius");
            float g = Physics2D.gravity.magnitude, bestAngle = 0, bestForce = 1, error = float.MaxValue;
            for (float force = 1f; force >= 0.3f; force -= 0.05f)
                for (float angle = -10; angle <= 45; angle += 0.25f)
                {
                    float r = angle * Mathf.Deg2Rad, t = (point.x - from.x) / (force * speed * Mathf.Cos(r));
                    float miss = Mathf.Abs(from.y + force * speed * Mathf.Sin(r) * t - g / 2 * t * t - point.y);
                    if (miss < error) { error = miss; bestAngle = angle; bestForce = force; }
                }
            // A screen pixel is 20 / 1080 world units under the battle camera.
            float a = bestAngle * Mathf.Deg2Rad, pixels = bestForce * radius * 1080 / 20f;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag heroTouch 960 540 {0:0} {1:0}",
                960 - pixels * Mathf.Cos(a), 540 - pixels * Mathf.Sin(a));
        }

        /// <summary>The first living enemy, and a point on its body.</summary>
        public static Character Enemy(out Vector3 body)
        {
            var enemy = BattleManager.Instance.RightParty.Characters.First(c => c != null && !c.IsDead);
            body = enemy.transform.position + new Vector3(0, 0.9f * enemy.transform.lossyScale.y, 0);
            return enemy;
        }
    }
}
