using System.Collections.Generic;
using System.Linq;
using AdsManager;
using Firebase.Analytics;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    /// <summary>The parts a developer or other code calls: cheat panel, wave preview, analytics and the AdMob classes.</summary>
    public class DeveloperPartsTests
    {
        [Fact]
        public void TheCheatPanelAddsFiveHundredGoldAndGemThatAreKept()
        {
            Game.Boot();
            int gold = Player.Instance.Gold, gem = Player.Instance.Gem;

            Game.Do("tap homePageScreen/buttonCheat");
            // Each cheat button is tapped twice at 500 each, so 2 × 500 = 1000 gold and 1000 gems.
            foreach (var button in new[] { "buttonCheatGold", "buttonCheatGold", "buttonCheatGem", "buttonCheatGem", "cheatPanel/buttonClose" })
                Game.Do("tap " + button);
            Assert.DoesNotContain("cheatPanel", HostConsole.Show());

            // Quit and reboot check that the cheat amounts were saved.
            Game.Do("quit");
            Game.Boot(keepSaves: true);
            Assert.Equal(gold + 1000, Player.Instance.Gold);
            Assert.Equal(gem + 1000, Player.Instance.Gem);
        }

        [Fact]
        public void TheQKeyPlaysTheCoinEffectInBattle()
        {
            Game.Fight();
            // The private cachedPS field is read by reflection.
            var coins = (ParticleSystem)Fields.Get(Object.FindObjectOfType<EffectCoinBattle>(), "cachedPS");
            Assert.False(coins.isPlaying);

            Game.Do("key Q");
            Game.Run(0.1f);

            Assert.True(coins.isPlaying);
        }

        [Fact]
        public void ThePreviewLaysTheWaveOutOnItsGroundsWithoutFighting()
        {
            Game.Start("Preview");
            Game.Run(3);

            var monsters = Object.FindObjectsOfType<Character>();
            Assert.Equal(new[] { "chitauri_sung_1", "chitauri_thuong_2" }, monsters.Select(m => m.name).OrderBy(n => n));
            // Each monster sits under a GroundItem whose CachedCharacter is that monster.
            Assert.All(monsters, m => Assert.Same(m, m.transform.parent.GetComponent<GroundItem>().CachedCharacter));
            Assert.Single(Object.FindObjectsOfType<MidleMapObstacle>());
            // No BattleManager exists, so the preview never starts a fight.
            Assert.Null(BattleManager.Instance);
            float health = monsters.Sum(m => m.CurrentHeath);
            Game.Run(5);
            // Total health is unchanged after 5 seconds, so nothing attacks.
            Assert.Equal(health, monsters.Sum(m => m.CurrentHeath));
        }

        [Fact]
        public void AFightLogsItsWaveAndPartySizeToAnalytics()
        {
            var events = new List<string>();
            // Only event names are recorded.
            System.Action<string, Parameter[]> log = (name, parameters) => events.Add(name);
            // The handler is removed in finally, so later tests do not record into this list.
            FirebaseAnalytics.Logged += log;
            try
            {
                Game.Fight(wave: 1);
                Game.Run(0.1f);
                Assert.Contains("Play_wave_001", events);
                Assert.Contains("Gameplay_play_1_hero", events);

                // Waves 17 to 33 are sampled every fourth, and none after 75.
                events.Clear();
                // 21 = 17 + 4 is on the step of four, 22 is off it, and 76 is past 75, so only 21
                // is logged.
                foreach (int wave in new[] { 21, 22, 76 }) FireBaseManager.PlayWave(wave);
                Game.Run(0.1f);
                Assert.Equal(new[] { "Play_wave_021" }, events);
            }
            finally
            {
                FirebaseAnalytics.Logged -= log;
            }
        }

        [Fact]
        public void TheAdmobInterstitialShowsAtTheEndOfTheGameAndTheBannerLoads()
        {
            Game.Start();
            var ads = AdmobAds.Instance;
            ads.RequestInterstitial();
            Game.Run(0.1f);
            // RequestInterstitial has to load the ad within 0.1 seconds.
            Assert.True(ads.IsLoaded());

            bool closed = false;
            ads.ShowEndGame(() => closed = true);
            Game.Run(0.1f);
            Assert.True(closed);
            // Closing loads the next one.
            Assert.True(ads.IsLoaded());

            ads.ShowBanner();
            Game.Run(0.1f);
            Assert.True(ads.IsBannerLoaded());
        }

        [Fact]
        public void TheAdmobRewardedVideoReportsFinishedOnlyWhenLoaded()
        {
            Game.Start();
            // Release drops the existing instance, so the next Show runs before Init.
            AdmodReward.Release();
            var results = new List<AdmodReward.ShowResult>();
            bool ready = false;

            // This Show comes before Init, so it is expected to report Failed.
            AdmodReward.Instance.Show(null, results.Add);
            AdmodReward.Instance.Init(() => ready = true);
            Game.Run(0.1f);
            Assert.True(ready);
            AdmodReward.Instance.Show(null, results.Add);
            Game.Run(0.1f);

            Assert.Equal(new[] { AdmodReward.ShowResult.Failed, AdmodReward.ShowResult.Finished }, results);
        }
    }
}
