using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using JALLEVIO.StickmanArcher.Battle.Projectile;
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
        /// <summary>
        /// Single throws when the type is missing from the list or listed twice, so each asserted
        /// type must appear exactly once.
        /// </summary>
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
            // The heal adds 15 plus 30 % of the maximum health to 49, and the third argument
            // compares to one decimal place.
            Assert.Equal(49 + 15 + 0.3f * hero.MaxHeath, hero.CurrentHeath, 1);
            Game.Do("tap listButtonItem_2/button");
            Assert.NotEmpty(Object.FindObjectsOfType<EffectDefense>());
            Game.Do("tap listButtonItem_3/button");
            Assert.All(battle.RightParty.Characters, c => Assert.True(c.ActorAnimation.IsPause));
            // One use each leaves two of the four party items, so every stock starts at three.
            Assert.All(new[] { Constant.ItemType.PowerUp_Character, Constant.ItemType.Buff_Hp_Party, Constant.ItemType.Defense_Party, Constant.ItemType.Ice_Cold_Party },
                t => Assert.Equal(2, Quantity(t)));

            Game.Do("tap listButtonItem_0/button");
            Game.Run(0.1f);
            Game.Do("tap listButtonItem_0/button");
            Game.Run(0.1f);
            // The two extra power-ups empty the stock, and the button is disabled once it reaches
            // zero.
            Assert.Equal(0, Quantity(Constant.ItemType.PowerUp_Character));
            Assert.Contains("listButtonItem_0/button [button, disabled]", HostConsole.Show());
        }

        [Fact]
        public void AnItemTheSaveLacksShowsAsNoneAndTheBattleScreenStillOpens()
        {
            // Setup runs before the battle begins, so the screen is built from a save with no
            // Ice_Cold_Party entry.
            Game.Fight(setup: () => Player.Instance.ListItemInfo.RemoveAll(i => i.ItemType == Constant.ItemType.Ice_Cold_Party));

            string shown = HostConsole.Show();
            Assert.Contains("listButtonItem_3/button [button, disabled]", shown);
            Assert.Contains("listButtonItem_3/labelQuantity \"0\"", shown);
            // The pause button is listed only if the battle screen finished opening despite the
            // missing item.
            Assert.Contains("mainUI/buttonPauseGame [button]", shown);
        }

        [Fact]
        public void PauseStopsTheBattleAndHomeLeavesIt()
        {
            Game.Fight(wave: 3);

            Game.Do("tap buttonPauseGame");
            Game.Run(1);
            // Time stands still during the pause, yet the host still runs the scene for a second.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(BattleManager.BattleState.Pause, BattleManager.Instance.State);

            Game.Do("tap settingsDialog/buttonHome");
            Game.Run(4);
            Assert.Equal("UI", Host.ActiveSceneName);
            // Leaving for the home scene sets the time scale back to 1.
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
            // Paying 380 leaves 620, so the fight begins with 1000 gold.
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
            // The 380 price is more than the 100 gold held, so the tap does nothing and the button
            // stays disabled.
            Assert.Contains("buttonUseGold [button, disabled]", HostConsole.Show());

            Game.Do("tap buttonLoading");
            Assert.True(Host.RunUntil(() => battle.State == BattleManager.BattleState.Playing && !hero.IsDead, 10));
            // The ad revive leaves the gold untouched.
            Assert.Equal(100, Player.Instance.Gold);
        }

        [Fact]
        public void GameOverPaysGemsWhichTheAdDoublesAndTheRateBonusComesOnce()
        {
            Game.GameOver(Game.Fight(wave: 3));
            // The fight begins with 100 gems, so the difference is what game over paid.
            int gems = Player.Instance.Gem - 100;
            Assert.True(gems > 0);

            Game.Do("tap buttonDoubleClaim");
            Game.Run(0.5f);
            // The doubled claim pays the same amount again.
            Assert.Equal(100 + 2 * gems, Player.Instance.Gem);
            Game.Do("tap buttonRate");
            // The rate bonus adds 100 gems, and its button goes away so it cannot be tapped twice.
            Assert.Equal(200 + 2 * gems, Player.Instance.Gem);
            Assert.DoesNotContain("buttonRate", HostConsole.Show());

            Game.Do("tap gameOverDialog/buttonUpgradeHero");
            Game.Run(5);
            Assert.Equal("UI", Host.ActiveSceneName);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.UpgradeHeroScreen.CurrentState);
            // Backing out goes through Single Play to the home page.
            Game.Do("key Escape");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.SinglePlayScreen.CurrentState);
            Game.Do("key Escape");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.HomePageScreen.CurrentState);
            // Opened from the home page, the upgrade screen leaves it open beneath.
            Game.Do("tap buttonUpgrade");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.HomePageScreen.CurrentState);
        }

        [Fact]
        public void ACheckpointShowsTheNextWaveDialogWhoseButtonGoesOnToTheNextMap()
        {
            Game.Fight(wave: 10);
            // The wave 10 tutorial dialog is closed first.
            Game.Do("tap tutorial_wave_2/buttonOk");
            Game.Run(1);

            // ToList takes a snapshot, so the loop is not thrown off if a death changes the party.
            foreach (var enemy in BattleManager.Instance.RightParty.Characters.ToList()) enemy.ReceiveDamage(10000);
            Game.Run(6);
            Assert.Equal(11, BattleManager.Instance.CurrentWave);
            Assert.Contains("rightFrame/labelUnlockMap \"New map unlocked: Red Canyon\"", HostConsole.Show());
            Assert.Contains("nextWaveDialog/buttonBuyHeroNextWave/button [button]", HostConsole.Show());
            // Reaching wave 11 moves the player to map 2 and stores the wave.
            Assert.Equal(2, Player.Instance.IndexCurrentMap);
            Assert.Equal(11, Player.Instance.CurrentWave);

            // The next map brings a new BattleManager, so the wait is for the instance to change
            // and start playing.
            var previous = BattleManager.Instance;
            Game.Do("tap buttonNextWave");
            Assert.True(Host.RunUntil(() => BattleManager.Instance != previous && BattleManager.Instance.State == BattleManager.BattleState.Playing, 20));
            Assert.Equal(11, BattleManager.Instance.CurrentWave);
            Assert.Equal(2, BattleManager.Instance.MainBackground.IndexMap);
        }

        [Fact]
        public void KillingTheBossShowsItsRewardsWhichClosingGrants()
        {
            var battle = Game.Fight(wave: 16);
            var hades = battle.RightParty.Characters.Single();
            Assert.Equal("hades", hades.Base_Character.Name);
            // Wave 16's boss stands with a quarter of his health, and his bar shows it.
            float quarter = new NpcInfo("hades", 16).Heath / 4;
            // The maximum health is set a moment after the fight opens, hence the wait.
            Assert.True(Host.RunUntil(() => hades.MaxHeath == quarter, 10));
            Assert.Equal(quarter, hades.CurrentHeath);
            // The bar takes the health cut to a whole number.
            Assert.Equal((int)quarter, hades.EnegryBar.Heath_Bar.valueMax);
            float health = battle.CurrentCharacter.CurrentHeath;
            // Waiting for the boss to land a hit shows he fights back before he is killed.
            Assert.True(Host.RunUntil(() => battle.CurrentCharacter.CurrentHeath < health, 20));

            hades.ReceiveDamage(100000);
            Assert.True(Host.RunUntil(() => UIBattleManager.Instance.BossRewardDialog.CurrentState == UISystemScreen.States.Opened, 10));
            // The totals are taken with the dialog open, because the rewards are granted only when
            // it closes.
            int gold = Player.Instance.Gold, gem = Player.Instance.Gem, items = Player.Instance.ListItemInfo.Sum(i => i.Quantity);
            Game.Do("tap bossRewardDialog/buttonClose");
            Game.Run(1);
            Assert.True(Player.Instance.Gold > gold);
            Assert.True(Player.Instance.Gem > gem);
            Assert.True(Player.Instance.ListItemInfo.Sum(i => i.Quantity) > items);
            Assert.True(Host.RunUntil(() => battle.CurrentWave == 17, 5));
        }
    }
}
namespace StickmanArcher.Tests
{
    public class BattleDropTests
    {
        static int Quantity(Constant.ItemType type) => Player.Instance.ListItemInfo.Single(i => i.ItemType == type).Quantity;

