using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstStartSeedsThePlayerAndShowsTheHomePage()
        {
            Game.Boot();

            Assert.Equal("UI", Host.ActiveSceneName);
            Assert.Equal(1000, Player.Instance.Gold);
            Assert.Equal(100, Player.Instance.Gem);
            Assert.Single(Player.Instance.ListHeroInfo);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.HomePageScreen.CurrentState);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.LanguageDialog.CurrentState);
        }
    }
}
