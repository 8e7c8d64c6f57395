/*
 * Checks menu behaviour: the settings toggles and the language surviving a reboot with keepSaves,
 * the daily gift and its reliance on ManagerTimer's clock, the back key working down the stack of
 * open windows, and screens reached from the home page or from battle. Private fields are read or
 * overwritten with Fields.Get and Fields.Set to reach state that has no public accessor, such as
 * SoundManager's music item or ManagerTimer's isInitialized flag. One test puts a local
 * HttpListener on the world-clock port in place of the time server, so Game.Clock has to be
 * disposed first and started again in a finally block for the tests that follow.
 */
using DailyReward;
using I2.Loc;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.LanguageDialog;
using UnityEngine;
using Xunit;

namespace StickmanArcher.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheMusicButtonSwitchesTheMusicAndTheChoiceIsKept()
        {
            Game.Boot();
            Game.Do("tap buttonSettings");
            Game.Run(1);
            // The music AudioItem is a private field; reading it lets the test check the
            // AudioSource's mute flag directly.
            var music = (AudioItem)Fields.Get(SoundManager.Instance, "music");

            // No Game.Run follows: the toggle changes the setting, the mute and the label within
            // the tap itself.
            Game.Do("tap music/button");
            Assert.False(Player.Instance.MusicOn);
            Assert.True(music.AudioSource.mute);
            Assert.Contains("music/label \"Music: off\"", HostConsole.Show());
            Game.Do("tap sound/button");
            Assert.False(Player.Instance.SoundOn);

            // keepSaves reloads what the last session saved, so both the stored flag and the mute
            // have to come back from the save.
            Game.Boot(keepSaves: true);
            Assert.False(Player.Instance.MusicOn);
            Assert.True(((AudioItem)Fields.Get(SoundManager.Instance, "music")).AudioSource.mute);
        }

        [Fact]
        public void ChoosingALanguageAppliesItAndKeepsIt()
        {
            Game.Boot();
            Game.Do("tap buttonSettings");
            Game.Run(1);
            Game.Do("tap buttonOpenLanguageDialog");
            Game.Run(1);

            Game.Do("tap languageDialog/Korean");
            Game.Run(1);
            Assert.Equal(ItemLanguage.LanguageType.Korean, Player.Instance.Language);
            Assert.Equal("Korean", LocalizationManager.CurrentLanguage);
            // The settings label shows the language's own name right after the choice.
            Assert.Contains("settingDialog/labelValueLanguage \"한국어\"", HostConsole.Show());

            Game.Boot(keepSaves: true);
            Assert.Equal("Korean", LocalizationManager.CurrentLanguage);
            Game.Do("tap buttonSettings");
            Game.Run(1);
            // After the reboot the settings labels are rendered in the kept language.
            Assert.Contains("settingDialog/music/label \"음악: 켜짐\"", HostConsole.Show());
        }

        [Fact]
        public void ClaimingTheDailyGiftPaysThatDayAndStartsTheCooldown()
        {
            Game.Boot();
            // The gift can only be claimed once the clock has started, so the test waits up to 5
            // seconds for CanClaim.
            Assert.True(Host.RunUntil(() => TimedRewards.Instance.CanClaim, 5));
            Game.Do("tap buttonDailyGift/button");
            Game.Run(1);
            // Day 3 gives items, each cell showing its own.
            Assert.Contains("listElement_2/itemElement/textQuanlity \"2\"", HostConsole.Show());

            // The first claim pays day 1.
            Game.Do("tap daiyGiftDialog/buttonClaim");
            Game.Run(1);
            // Day 1 gives 500 gold; day 2 counts down, its label inside the timer that hides with it.
            Assert.Equal(1500, Player.Instance.Gold);
            // The prefix "00:59:5" matches any remaining time from 00:59:50 to 00:59:59, so a
            // countdown from one hour passes whatever seconds the run took.
            Assert.Contains("listElement_1/object_timer_counter/labelTimeCounter_1 \"00:59:5", HostConsole.Show());
            // LastReward holds the index of the day last claimed; 0 is day 1.
            Assert.Equal(0, TimedRewards.Instance.LastReward);
            Assert.False(TimedRewards.Instance.CanClaim);

            // A second claim during the cooldown only raises the alert, and the gold stays at
            // 1500.
            Game.Do("tap daiyGiftDialog/buttonClaim");
            Game.Run(0.5f);
            Assert.Contains("alertDialog/labelMessage \"The next gift is not ready yet.\"", HostConsole.Show());
            Assert.Equal(1500, Player.Instance.Gold);
        }

        [Fact]
        public void WithoutTheClockTheDailyGiftOffersARetryThatStartsIt()
        {
            Game.Boot();
            // Clearing isInitialized makes the timer report no clock, as when the time service
            // could not be reached.
            Fields.Set(ManagerTimer.Instance, "isInitialized", false);

            Game.Do("tap buttonDailyGift/button");
            Game.Run(1);
            Assert.Contains("exitDialogs/labelContent \"Please check the connection and try again.\"", HostConsole.Show());
            // The gift dialog stays closed and a connection prompt opens in its place.
            Assert.Equal(UISystemScreen.States.Closed, UIMainViewManager.Instance.DialogDailyGift.CurrentState);

            // Its OK retries starting the clock.
            Game.Do("tap exitDialogs/buttonOK");
            Game.Run(1);
            Assert.True(ManagerTimer.Instance.IsInitialized);
        }

        [Fact]
        public void BehindASignInPageTheClockFallsBackToTheSavedTimeAndSavesNoneOfItsOwn()
        {
            Game.Boot();
            // Quitting stores the current time under last_time_play in the round-trip "O" format,
            // which is parsed back with the same format.
            Game.Do("quit");
            var saved = System.DateTime.ParseExact(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("last_time_play"), "O", null);
            // The time server is stopped so the sign-in page can take its port.
            Game.Clock?.Dispose();
            try
            {
                // Disposing the returned listener at the end of the block closes the port again.
                using (SignInPage(Program.WorldClockPort))
                {
                    // The page is no time: the clock starts from the time saved on quitting.
                    Game.Boot(keepSaves: true);
                    Assert.True(ManagerTimer.Instance.IsInitialized);
                    // The clock starts from the saved time and has moved on by less than a minute.
                    Assert.InRange(ManagerTimer.Instance.Now, saved, saved.AddMinutes(1));

                    // A first start has no saved time to fall back on, and quitting saves none.
                    Game.Boot();
                    Assert.False(ManagerTimer.Instance.IsInitialized);
                    Game.Do("quit");
                    // With no clock, quitting writes no time of its own.
                    Assert.False(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("last_time_play"));
                }
            }
            finally
            {
                // Restarting the server in finally gives the tests after this one a working clock,
                // even when an assertion above fails.
                Game.Clock = WorldClockService.WorldClockServer.Start(Program.WorldClockPort);
            }
        }

        /// <summary>A network's sign-in page, answering every request where the time service should.</summary>
        static System.IDisposable SignInPage(int port)
        {
            // Listens on the loopback address at the given port and answers every request with the
            // same HTML page, so a client gets a reply but no time. The loop ends once
            // GetContextAsync throws, which happens after the returned listener is disposed. The
            // caller owns the listener and must dispose it to free the port.
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            System.Threading.Tasks.Task.Run(async () =>
            {
                byte[] page = System.Text.Encoding.UTF8.GetBytes("<html><body>Sign in to use this network.</body></html>");
                while (true)
                {
                    System.Net.HttpListenerContext context;
                    // Any exception, including the one raised when the listener is closed, ends
                    // the loop.
                    try { context = await listener.GetContextAsync(); } catch (System.Exception) { return; }
                    context.Response.ContentType = "text/html";
                    await context.Response.OutputStream.WriteAsync(page, 0, page.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void TheBackKeyClosesTheTopWindowThenAsksToQuit()
        {
            Game.Boot();
            Game.Do("tap buttonSettings");
            Game.Run(1);

            // The first Escape closes the settings dialog; the next, with no window open, opens
            // the exit dialog.
            Game.Do("key Escape");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Closed, UIMainViewManager.Instance.SettingsDialog.CurrentState);
            Game.Do("key Escape");
            Game.Run(1);
            Assert.Contains("exitDialogs/labelTitleDialog \"Exit game\"", HostConsole.Show());
            // The back key closes the dialog, once.
            Game.Do("key Escape");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Closed, UIMainViewManager.Instance.ExitsDialog.CurrentState);
            // The exit dialog is opened again and cancelled this time, which must not quit.
            Game.Do("key Escape");
            Game.Run(1);
            Game.Do("tap exitDialogs/buttonCancel");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Closed, UIMainViewManager.Instance.ExitsDialog.CurrentState);
            Assert.False(Host.QuitRequested);

            Game.Do("key Escape");
            Game.Run(1);
            // The gems are raised after the last save, so reading 100 + 50 = 150 after the reboot
            // shows that OK saved the game.
            Player.Instance.Gem += 50;
            Game.Do("tap exitDialogs/buttonOK");
            // No Game.Run is needed: OK asks to quit within the tap.
            Assert.True(Host.QuitRequested);
            // The game saved on its way out.
            Game.Boot(keepSaves: true);
            Assert.Equal(150, Player.Instance.Gem);
        }

        [Fact]
        public void TheBackKeyInBattleLeadsBackToTheMenu()
        {
            // Game.Fight starts a battle scene, where Escape opens the battle's own exit dialog.
            Game.Fight();

            Game.Do("key Escape");
            Game.Run(1);
            Assert.Contains("exitDialog/labelTitleDialog \"Leave battle\"", HostConsole.Show());
            Game.Do("tap exitDialog/buttonOK");
            // Leaving loads the menu scene, named "UI", which takes a few seconds.
            Game.Run(4);
            Assert.Equal("UI", Host.ActiveSceneName);
        }

        [Fact]
        public void TheLeaderboardIsNotReadyAndWaitsForTheAlertToClose()
        {
            Game.Boot();

            Game.Do("tap buttonLeaderBoard");
            Game.Run(0.5f);
            Assert.Contains("alertDialog/labelMessage \"This feature is coming soon.\"", HostConsole.Show());
            // While the alert is up the button is disabled; Execute returns the console's refusal
            // instead of tapping.
            Assert.Contains("is not interactable", HostConsole.Execute("tap buttonLeaderBoard"));

            Game.Do("tap alertDialog/buttonClose");
            Game.Run(0.5f);
            // After the alert closes, the button is listed as a plain button again, without the
            // disabled mark.
            Assert.Contains("homePageScreen/buttonLeaderBoard [button]", HostConsole.Show());
        }

        [Fact]
        public void TheHeroListShowsHeroesAndMonstersAndHoldingASkillExplainsIt()
        {
            Game.Boot();
            Game.Do("tap buttonHeroList");
            Game.Run(1);
            Assert.Contains("detail/characterName \"GREEN ARROW\"", HostConsole.Show());
            Assert.Contains("listItemHero_0/heroIcon/avatarHero", HostConsole.Show());

            // The skill popup is a private field of the view manager, read so that its active flag
            // can be checked.
            var popup = ((Component)Fields.Get(UIMainViewManager.Instance, "popupDescSkill")).gameObject;
            // Pressing and holding the first skill shows its explanation, and releasing hides it
            // again.
            Game.Do("down heroListDialogs/listSkillInfo_0");
            Game.Run(0.5f);
            Assert.True(popup.activeSelf);
            Assert.DoesNotContain("popupDescSkill/heroIcon", HostConsole.Show());
            Game.Do("up heroListDialogs/listSkillInfo_0");
            Game.Run(0.5f);
            Assert.False(popup.activeSelf);

            Game.Do("tap toggleMonsters");
            Game.Run(1);
            Assert.Contains("detail/characterName \"HADES\"", HostConsole.Show());
            // The second element of the first monster row selects another monster, whose name
            // replaces the detail.
            Game.Do("tap ItemRow 0/listItemHero_1/toggle");
            Game.Run(1);
            Assert.Contains("detail/characterName \"CHITAURI SOLDIER\"", HostConsole.Show());
        }
    

        [Fact]
        public void ThePartySkillDialogPagesThroughTheSkillsStars()
        {
            Game.Boot();
            Game.Do("tap buttonSinglePlay");
            Game.Run(2);

            Game.Do("tap buttonShowSkillParty");
            Game.Run(1);
            string shown = HostConsole.Show();
            Assert.Contains("frameDeatail/labelSkillName \"RAIN OF ARROWS\"", shown);
            Assert.Contains("frameDeatail/labelDescSkill \"Arrows rain on up to 5 enemies.\"", shown);
            // On the skill's first star there is no previous star, so that button is disabled.
            Assert.Contains("frameDeatail/buttonPreviousSkillStar [button, disabled]", shown);
            Assert.Contains("frameHero/listHeroIcon_0/avatarHero", shown);

            // No Game.Run follows: the next star's description is in place within the tap.
            Game.Do("tap buttonNextSkillStar");
            Assert.Contains("frameDeatail/labelDescSkill \"Arrows rain on up to 9 enemies.\"", HostConsole.Show());
        }

        [Fact]
        public void TheLeaderIconOpensThePickerThatChoosesTheLeader()
        {
            Game.Boot();
            var batman = new JALLEVIO.StickmanArcher.Info.HeroInfo("batman_3", 1);
            Player.Instance.ReceiveHero(batman);
            Game.Do("tap buttonSinglePlay");
            Game.Run(2);

            Game.Do("tap singlePlayScreen/heroController/button");
            Game.Run(1);
            // The starting hero and batman are the only heroes, and the second element of the
            // first row is batman.
            Game.Do("tap ElementHeroControllerRow 0/listElements_1/toggle");

            Assert.Equal(batman.ID, Player.Instance.HeroController);
        }

        [Fact]
        public void TheGameOversBuyHeroButtonOpensTheMenuOnTheBuyScreen()
        {
            // A battle reaching wave 3 is ended so that the game-over dialog shows.
            Game.GameOver(Game.Fight(wave: 3));

            Game.Do("tap gameOverDialog/buttonBuyHero/button");
            // Up to 10 seconds are allowed for the menu scene to load.
            Assert.True(Host.RunUntil(() => Host.ActiveSceneName == "UI", 10));
            Game.Run(2);

            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.BuyHeroScreen.CurrentState);
            Assert.Equal(UISystemScreen.States.Closed, UIMainViewManager.Instance.HomePageScreen.CurrentState);
            // OpenView names the screen the menu should open on; it is emptied once the buy screen
            // has opened.
            Assert.Equal("", GameManager.Instance.OpenView);
            // Backing out ends on the home page.
            Game.Do("key Escape");
            Game.Run(1);
            Assert.Equal(UISystemScreen.States.Opened, UIMainViewManager.Instance.HomePageScreen.CurrentState);
        }
    }
}