        /// <summary>Shoots the falling item until it is taken, aiming a second of fall below it.</summary>
        static void ShootDown(JALLEVIO.StickmanArcher.Items.Items item)
        {
            // At most five shots, stopping as soon as the item is taken.
            for (int shot = 0; shot < 5 && item.isActiveAndEnabled; shot++)
            {
                Game.Do(Game.AimAt(item.transform.position + Vector3.down));
                Game.Run(2.5f);
            }
        }

        static T Falling<T>(float seconds = 20) where T : JALLEVIO.StickmanArcher.Items.Items
        {
            T item = null;
            // The item must both exist and have fallen below a height of 9 before it is returned.
            Assert.True(Host.RunUntil(() => (item = Object.FindObjectOfType<T>()) != null && item.transform.position.y < 9, seconds));
            return item;
        }

        [Fact]
        public void AKillDropsAHealThatAShotAddsToTheStock()
        {
            Game.Fight(wave: 2, () => ObscuredPrefs.SetInt("pref_count_show_items_buffhp", 1));
            int heals = Quantity(Constant.ItemType.Buff_Hp_Party);

            Game.Enemy(out _).ReceiveDamage(10000);
            ShootDown(Falling<JALLEVIO.StickmanArcher.Items.ItemBuffHeath>());

            Assert.Equal(heals + 1, Quantity(Constant.ItemType.Buff_Hp_Party));
        }

