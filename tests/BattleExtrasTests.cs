using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Tutorials;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    public class BattleExtrasTests
    {
        static int Quantity(Constant.ItemType type) => Player.Instance.ListItemInfo.Single(i => i.ItemType == type).Quantity;

        [Fact]
        public void ItemButtonsUseTheirItemsOnTheParties()
        {
            var battle = Game.Fight(wave: 3);
            var hero = battle.CurrentCharacter;
            hero.ReceiveDamage(100);

            Game.Do("tap listButtonItem_0/button");
            Assert.Equal(hero.MaxMana, hero.CurrentManaRegen);
            Game.Do("tap listButtonItem_1/button");
            Assert.Equal(49 + 15 + 0.3f * hero.MaxHeath, hero.CurrentHeath, 1);
            Game.Do("tap listButtonItem_2/button");
            Assert.NotEmpty(Object.FindObjectsOfType<EffectDefense>());
            Game.Do("tap listButtonItem_3/button");
            Assert.All(battle.RightParty.Characters, c => Assert.True(c.ActorAnimation.IsPause));
            Assert.All(new[] { Constant.ItemType.PowerUp_Character, Constant.ItemType.Buff_Hp_Party, Constant.ItemType.Defense_Party, Constant.ItemType.Ice_Cold_Party },
                t => Assert.Equal(2, Quantity(t)));

            Game.Do("tap listButtonItem_0/button");
            Game.Run(0.1f);
            Game.Do("tap listButtonItem_0/button");
            Game.Run(0.1f);
            Assert.Equal(0, Quantity(Constant.ItemType.PowerUp_Character));
            Assert.Contains("listButtonItem_0/button [button, disabled]", HostConsole.Show());
        }

        [Fact]
        public void PauseStopsTheBattleAndHomeLeavesIt()
        {
            Game.Fight(wave: 3);

            Game.Do("tap buttonPauseGame");
            Game.Run(1);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(BattleManager.BattleState.Pause, BattleManager.Instance.State);

            Game.Do("tap settingsDialog/buttonHome");
            Game.Run(4);
            Assert.Equal("UI", Host.ActiveSceneName);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ASecondChanceRevivesForGoldWithFullHealth()
        {
            var battle = Game.Fight(wave: 7);
            var hero = battle.CurrentCharacter;
            hero.ReceiveDamage(10000);
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.SecondChanceDialogs.CurrentState == UISystemScreen.States.Opened, 10));
            // (10 + 4 × 7) × 10 gold at wave 7.
            Assert.Contains("secondChanceDialogs/labelGoldSecondChance \"380\"", HostConsole.Show());

            Game.Do("tap buttonUseGold");
            Assert.True(Host.RunUntil(() => battle.State == BattleManager.BattleState.Playing && !hero.IsDead, 10));
            Assert.Equal(hero.MaxHeath, hero.CurrentHeath);
            Assert.Equal(620, Player.Instance.Gold);
        }

        [Fact]
        public void WithoutGoldTheSecondChanceGoesByTheAd()
        {
            var battle = Game.Fight(wave: 7);
            Player.Instance.Gold = 100;
            var hero = battle.CurrentCharacter;
            hero.ReceiveDamage(10000);
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.SecondChanceDialogs.CurrentState == UISystemScreen.States.Opened, 10));
            Game.Do("tap buttonUseGold");
            Assert.Contains("buttonUseGold [button, disabled]", HostConsole.Show());

            Game.Do("tap buttonLoading");
            Assert.True(Host.RunUntil(() => battle.State == BattleManager.BattleState.Playing && !hero.IsDead, 10));
            Assert.Equal(100, Player.Instance.Gold);
        }

        [Fact]
        public void GameOverPaysGemsWhichTheAdDoublesAndTheRateBonusComesOnce()
        {
            var battle = Game.Fight(wave: 3);
            battle.CurrentCharacter.ReceiveDamage(10000);
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.SecondChanceDialogs.CurrentState == UISystemScreen.States.Opened, 10));
            Game.Do("tap secondChanceDialogs/buttonClose");
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.GameOverDialog.CurrentState == UISystemScreen.States.Opened, 5));
            int gems = Player.Instance.Gem - 100;
            Assert.True(gems > 0);

            Game.Do("tap buttonDoubleClaim");
            Game.Run(0.5f);
            Assert.Equal(100 + 2 * gems, Player.Instance.Gem);
            Game.Do("tap buttonRate");
            Assert.Equal(200 + 2 * gems, Player.Instance.Gem);
            Assert.DoesNotContain("buttonRate", HostConsole.Show());

            Game.Do("tap gameOverDialog/buttonUpgradeHero");
            Game.Run(5);
            Assert.Equal("UI", Host.ActiveSceneName);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.UpgradeHeroScreen.CurrentState);
        }

        [Fact]
        public void ACheckpointShowsTheNextWaveDialogWhoseButtonGoesOnToTheNextMap()
        {
            Game.Fight(wave: 10);
            Game.Do("tap tutorial_wave_2/buttonOk");
            Game.Run(1);

            foreach (var enemy in BattleManager.Instance.RightParty.Characters.ToList()) enemy.ReceiveDamage(10000);
            Game.Run(6);
            Assert.Equal(11, BattleManager.Instance.CurrentWave);
            Assert.Contains("rightFrame/labelUnlockMap \"New map unlocked: Red Canyon\"", HostConsole.Show());
            Assert.Equal(2, Player.Instance.IndexCurrentMap);
            Assert.Equal(11, Player.Instance.CurrentWave);

            var previous = BattleManager.Instance;
            Game.Do("tap buttonNextWave");
            Assert.True(Host.RunUntil(() => BattleManager.Instance != previous && BattleManager.Instance.State == BattleManager.BattleState.Playing, 20));
            Assert.Equal(11, BattleManager.Instance.CurrentWave);
            Assert.Equal(2, BattleManager.Instance.MainBackground.IndexMap);
        }

        [Fact]
        public void KillingTheBossShowsItsRewardsWhichClosingGrants()
        {
            var battle = Game.Fight(wave: 5);
            var hades = battle.RightParty.Characters.Single();
            Assert.Equal("hades", hades.Base_Character.Name);
            float health = battle.CurrentCharacter.CurrentHeath;
            Assert.True(Host.RunUntil(() => battle.CurrentCharacter.CurrentHeath < health, 20));

            hades.ReceiveDamage(100000);
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.BossRewardDialog.CurrentState == UISystemScreen.States.Opened, 10));
            int gold = Player.Instance.Gold, gem = Player.Instance.Gem;
            Game.Do("tap bossRewardDialog/buttonClose");
            Game.Run(1);
            Assert.True(Player.Instance.Gold > gold);
            Assert.True(Player.Instance.Gem > gem);
            Assert.True(Host.RunUntil(() => battle.CurrentWave == 6, 5));
        }
    }
}
