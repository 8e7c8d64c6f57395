using System.Collections;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Tutorials;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    /// <summary>
    /// Start-up, loading screen, saving and data loading tests.
    /// </summary>
    public class BootTests
    {
        [Fact]
        public void FirstStartSeedsThePlayerAndShowsTheHomePage()
        {
            Game.Start();
            // Five seconds covers the loading before the home page is checked.
            Game.Run(5);

            Assert.Equal("UI", Host.ActiveSceneName);
            Assert.Equal(1000, Player.Instance.Gold);
            Assert.Equal(100, Player.Instance.Gem);
            Assert.Equal("hero_start_01", Player.Instance.HeroController);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.HomePageScreen.CurrentState);
            // First start: the language dialog opens and tutorial step 1 is set up.
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.LanguageDialog.CurrentState);
            Assert.True(UIMainViewManager.Instance.PanelTutorials.gameObject.activeSelf);
            Assert.False(UIMainViewManager.Instance.TutorialStep_2.gameObject.activeSelf);
            string shown = HostConsole.Show();
            Assert.Contains("tutorialStep_1/buttonSinglePlay [button]", shown);
            Assert.Contains("PlayerResources/gold/labelResources \"1000\"", shown);
            Assert.Contains("PlayerResources/gem/labelResources \"100\"", shown);
            // The loading canvas is gone once the home page shows.
            Assert.DoesNotContain("canvasLoading", shown);
        }

        [Fact]
        public void LoadingScreenShowsATipThenCallsBackAndHides()
        {
            Game.Boot();
            var loading = GameManager.Instance.UILoadingScene;
            bool called = false;

            loading.Show(() => called = true);
            // The callback has to run within 1.1 seconds of Show.
            Game.Run(1.1f);

            Assert.True(called);
            // The tip shown has to open with one of these phrases.
            Assert.Matches("\"(Pull back|Head shots|Shoot falling|A full mana|Upgrade heroes|Party skills|Claim the free|The boss)",
                HostConsole.Show());
            loading.Hide();
            Game.Run(1.1f);
            Assert.DoesNotContain("canvasLoading", HostConsole.Show());
        }

        [Fact]
        public void PauseAndQuitSaveWhatTheNextStartReads()
        {
            Game.Boot();
            Player.Instance.ListHeroInfo.Add(new JALLEVIO.StickmanArcher.Info.HeroInfo("batman_3", 4));
            Player.Instance.PartyHeroes[1] = Player.Instance.ListHeroInfo[1].ID;
            // Pausing alone has to save. The reboot with keepSaves reads that save back.
            Game.Do("pause");

            Game.Boot(keepSaves: true);
            Assert.Equal(2, Player.Instance.ListHeroInfo.Count);
            Assert.Equal(4, Player.Instance.ListHeroInfo[1].CurrentLevelUpgrade);
            Assert.Equal(Player.Instance.ListHeroInfo[1].ID, Player.Instance.PartyHeroes[1]);

            Player.Instance.Gem += 50;
            Game.Do("quit");
            Game.Boot(keepSaves: true);
            // 100 starting gems plus 50 gives 150, kept through quit and reboot.
            Assert.Equal(150, Player.Instance.Gem);
        }

        [Fact]
        public void ARepeatedAiTypeStopsLoadingBeforeItsCallback()
        {
            Game.Boot();
            // This fresh DataManager copies every data table from the game's own, so dataAI_NPC is
            // the only one that differs.
            var dataManager = new GameObject("data").AddComponent<DataManager>();
            foreach (var field in new[] { "dataBaseHeroes", "dataBaseNpc", "dataShopCoin", "dataShopDiamond", "dataShopBundle", "dataDailyGift", "dataSkillParty", "dataAI_Hero", "dataAI_NPC" })
            {
                Fields.Set(dataManager, field, Fields.Get(GameManager.Instance, "dataManager", field));
            }
            var repeated = ScriptableObject.CreateInstance<DataTypeAI>();
            // Two entries share aiType 0.
            JsonUtility.FromJsonOverwrite("{\"dataAI\":[{\"aiType\":0},{\"aiType\":0}]}", repeated);
            Fields.Set(dataManager, "dataAI_NPC", repeated);

            bool loaded = false;
            dataManager.StartCoroutine(dataManager.InitData(() => loaded = true));
            Game.Run(0.5f);
            // With the repeated type, the callback never runs.
            Assert.False(loaded);

            // With the game's own AI table back in place, the same manager then finishes loading.
            Fields.Set(dataManager, "dataAI_NPC", Fields.Get(GameManager.Instance, "dataManager", "dataAI_NPC"));
            dataManager.StartCoroutine(dataManager.InitData(() => loaded = true));
            Game.Run(0.5f);
            Assert.True(loaded);
        }
    }
}