        [Fact]
        public void TheTenthWavesChestGivesGoldAndAnItemThroughTheRewardDialog()
        {
            Game.Fight(wave: 10);
            Game.Do("tap tutorial_wave_2/buttonOk");
            var chest = Falling<JALLEVIO.StickmanArcher.Items.ItemReward>();
            ShootDown(chest);
            // The dialog is open once exactly one normal reward button is listed.
            Assert.True(Host.RunUntil(() => HostConsole.Find("buttonRewardNormal/button").Count == 1, 10));
            int gold = Player.Instance.Gold, items = Player.Instance.ListItemInfo.Sum(i => i.Quantity);

            Game.Do("tap buttonRewardNormal/button");
            Game.Run(1);
            // The reward dialog stops time until the claim.
            Assert.Equal(0, Time.timeScale);
            Game.Do("tap buttonClaimNormal");
            Game.Run(1);

            // 250 to 400 gold at wave 10.
            Assert.InRange(Player.Instance.Gold - gold, 250, 400);
            // The chest adds exactly one item.
            Assert.Equal(items + 1, Player.Instance.ListItemInfo.Sum(i => i.Quantity));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void TheSpecialChestPaysItsRewardThroughTheRewardedAd()
        {
            // Enemies of the first wave stand still while the chest's 90 to 149 seconds pass.
            Game.Fight(wave: 1);
            // The wait of 160 seconds covers the chest's longest delay of 149.
            var chest = Falling<JALLEVIO.StickmanArcher.Items.ItemReward>(160);
            // The special chest is told from the normal one by its object name.
            Assert.Equal("item_reward_special", chest.name);
            ShootDown(chest);
            Assert.True(Host.RunUntil(() => HostConsole.Find("buttonRewardSpecial/button").Count == 1, 10));
            int before = Player.Instance.Gold + Player.Instance.Gem + Player.Instance.ListItemInfo.Sum(i => i.Quantity);

            Game.Do("tap buttonRewardSpecial/button");
            Game.Run(1);

            Assert.True(Player.Instance.Gold + Player.Instance.Gem + Player.Instance.ListItemInfo.Sum(i => i.Quantity) > before);
            Assert.Empty(HostConsole.Find("buttonRewardSpecial/button"));
        }

        [Fact]
        public void ABoomLandingOnAnEnemyHitsThenBurnsIt()
        {
            Game.Fight(wave: 1);
            var boom = Falling<JALLEVIO.StickmanArcher.Items.Boom>(90);
            var enemy = Game.Enemy(out _);
            // The boom keeps its height and is moved over the enemy so it lands on him.
            boom.transform.position = new Vector3(enemy.transform.position.x, boom.transform.position.y, 0);
            float health = enemy.CurrentHeath;

            Assert.True(Host.RunUntil(() => !boom.isActiveAndEnabled, 20));
            // A hit of 10 + 40 % and five burns of 3 + 3 % of the maximum health, one a second.
            Assert.Equal(health - 10 - 0.4f * enemy.MaxHeath, enemy.CurrentHeath, 3);
            Game.Run(6);
            // Five burns add 5 × 3 = 15 to the hit's 10, giving 25, and 5 × 3 % to its 40 %,
            // giving 55 %.
            Assert.Equal(health - 25 - 0.55f * enemy.MaxHeath, enemy.CurrentHeath, 3);
        }

        [Fact]
        public void TheSunshineShotByTheHeroSpreadsTowardTheEnemies()
        {
            // Wave 31 drops the sunshine at once, and its ring flies off first.
            var battle = Game.Fight(wave: 31);
            JALLEVIO.StickmanArcher.Items.ItemSunshine sun = null;
            Assert.True(Host.RunUntil(() => (sun = Object.FindObjectOfType<JALLEVIO.StickmanArcher.Items.ItemSunshine>()) != null, 5));
            Assert.Equal(20, Object.FindObjectsOfType<ProjectileSunshine>().Length);
            // The shot is fired only after the opening ring is gone, so every projectile counted
            // next comes from it.
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<ProjectileSunshine>().Length == 0, 20));
            float health = battle.RightParty.Characters.Sum(c => c.CurrentHeath);

