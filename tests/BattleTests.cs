using System.Linq;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    /// <summary>
    /// Battle flow tests, driven through the Game helper's taps, drags, key presses and timed runs.
    /// </summary>
    public class BattleTests
    {
        [Fact]
        public void FightWithoutALeaderShowsTheAlertInstead()
        {
            Game.Boot();
            Player.Instance.HeroController = "nobody";
            Game.Do("tap buttonSinglePlay");
            Game.Run(2);
            // The leader is set again after the single play screen opens, so at the fight tap it
            // is "nobody" whatever opening the screen did.
            Player.Instance.HeroController = "nobody";
            Game.Do("tap buttonFight");
            Game.Run(1);

            // The scene stays "UI", which means the fight never loads without a leader.
            Assert.Equal("UI", Host.ActiveSceneName);
            Assert.Contains("alertDialog/labelMessage \"Choose a leader for the party.\"", HostConsole.Show());
        }

        [Fact]
        public void FightLoadsThePlayersWaveAndPlaysIt()
        {
            var battle = Game.Fight();

            Assert.Equal(Player.BattleMode.PVE, Player.Instance.Mode);
            Assert.Equal(1, battle.CurrentWave);
            var hero = battle.LeftParty.Characters.Single(c => c != null);
            Assert.Same(hero, battle.CurrentCharacter);
            Assert.Equal(Character.CharacterAnimation.Idle, hero.CurrentAnimation);
            // Wave 1 holds a single enemy.
            Assert.Equal("chitauri_thuong_1", battle.RightParty.Characters.Single().Base_Character.Name);
        }

        [Fact]
        public void AWaveWithoutItsFileUsesWave60()
        {
            // Wave 7 is expected to fall back to wave 60, so these are wave 60's two enemies.
            var battle = Game.Fight(wave: 7);

            Assert.Equal(new[] { "chitauri_thuong_3", "chitauri_sung_3" }, battle.RightParty.Characters.Select(c => c.Base_Character.Name));
        }

        [Fact]
        public void APullFiresAnArrowThatHitsAndPaysWhenItKills()
        {
            var battle = Game.Fight();
            var enemy = Game.Enemy(out var body);
            float health = enemy.CurrentHeath, mana = battle.CurrentCharacter.CurrentManaRegen;

            Game.Do(Game.AimAt(body));
            // The pull spawns exactly one arrow before any time runs.
            Assert.Single(Object.FindObjectsOfType<JALLEVIO.StickmanArcher.Battle.Projectile.Projectile>());
            Game.Run(2.5f);

            // One body hit takes exactly the hero's AttackValue, compared to 2 decimal places.
            Assert.Equal(health - ((Hero)battle.CurrentCharacter).CachedHeroInfo.AttackValue, enemy.CurrentHeath, 2);
            // A body hit gives at least 10 mana.
            Assert.True(battle.CurrentCharacter.CurrentManaRegen >= mana + 10);

            int gold = Player.Instance.Gold;
            // At most six more shots. The aim point is fetched again each time, and the IsDead
            // assert fails if six are not enough.
            for (int shot = 0; shot < 6 && !enemy.IsDead; shot++)
            {
                Game.Enemy(out body);
                Game.Do(Game.AimAt(body));
                Game.Run(2.5f);
            }
            Assert.True(enemy.IsDead);
            // A type A monster pays its gold plus 25.
            Assert.Equal(gold + (int)((BaseNpcGold(enemy)) + 25), Player.Instance.Gold);
            // The won wave moves on to the next once the death animation ends.
            Assert.True(Host.RunUntil(() => battle.CurrentWave == 2, 2));
            // Wave 2 holds two enemies, and their spawn is given up to 15 seconds.
            Assert.True(Host.RunUntil(() => battle.RightParty.Characters?.Count == 2 && battle.State == BattleManager.BattleState.Playing, 15));
        }

        static float BaseNpcGold(Character enemy) => ((NPC)enemy).Gold;

        [Fact]
        public void AHeadShotGivesTheShooterMoreMana()
        {
            var battle = Game.Fight();
            var hero = battle.CurrentCharacter;
            var enemy = Game.Enemy(out _);
            var head = enemy.GetComponentsInChildren<AttackBodyCollider>().Single(c => c.Type == AttackBodyCollider.TypeBody.Head);
            float health = enemy.CurrentHeath, mana = hero.CurrentManaRegen;

            Game.Do(Game.AimAt(head.GetComponent<Collider2D>().bounds.center));
            // Until the hit lands, mana is sampled again each frame, so the gain measured below
            // leaves out regeneration during the arrow's flight.
            Assert.True(Host.RunUntil(() => { if (enemy.CurrentHeath < health) return true; mana = hero.CurrentManaRegen; return false; }, 3));

            // 25 for the head where the body gives 10; the damage itself is the arrow's own.
            Assert.InRange(hero.CurrentManaRegen - mana, 25, 27);
            Assert.Equal(health - ((Hero)hero).CachedHeroInfo.AttackValue, enemy.CurrentHeath, 2);
        }

        [Fact]
        public void AFullManaShotFansTheSkillArrowsFiveDegreesApart()
        {
            // Green Arrow at star 2 fires three skill arrows.
            Game.Fight(setup: () => Player.Instance.ListHeroInfo[0].UpgradeStar(2));
            Game.Do("tap listButtonItem_0/button");
            Game.Enemy(out var body);

            Game.Do(Game.AimAt(body));

            // Angles are in degrees, sorted high to low so each neighbouring difference is
            // positive. 5 degrees is checked with a tolerance of 0.5.
            var angles = Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.GetComponent<JALLEVIO.StickmanArcher.Battle.Projectile.Projectile>() != null)
                .Select(b => Mathf.Atan2(b.velocity.y, b.velocity.x) * Mathf.Rad2Deg).OrderByDescending(a => a).ToList();
            Assert.Equal(3, angles.Count);
            Assert.InRange(angles[0] - angles[1], 4.5f, 5.5f);
            Assert.InRange(angles[1] - angles[2], 4.5f, 5.5f);
        }

        [Fact]
        public void AShortPullFiresNothing()
        {
            var battle = Game.Fight();

            // A 10 pixel drag is too short a pull to shoot.
            Game.Do("drag heroTouch 960 540 950 540");

            Assert.Empty(Object.FindObjectsOfType<JALLEVIO.StickmanArcher.Battle.Projectile.Projectile>());
            Assert.Equal(Character.CharacterAnimation.Idle, battle.CurrentCharacter.CurrentAnimation);
        }

        [Fact]
        public void EnemiesShootFromTheThirdWave()
        {
            var battle = Game.Fight(wave: 3);
            float health = battle.CurrentCharacter.CurrentHeath;

            // Enemy shots are given up to 60 seconds to do any damage to the hero.
            Assert.True(Host.RunUntil(() => battle.CurrentCharacter.CurrentHeath < health, 60));
        }
    }
}
