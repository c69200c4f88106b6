/*
 * Each test reaches the boards after a race by one of two routes: a whole command script run by
 * m_player from the player's start, whose output is cut into screens at its scene markers, or this
 * process's engine driven step by step through Prepare, Title, Finish, Leave and Play, in that
 * order. Engine and game state here is static and shared by every test in the process, so the
 * constructor and Dispose clear it on both sides of each test. m_log gathers the log lines that
 * tests search for analytics, audio and sharing entries.
 */
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Branevia.hcapi;
using Branevia.HorizonChase.UINavigation.Context;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.services;
using Branevia.hcapi.services.util;
using com.branevia.platform;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.race;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// After the race: the results and rewards boards, the way out of them, and the congratulations,
    /// game-over, credits, easter-egg and loading scenes; from the player's start or, where play would
    /// take too long, in this process on a profile prepared through the game's own calls.
    /// </summary>
    public class AfterRaceTests : IDisposable
    {
        /// <summary>
        /// Handed to MapSceneTests.Prepare, read for its SaveDir by Saved, and used to run whole
        /// command scripts through Run; disposed last in Dispose.
        /// </summary>
        private readonly PlayerRun m_player = new PlayerRun();
        /// <summary>
        /// Holds every log line of every type from construction until Dispose unhooks Capture.
        /// </summary>
        private readonly StringBuilder m_log = new StringBuilder();

        public AfterRaceTests()
        {
            // Logged out of Facebook, with no friend list from an earlier login.
            FB.LogOut();
            // The field is private and static, so only reflection reaches it; without this a test
            // would meet the instance an earlier test in the same process left behind.
            typeof(FacebookManager).GetField("m_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Hooked before any game step, so lines logged during Prepare and Title land in m_log
            // too.
            Debug.OnLog += Capture;
        }

        public void Dispose()
        {
            // Unhooked first, so lines logged during the resets below are not added to this test's
            // log.
            Debug.OnLog -= Capture;
            FB.LogOut();
            // The played tests never call Title, so the engine and the current race are cleared
            // here too before the next test.
            Runtime.Reset();
            StaticData.Race = null;
            m_player.Dispose();
        }

        private void Capture(LogType p_type, string p_text)
        {
            m_log.AppendLine(p_text);
        }

        /// <summary>The stored profile, read with nobody signed in (the local store answers at once).</summary>
        private UserProfilePersistence Saved()
        {
            // With no social user and the social manager cleaned up, the load below goes to the
            // local store.
            Social.Active = null;
            SocialManager.Cleanup();
            // Set before PlayerPrefs and the profile are reloaded, so both see the save folder of
            // this test's player.
            Application.persistentDataPath = m_player.SaveDir;
            PlayerPrefs.Reload();
            UserProfilePersistence.Instance.Load();
            // Refreshed after the load, so the item container matches the profile just read.
            PlayerItemContainer.Instance.UpdateContainer();
            return UserProfilePersistence.Instance;
        }

        /// <summary>Commits a profile with the given races won (every coin, half the fuel) and the map's popups seen, then p_change.</summary>
        private void Prepare(Action<UserProfilePersistence> p_change, params string[] p_wins)
        {
            // The wins are committed first; p_change then edits the singleton that holds them.
            MapSceneTests.Prepare(m_player, false, p_wins);
            if (p_change != null)
            {
                p_change(UserProfilePersistence.Instance);
                // Committed again, so the change as well as the wins reach the stored profile;
                // with a null p_change the profile stays as the wins left it.
                UserProfilePersistence.Instance.CommitProfile();
            }
        }

        /// <summary>
        /// The engine in this process on the stored profile, at the title (its startup done, as on a later
        /// visit, no car picked yet); Google Play stays signed out, the race's score report waiting for it.
        /// </summary>
        private void Title()
        {
            // Cleared before the title loads, so no race or car from an earlier test carries over.
            Runtime.Reset();
            StaticData.Race = null;
            StaticData.CarId = null;
            // Registered before LoadScene, which needs the scene table to find the title.
            SceneTable.Register();
            PlayerRun.SkipStartup();
            Runtime.LoadScene("title");
            // Saved reloads the stored profile; the flag is then cleared on the reloaded one.
            Saved().UserProfile.ShouldDoSocialLogin = false;
            PlayerItemValidator.Validate(false);
        }

        /// <summary>The race (from the title through the map, or the one loading), driven over the line (the car moved on as driving would), then the results.</summary>
        private GameManager Finish(string p_raceId = null)
        {
            // With no id the race is already loading and four and a half seconds let it start;
            // with an id PlayerRun.ToRace builds the commands from the title through the map to
            // it.
            Play(p_raceId == null ? "seconds 4.5" : PlayerRun.ToRace(p_raceId));
            GameManager game = RRApplication.Instance.Game;
            // At most 60 frames: before each one, the evaluator is given an offset of a tenth of
            // the baked curve's linear length (a 5000 m curve gives 500). The loop ends as soon as
            // the game reports finished.
            for (int i = 0; i < 60 && !game.HasGameFinished; i++)
            {
                game.PlayerCar.Evaluator.ForceOffset(0.1f * RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength());
                Program.RunFrames(1);
            }
            // Three more seconds pass, so the results board is up before the caller reads the
            // screen.
            Play("seconds 3");
            return game;
        }

        /// <summary>Return on each results board until the last one shows the leave buttons, then p_commands.</summary>
        private static void Leave(string p_commands)
        {
            // How many boards come before the leave buttons depends on what the race earned (a
            // car, an upgrade), so this looks for the buttons instead of counting Returns; each
            // Return waits four seconds for the next board.
            while (GameObject.Find("UI/ResultsAndRewards/Leave") == null)
            {
                Play("press enter;seconds 4");
            }
            Play(p_commands);
        }

        private static void Play(string p_commands)
        {
            // Scripts are joined with ';', and each piece goes to Program.Execute in order, so a
            // piece must not contain ';' itself.
            foreach (string command in p_commands.Split(';'))
            {
                Program.Execute(command);
            }
        }

        private static void RunUntil(Func<bool> p_done)
        {
            // Polls once per engine frame against a 20-second wall clock; the failure message
            // carries the screen at that moment.
            Stopwatch clock = Stopwatch.StartNew();
            while (!p_done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out: " + Program.Screen());
                Runtime.Frame();
                // The short sleep gives requests running on other threads time to finish between
                // frames.
                Thread.Sleep(1);
            }
        }

        private static int Value(string p_screen, string p_label)
        {
            // The label is matched only at the start of a line, and an optional '+' is skipped:
            // "Gain: +35" gives 35. Where the label is missing the group is empty and int.Parse
            // throws a FormatException.
            return int.Parse(Regex.Match(p_screen, "^" + p_label + @": \+?(\d+)", RegexOptions.Multiline).Groups[1].Value);
        }

        // ------------------------------------------------------------------------------------ played

        // Accelerating, out to the free outer lane, a nudge left now and then against the curves: over the line of San Francisco 1.
        private static readonly string DRIVE = "hold up;seconds 3;" + string.Concat(Enumerable.Repeat("press right;", 8)) + string.Concat(Enumerable.Repeat("press left;seconds 2.5;", 26));

        // Return on the results board: the rewards, the last board of a normal race, with the leave buttons.
        private const string REWARDS = "press enter;seconds 4";

        [Fact]
        public void TheResultsShowThePodiumAndTheRewardsCountUpToTheTokenTotal()
        {
            Prepare(null);
            // The script takes three screens: the results, the rewards 0.2 s after Return while
            // the count-up is running, and the rewards 4 s later. Splitting at the race's scene
            // marker and skipping the text before the first one leaves exactly those three.
            string[] screens = m_player.Run(PlayerRun.ToRace("san_francisco_01") + ";" + DRIVE + "seconds 4;screen;press enter;seconds 0.2;screen;seconds 4;screen")
                .Split("[scene san_francisco_01]").Skip(1).ToArray();
            Assert.Contains("Next: NEXT", screens[0]);
            Assert.Contains("RaceTime: 0", screens[0]);
            Assert.Contains("m_txtName: Player", screens[0]);
            Assert.Contains("Track: California - San Francisco 1", screens[0]);
            Assert.Contains("m_txtPosition: " + Value(screens[0], "Place"), screens[0]);
            // Fewer position tokens at 0.2 s than at 4 s shows that the count goes up over time
            // and is not shown all at once.
            Assert.True(Value(screens[1], "PositionTokens") < Value(screens[2], "PositionTokens"), screens[1]);
            int total = Value(screens[2], "Total");
            // Once counted, the total is the sum of the position tokens, coins and fuel left, and
            // the gain and the stored token count must match what the board shows.
            Assert.Equal(Value(screens[2], "PositionTokens") + Value(screens[2], "Coins") + Value(screens[2], "FuelLeft"), total);
            Assert.Contains("TotalOf: /20", screens[2]);
            Assert.Contains("NEW RECORD", screens[2]);
            Assert.Equal(total, Value(screens[2], "Gain"));
            Assert.Equal(Saved().UserProfile.NumberOfTokens, Value(screens[2], "Tokens"));
            Assert.Contains("NextRace: NEXT RACE", screens[2]);
        }

        [Fact]
        public void ABonusRaceWonOffersItsCarAndAnUpgradeWhichIsKeptAndSpeedsUpTheNextRace()
        {
            Prepare(null, "tutorial_01", "san_francisco_01", "san_francisco_02");
            Title();
            // The top speed is read from the race just finished, before any upgrade, and compared
            // after the retry below.
            float before = Finish("death_valley_01").PlayerCar.PropertyManager.GetCarMaxSpeedKPH();
            Play("press enter;seconds 0.5");
            Assert.Contains("NewCar: hornet", Program.Screen());
            Play("press enter;seconds 0.5");
            string offer = Program.Screen();
            Assert.Contains("Upgrade0: Top speed\nUpgrade1: Acceleration\nUpgrade2: Extra nitro", offer.Replace("\r", ""));
            Play("press right;seconds 0.5;press enter;seconds 0.5");
            Assert.Contains("Installed: INSTALLED", Program.Screen());
            Assert.Contains("[Analytics] UpgradeUnlocked {UpgradeId=upgrade_max_speed", m_log.ToString());
            UserProfile stored = Saved().UserProfile;
            Assert.Equal("upgrade_max_speed", Assert.Single(stored.Upgrades).BaseGameItemId);
            Assert.False(stored.HasPendingUpgrade);
            // Retry reloads the same race; it is given five seconds to load, and the reloaded car
            // should carry the installed upgrade's extra 20 km/h.
            Play("call HudView.OnRetryClick;seconds 5");
            Assert.Equal(before + 20f, RRApplication.Instance.Game.PlayerCar.PropertyManager.GetCarMaxSpeedKPH());
        }

        [Fact]
        public void AfterAFacebookLoginTheRaceTimeIsPostedAndListedWithTheFriends()
        {
            using (LeaderboardServerRun server = new LeaderboardServerRun())
            {
                Prepare(null);
                Title();
                // Set after Title, so the game's own requests in this process go to the test
                // server.
                GoogleCloudSettingsProvider.Settings.AppAddress = server.Address;
                // A friend's time, sent from his device.
                bool sent = false;
                // The friend's time, 61230 in the request, is listed below as 01', 01'' and 23,
                // behind the player's run of less than a minute.
                new HorizonChaseServices(GoogleCloudSettingsProvider.Settings, new GameObject("Friend").AddComponent<WebRequestHelper>())
                    .setScore(new SetScoreRequest("100000000000002", "t", "san_francisco_01", 61230, "fury", "Android"), r => sent = r.success);
                RunUntil(() => sent);

                float time = Finish("san_francisco_01").PlayerCar.LapTimes.TotalTime;
                Assert.Contains("Login: FACEBOOK", Program.Screen());
                // The Facebook button is clicked again every 2.5 s until the login takes hold,
                // bounded by RunUntil's 20 seconds.
                RunUntil(() =>
                {
                    Program.Execute("call ResultsRewardsView.OnFacebookClick");
                    Program.Execute("seconds 2.5");
                    return FB.IsLoggedIn;
                });
                RunUntil(() => GameObject.Find("UI/ResultsAndRewards/Results/Friends/Loading") == null);
                // One more frame after the loading marker goes, so the rows are filled in before
                // the screen is read.
                Program.Execute("frames 1");
                string screen = Program.Screen().Replace("\r", "");
                TimeSpan mine = TimeSpan.FromSeconds(time);
                Assert.Contains("m_txtName: Bruna\nm_txtMinutes: 01'\nm_txtSeconds: 01''\nm_txtMilliseconds: 23\nm_txtPosition: 2\n", screen);
                // Hundredths come from the milliseconds divided by ten: a time of 47.386 s shows
                // 00', 47'' and 38.
                Assert.Contains(string.Format("m_txtName: Alex\nm_txtMinutes: 00'\nm_txtSeconds: {0:00}''\nm_txtMilliseconds: {1:00}\nm_txtPosition: 1\n", mine.Seconds, mine.Milliseconds / 10), screen);
                Assert.DoesNotContain("Login: FACEBOOK", screen);
            }
        }

        [Fact]
        public void SharingTheResultSendsTheRaceAndTimeThenRunsTheAfterShareTrigger()
        {
            Prepare(null);
            Title();
            float time = Finish("san_francisco_01").PlayerCar.LapTimes.TotalTime;
            // K is the share key on the board; four frames let the share be logged and the
            // after-share trigger run.
            Play("press k;frames 4");
            TimeSpan span = TimeSpan.FromSeconds(time);
            Assert.Contains(string.Format("[Sharing] Screenshot share \"I finished San Francisco 1 in 00'{0:00}\"{1:00}!\"", span.Seconds, span.Milliseconds / 10), m_log.ToString());
            Assert.Contains("ResultsAndRewards: [share_out]", Program.Screen());
        }

        [Fact]
        public void RetryReplaysTheRaceWithItsOwnResultsAndMapLeadsToTheMap()
        {
            // Two races in one run: the kept music and sounds serve the second, whose board shows and whose result is stored.
            Prepare(null, "tutorial_01");
            // Three presses to the right and Return choose Retry among the leave buttons; 5.5 s
            // cover the reload of the race.
            string retry = "press right;seconds 0.2;press right;seconds 0.2;press right;seconds 0.2;press enter;seconds 5.5;";
            string output = m_player.Run(PlayerRun.ToRace("san_francisco_01") + ";" + DRIVE + "seconds 4;" + REWARDS + ";" + retry + DRIVE + "seconds 4;screen;" + REWARDS
                + ";press right;seconds 0.2;press right;seconds 0.2;press enter;seconds 1;screen");
            // Only the screen commands print scene markers, so screens[0] is the second race's
            // results board and screens[1] is the scene reached after leaving its rewards.
            string[] screens = output.Split("[scene ").Skip(1).ToArray();
            Assert.DoesNotContain("Exception", output);
            Assert.Equal(2, Regex.Matches(output, "Scene loaded: san_francisco_01").Count);
            Assert.Contains("Track: California - San Francisco 1", screens[0]);
            Assert.Contains("Place: ", screens[0]);
            Assert.StartsWith("map]", screens[1]);
            Assert.Equal(2, Saved().UserProfile.Races.First(r => r.BaseGameItemId == "san_francisco_01").TimesRaced);
        }

        [Fact]
        public void AFinishedCupIsCongratulatedOnceWithTheCarsStingThenTheMap()
        {
            Prepare(null, "tutorial_01", "san_francisco_01");
            Title();
            Finish("san_francisco_02");
            // The congratulations are due before leaving the boards and no longer due after they
            // have shown, which is what makes them appear only once.
            Assert.True(UserProfilePersistence.Instance.ShouldLoadCongratsScene());
            Leave("call HudView.OnNextResultsClick;seconds 0.5");
            Assert.Contains("[scene congratulations]\nCongratulations: California Cup", Program.Screen().Replace("\r", ""));
            Assert.Contains("[DoctorAudio] Playing sfx_ui_race_totalscoreshine_cruiser", m_log.ToString());
            Assert.False(UserProfilePersistence.Instance.ShouldLoadCongratsScene());
            Play("press enter;seconds 0.5");
            Assert.Equal("map", Runtime.LoadedScene);
        }

        [Fact]
        public void GameOverCountsTheCompletionOpensTheNewExtrasMarksThemSeenThenTheMap()
        {
            // Every extra is unlocked and the credits are marked as shown, so leaving the boards
            // leads to game over and not to the credits.
            Prepare(p => { p.SetClassicTuneUnlocked(true); p.SetFinalCarUnlocked(true); p.SetPixelCameraUnlocked(true); p.SetShownCreditsBeforeGameOver(true); }, "tutorial_01", "san_francisco_01");
            Title();
            Finish("san_francisco_01");
            Leave("call HudView.OnNextResultsClick;seconds 5");
            string first = Program.Screen();
            Play("press enter;seconds 2.5");
            string second = Program.Screen();
            Play("press enter;seconds 2.5;press enter;seconds 1.2");
            string third = Program.Screen();
            Play("press enter;seconds 2;press enter;seconds 0.5");
            // The percentage is worked out as the game does it: the completion fraction times 100,
            // truncated by the cast, so 0.456 reads 45%.
            Assert.Contains("Completion: " + (int)(PlayerItemUtils.GetPlayerTotalCompletionPercentage(UnityEngine.Object.FindObjectOfType<GlobalConfiguration>()) * 100f) + "%", first);
            Assert.Contains("Soundtrack: Soundtrack", first);
            Assert.Contains("Car: Car", second);
            Assert.Contains("RetroMode: RetroMode", third);
            Assert.Contains("Done: Done", third);
            Assert.Equal("map", Runtime.LoadedScene);
            UserProfile profile = UserProfilePersistence.Instance.UserProfile;
            Assert.True(profile.ClassicTuneUnlockable.SeenUnlock && profile.FinalCarUnlockable.SeenUnlock && profile.PixelCameraUnlockable.SeenUnlock);
            Assert.True(profile.ClassicTuneOn && profile.PixelCameraOn);
        }

        [Fact]
        public void AFinishedGameGetsTheCreditsOnceWhichReturnToTheMapOnConfirmAfterTheirDelay()
        {
            // Once: the flag set here sends the next finished game to the game-over scene.
            Prepare(p => p.SetFinalCarUnlocked(true), "tutorial_01");
            Title();
            Finish("san_francisco_01");
            // After the leave command three frames pass before Return; the credits scene must then
            // be up and its flag stored.
            Leave("call HudView.OnNextResultsClick;frames 3;press enter;seconds 1");
            Assert.Equal("credits", Runtime.LoadedScene);
            Assert.True(UserProfilePersistence.Instance.HasShownCreditsBeforeGameOver());
            // The second Return, one second later, takes the credits back to the map.
            Play("press enter;seconds 1");
            Assert.Equal("map", Runtime.LoadedScene);
        }

        [Fact]
        public void TheLoadingSceneShowsForAFrameBetweenScenes()
        {
            // The first screen is taken at once after Return on the title and shows the loading
            // scene; one frame later the map has replaced it.
            string output = m_player.Run("seconds 2;press enter;screen;frames 1;screen");
            Assert.Contains("[scene loading]\nLabel: Loading...", output.Replace("\r", ""));
            Assert.Contains("[scene map]", output);
        }

        // ------------------------------------------------------------------------------------ rules

        [Fact]
        public void WithNoUnlockedRaceAfterThisOneNextGoesToTheMap()
        {
            // With no races won, nothing is unlocked after the tutorial, so Next has no race to go
            // to.
            Prepare(null);
            Title();
            Finish("tutorial_01");
            Leave("call HudView.OnNextResultsClick;frames 3");
            Assert.Equal("map", Runtime.LoadedScene);
        }

        [Fact]
        public void TheBoardsFollowWhatTheRaceEarned()
        {
            // A normal race: results, then rewards with the leave buttons; no car, no upgrade.
            Prepare(null, "tutorial_01");
            Title();
            Finish("san_francisco_01");
            Play(REWARDS);
            string rewards = Program.Screen();
            Assert.Contains("NextRace: NEXT RACE", rewards);
            // The results board's Next button must be gone from the rewards board, and navigation
            // must sit in the rewards context.
            Assert.DoesNotContain("Next: NEXT", rewards);
            Assert.DoesNotContain("NewCar", rewards);
            Assert.Equal(UINavContextId.RewardsScreen, UINavContextManager.Instance.ActiveContextId);
            // One press to the right and Return choose the next race, which becomes the current
            // race.
            Play("press right;seconds 0.2;press enter;frames 3");
            Assert.Equal("san_francisco_02", StaticData.Race.ItemId);
        }
    }
}