            Game.Do(Game.AimAt(sun.transform.position));
            // The shot sunshine splits into eight projectiles.
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<ProjectileSunshine>().Length == 8, 3));
            Game.Run(1);
            // After a second each has moved more than one unit to the right of the sun, toward the
            // right-hand party.
            Assert.All(Object.FindObjectsOfType<ProjectileSunshine>(), p => Assert.True(p.transform.position.x > sun.transform.position.x + 1));
            Game.Run(4);

            Assert.True(battle.RightParty.Characters.Sum(c => c.CurrentHeath) < health);
        }

        [Fact]
        public void TheRainOfArrowsHitsTheEnemiesThenCoolsDown()
        {
            // Green Arrow and Harley Quinn at star 2 meet the rain of arrows at star 1; a Green Arrow that can reach
            // three stars is left out of its attack by the battle's max-star rule.
            var battle = Game.Fight(wave: 4, () =>
            {
                var green = new HeroInfo("green_arrow_3", 1);
                var harley = new HeroInfo("harley_quinn_2", 1);
                foreach (var hero in new[] { green, harley }) { hero.UpgradeStar(2); Player.Instance.ReceiveHero(hero); }
                Player.Instance.AddHeroToParty(green.ID, 0);
                Player.Instance.AddHeroToParty(harley.ID, 1);
                Player.Instance.HeroController = green.ID;
            });
            float health = battle.RightParty.Characters.Sum(c => c.CurrentHeath);

            // Five arrows take random slots; this seed sends some over the enemies.
            Random.InitState(3);
            Game.Do("tap skill_rain_arrow(Clone)/buttonUseSkill");
            Game.Run(2);

            Assert.True(battle.RightParty.Characters.Sum(c => c.CurrentHeath) < health);
            Assert.True(TutorialManager.Instance.IsActiveSkillParty);
            // During the cooldown the skill button is not interactable.
            Assert.Contains("is not interactable", HostConsole.Execute("tap skill_rain_arrow(Clone)/buttonUseSkill"));
            Game.Run(11);
            // Thirteen seconds after use the cooldown is over, and the tap returns an empty reply.
            Assert.Equal("", HostConsole.Execute("tap skill_rain_arrow(Clone)/buttonUseSkill"));
        }

        [Fact]
        public void TheFirstBattleGuidesTheAimUntilTheFirstKill()
        {
            var battle = Game.Fight(wave: 1);
            // The hand is read from the battle's field of that name.
            var hand = (GameObject)Fields.Get(battle, "tutorialhand_movehand");
            Assert.True(hand.activeSelf);

            Game.Enemy(out _).ReceiveDamage(10000);
            Game.Run(1);
            Assert.True(TutorialManager.Instance.IsHandMoveCharacter);
            // The first kill ends the aim guide and hides the hand.
            Assert.False(hand.activeSelf);
        }

        [Fact]
        public void TheTenthWaveTutorialGivesTwoOfEachItemOnce()
        {
            Game.Fight(wave: 10);
            int items = Player.Instance.ListItemInfo.Sum(i => i.Quantity);

            Game.Do("tap tutorial_wave_2/buttonOk");

            // Each item type in the list gains two.
            Assert.Equal(items + 2 * Player.Instance.ListItemInfo.Count, Player.Instance.ListItemInfo.Sum(i => i.Quantity));
            Assert.True(TutorialManager.Instance.IsReceiveItemInBattle);
            // After the dialog is closed, time runs at normal speed.
            Assert.Equal(1, Time.timeScale);
        }
    }
}
