/*
 * Drives the game through Game.Boot, text commands sent with Game.Do and timed Game.Run steps,
 * then checks Player.Instance and the screen text that HostConsole.Show reports. It covers the
 * hero roster, party slots, the hero shop, upgrading, selling, extra inventory slots and party
 * skills. Most tests go through Open, which boots a fresh save, hands the player extra heroes
 * before any screen reads the roster, taps a home-page button and waits for the screen to settle.
 * Each tap is followed by Game.Run so that animations and delayed handlers finish before the
 * assertions read state. The asserted figures (1000 gold, 100 gems, 20 slots, a party of three
 * slots) are the starting values these checks rely on.
 */
using System.Linq;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Tutorials;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    public class HeroTests
    {
        /// <summary>Boots with more heroes than the first start gives, and opens a screen of the home page.</summary>
        static void Open(string button, params string[] heroes)
        {
            // Without keepSaves the boot starts from an empty save, so every test sees the same
            // starting hero, gold and gems.
            Game.Boot();
            // Heroes are received at level 1 before the screen opens, so the roster it builds on
            // opening already lists them.
            foreach (var name in heroes) Player.Instance.ReceiveHero(new HeroInfo(name, 1));
            Game.Do("tap " + button);
            Game.Run(2);
        }

        [Fact]
        public void HeroesJoinTheFirstFreeSlotsUntilThePartyIsFull()
        {
            // Three extra heroes join the starting hero, who already fills slot 0.
            Open("buttonSinglePlay", "batman_3", "harley_quinn_2", "batman_2");

            // The roster lists the highest star first: batman_3 (star 1, then by level) ... cells by index.
            Game.Do("tap singlePlayScreen/HeroIconElement 1/button");
            Game.Do("tap singlePlayScreen/HeroIconElement 2/button");
            Game.Run(0.5f);
            // An empty string marks a free party slot, so counting the other IDs counts the
            // members: the starter plus the two tapped heroes.
            Assert.Equal(3, Player.Instance.PartyHeroes.Count(id => id != ""));
            // Filling slots leaves the lead with the starting hero.
            Assert.Equal("hero_start_01", Player.Instance.HeroController);

            // The third cell would be a fourth member, so it is refused and the count stays at 3.
            Game.Do("tap singlePlayScreen/HeroIconElement 3/button");
            Game.Run(0.5f);
            Assert.Contains("alertDialog/labelMessage \"The party is full.\"", HostConsole.Show());
            Assert.Equal(3, Player.Instance.PartyHeroes.Count(id => id != ""));
        }

        [Fact]
        public void TappingALeadersSlotEmptiesItAndPassesTheLeadToTheStrongest()
        {
            Open("buttonSinglePlay", "batman_3");
            // Index 1 is the first hero received after the starting hero at index 0.
            var batman = Player.Instance.ListHeroInfo[1];
            // Five upgrade levels give batman the edge over the starting hero that the final
            // assertion on the lead relies on.
            batman.UpgradeHero(5);
            Game.Do("tap singlePlayScreen/HeroIconElement 1/button");
            Game.Run(0.5f);

            // Slot 0 holds the starting hero, who is also the leader.
            Game.Do("tap slotHeroes_0");
            Game.Run(0.5f);

            Assert.Equal("", Player.Instance.PartyHeroes[0]);
            Assert.Equal(batman.ID, Player.Instance.HeroController);
        }

        [Fact]
        public void DraggingASlotOntoAnotherSwapsThem()
        {
            Open("buttonSinglePlay", "batman_3");
            Game.Do("tap singlePlayScreen/HeroIconElement 1/button");
            Game.Run(0.5f);
            // Both IDs are read before the drag, since the drag rewrites PartyHeroes.
            string first = Player.Instance.PartyHeroes[0], second = Player.Instance.PartyHeroes[1];

            // The slots stand at x = 660, 960 and 1260 on the screen.
            Game.Do("drag slotHeroes_0 660 540 960 540");
            Game.Run(0.5f);

            Assert.Equal(second, Player.Instance.PartyHeroes[0]);
            Assert.Equal(first, Player.Instance.PartyHeroes[1]);
        }

        [Fact]
        public void BuyingAHeroSpendsGoldOrShowsTheAlert()
        {
            Game.Boot();
            // Marking the buy-hero tutorial as done lets the shop open on its own screen; the
            // tests below leave it unset and meet the tutorial overlay instead.
            TutorialManager.Instance.IsBuyHero = true;
            Game.Do("tap buttonHeroShop/button");
            Game.Run(1);

            // The free buy shows while its timer allows one; once used, the paid one shows.
            Game.Do("tap buyHeroScreen/buttonBuyGoldFree");
            Game.Run(3);
            // The free buy leaves the starting 1000 gold untouched.
            Assert.Equal(1000, Player.Instance.Gold);
            Game.Do("tap buyHeroScreen/buttonBuyGold");
            Game.Run(3);
            // The paid buy costs the full 1000, leaving 0.
            Assert.Equal(0, Player.Instance.Gold);
            // Starter, free hero and paid hero make 3.
            Assert.Equal(3, Player.Instance.ListHeroInfo.Count);
            Assert.True(Player.Instance.ListHeroInfo[2].IsNewHero);

            // With 0 gold the next paid buy is refused and the list stays at 3.
            Game.Do("tap buyHeroScreen/buttonBuyGold");
            Game.Run(0.5f);
            Assert.Contains("alertDialog/labelMessage \"Not enough gold.\"", HostConsole.Show());
            Assert.Equal(3, Player.Instance.ListHeroInfo.Count);
        }

        [Fact]
        public void TheFirstVisitGivesAFreeHeroAndStartsTheFreeTimer()
        {
            // IsBuyHero is left unset, so the shop opens with the tutorial prefab in front of it.
            Open("buttonHeroShop/button");

            Game.Do("tap Tutorial Buy Hero(Clone)/buttonBuyGold");
            Game.Run(3);

            Assert.True(TutorialManager.Instance.IsBuyHero);
            // The tutorial's hero lands at index 1, right after the starting hero.
            Assert.Equal("harley_quinn_2", Player.Instance.ListHeroInfo[1].Name);
            // Gold is unchanged, so the tutorial hero is free.
            Assert.Equal(1000, Player.Instance.Gold);
            // Taking the tutorial hero starts the free-buy timer, so a free claim is not offered
            // again right away.
            Assert.False(DailyReward.BuyHeroFreeGold.Instance.CanClaimFree);
            Assert.DoesNotContain("Tutorial Buy Hero", HostConsole.Show());
        }

        [Fact]
        public void WithTheFreeHeroSinglePlayLiftsTheSecondCellForTheSkillTutorial()
        {
            Open("buttonHeroShop/button");
            Game.Do("tap Tutorial Buy Hero(Clone)/buttonBuyGold");
            Game.Run(3);
            // Escape backs out of the shop to the home page before single play is opened.
            Game.Do("key Escape");
            Game.Run(1);
            Game.Do("tap buttonSinglePlay");
            Game.Run(3);

            // Child 2 of the roster, after the scroller's first padder: the second hero.
            Assert.Contains("UIMainViewManager/singlePlayScreen/HeroIconElement 1/button [button]", HostConsole.Show());
            // Tapping the highlighted cell brings up the skill tutorial dialog, whose OK marks the
            // party-skill tutorial as done.
            Game.Do("tap singlePlayScreen/HeroIconElement 0/button");
            Game.Run(1);
            Game.Do("tap Dialog Tutorial UI Show Skill(Clone)/buttonOk");
            Game.Run(1);
            Assert.True(TutorialManager.Instance.IsShowSkillParty);
            Assert.Contains("heroContainer/HeroIconElement 1/button [button]", HostConsole.Show());
        }

        [Fact]
        public void UpgradingRaisesTheLevelForGoldUntilItRunsOut()
        {
            Open("buttonUpgrade");
            var hero = Player.Instance.ListHeroInfo[0];

            Game.Do("tap upgradeHeroScreen/buttonUpgradeHero");
            Game.Run(2);
            // One tap raises the starting hero from level 1 to 2.
            Assert.Equal(2, hero.CurrentLevelUpgrade);
            // The charge is the hero's own price for level 2, so the check follows any change to
            // the cost formula.
            Assert.Equal(1000 - (int)hero.CalculateGoldUpgradeHero(2), Player.Instance.Gold);

            // 10 gold is too little for the next level, so the tap only raises the alert and the
            // level stays 2.
            Player.Instance.Gold = 10;
            Game.Do("tap upgradeHeroScreen/buttonUpgradeHero");
            Game.Run(0.5f);
            Assert.Equal(2, hero.CurrentLevelUpgrade);
            Assert.Contains("alertDialog/labelMessage \"Not enough gold.\"", HostConsole.Show());
        }

        [Fact]
        public void SellingAsksFirstThenPaysAndTheLastHeroStays()
        {
            Open("buttonUpgrade", "batman_3");
            var batman = Player.Instance.ListHeroInfo[1];
            // Batman is written straight into party slot 1, so selling has to clear a party slot
            // as well.
            Player.Instance.PartyHeroes[1] = batman.ID;
            Game.Do("tap upgradeHeroScreen/HeroIconElement 1/button");
            Game.Run(1);

            // Selling first opens a confirmation; only its OK sells.
            Game.Do("tap upgradeHeroScreen/buttonSellHero");
            Game.Run(0.5f);
            Game.Do("tap exitDialogs/buttonOK");
            Game.Run(3);
            Assert.DoesNotContain(batman, Player.Instance.ListHeroInfo);
            // The payout is the hero's own sell price added to the starting 1000.
            Assert.Equal(1000 + (int)batman.CalculateSellHero(), Player.Instance.Gold);
            // The sold hero's party slot is emptied; the party keeps its three slots.
            Assert.Equal(new[] { Player.Instance.ListHeroInfo[0].ID, "", "" }, Player.Instance.PartyHeroes);

            // Only the starting hero is left, so the sale is refused.
            Game.Do("tap upgradeHeroScreen/buttonSellHero");
            Game.Run(0.5f);
            Assert.Contains("alertDialog/labelMessage \"You need at least one hero.\"", HostConsole.Show());
            Assert.Single(Player.Instance.ListHeroInfo);
        }

        [Fact]
        public void FiveMoreSlotsCostFiftyGems()
        {
            Open("buttonSinglePlay");
            // Cancelling leaves the button ready for another try.
            Game.Do("tap singlePlayScreen/buttonAddSlot");
            Game.Run(0.5f);
            Game.Do("tap exitDialogs/buttonCancel");
            Game.Run(0.5f);

            Game.Do("tap singlePlayScreen/buttonAddSlot");
            Game.Run(0.5f);
            Game.Do("tap exitDialogs/buttonOK");
            Game.Run(0.5f);
            // 20 starting slots plus 5, paid with 50 of the 100 starting gems.
            Assert.Equal(25, Player.Instance.SlotInventory);
            Assert.Equal(50, Player.Instance.Gem);

            // 10 gems is below the price of 50; the success alert is closed first so the add-slot
            // button can be tapped again.
            Player.Instance.Gem = 10;
            Game.Do("tap alertDialog/buttonClose");
            Game.Run(0.5f);
            Game.Do("tap singlePlayScreen/buttonAddSlot");
            Game.Run(0.5f);
            Game.Do("tap exitDialogs/buttonOK");
            Game.Run(0.5f);
            // The refused purchase leaves the slots at 25.
            Assert.Equal(25, Player.Instance.SlotInventory);
            Assert.Contains("alertDialog/labelMessage \"Not enough diamonds.\"", HostConsole.Show());
        }
    

        [Fact]
        public void ThePartySkillTheHeroesMeetIsChosenAndTheOthersAreLocked()
        {
            Game.Boot();
            // Harley Quinn is raised to star 2 before being received, and the starting hero at
            // index 0 is raised to star 2 as well.
            var harley = new HeroInfo("harley_quinn_3", 1);
            harley.UpgradeStar(2);
            Player.Instance.ListHeroInfo[0].UpgradeStar(2);
            Player.Instance.ReceiveHero(harley);
            // Harley Quinn is placed in party slot 1 directly, next to the starter in slot 0.
            Player.Instance.AddHeroToParty(harley.ID, 1);
            Game.Do("tap buttonSinglePlay");
            Game.Run(2);

            // Green Arrow and Harley Quinn at star 2 meet the rain of arrows at star 1; the one at star 2 (both
            // heroes at star 3) is listed, as Harley Quinn can reach it, and locked.
            Assert.Equal(DataManager.ListAllSkillParties.Single(s => s.SkillStar == 1).Id, Player.Instance.IdCurrentSkillParty);
            // Each listed skill star has a select button; the two rows are the star-1 and star-2
            // versions, and only the reachable one can be chosen.
            var rows = Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.name == "buttonSelectSkill").ToList();
            Assert.Equal(2, rows.Count);
            Assert.Single(rows, b => b.interactable);

            // Without Harley Quinn the party has no skill.
            Game.Do("tap slotHeroes_1");
            Game.Run(0.5f);
            Assert.Equal("", Player.Instance.IdCurrentSkillParty);
        }
    }
}
