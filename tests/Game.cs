using System;
using System.IO;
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
        }

        public static void Start(string scene = "GameStart", bool keepSaves = false)
        {
            Host.Reset();
            if (!keepSaves)
            {
                PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "stickman-tests-" + Guid.NewGuid().ToString("N"));
            }
            Host.LoadScene(scene);
        }

        public static void Run(float seconds) => Host.Run(seconds);

        /// <summary>Boots to the home page of the UI scene.</summary>
        public static void Boot(bool keepSaves = false)
        {
            Start("GameStart", keepSaves);
            Run(5);
        }
    }
}
