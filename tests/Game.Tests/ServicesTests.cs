/*
 * Tests of the online services: Google Play sign-in, achievements and leaderboards, the cloud
 * save, Facebook login, friends and pictures, the store's full-game offer, the leaderboard server
 * and telemetry. Some tests script a player run through m_player.Run and check its text output.
 * Others drive the game in-process with Program.Execute, LoadScene and RunUntil, which pumps
 * Runtime frames until an asynchronous callback or log line arrives. The constructor and Dispose
 * reset the shared singletons around every test, and Debug output is collected into m_log so
 * assertions can read the whole log through Log.
 */
using LitJson;
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Text;
using System.Threading;
using Branevia.hcapi;
using Branevia.hcapi.model.request.leaderboard;
using Branevia.hcapi.model.response;
using Branevia.hcapi.model.response.leaderboard;
using Branevia.hcapi.services;
using Branevia.hcapi.services.util;
using Branevia.HorizonChase.Telemetry.Helper;
using com.branevia.platform;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.race;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The online services: the map's services played through the player, then the rules in-process through
    /// the game's own classes on scenes built from scene-table lines, with a fresh engine and profile store
    /// and nobody signed in at the start of each test.
    /// </summary>
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// A friend's Facebook id. The login test expects it first in FacebookManager's friend
        /// list, and the leaderboard tests send scores under it.
        /// </summary>
        private const string FRIEND = "100000000000002";

        /// <summary>
        /// Its SaveDir becomes the in-process persistentDataPath, and Dispose releases it after the
        /// engine is reset.
        /// </summary>
        private readonly PlayerRun m_player = new PlayerRun();
        /// <summary>
        /// Collects every Debug line from the constructor onward, so Log.Contains checks see the
        /// whole test's history and not just the latest output.
        /// </summary>
        private readonly StringBuilder m_log = new StringBuilder();

        public ServicesTests()
        {
            // Reset first, so the rest of the setup acts on the fresh engine.
            Runtime.Reset();
            // A fresh profile store: a cloud operation an earlier test left running lost its answer with the engine.
            typeof(UserProfilePersistence).GetField("m_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Clearing the active social platform, the SocialManager and the Facebook login makes
            // every test start signed out of both services.
            Social.Active = null;
            SocialManager.Cleanup();
            FB.LogOut();
            // Points the in-process save location at the player's save directory, so profiles
            // stored here are the ones m_player's runs read.
            Application.persistentDataPath = m_player.SaveDir;
            // Reloaded after the path changes so PlayerPrefs reflect what is stored at the new
            // location.
            PlayerPrefs.Reload();
            // Paired with the unsubscribe in Dispose; without it, later tests' Debug lines would
            // keep appending to this instance's log.
            Debug.OnLog += Capture;
        }

        public void Dispose()
        {
            // Detached before the teardown steps, so their log lines are not collected.
            Debug.OnLog -= Capture;
            Social.Active = null;
            SocialManager.Cleanup();
            FB.LogOut();
            Runtime.Reset();
            m_player.Dispose();
        }

        /// <summary>
        /// The log type is ignored; each message of any level becomes one line of m_log.
        /// </summary>
        private void Capture(LogType p_type, string p_text)
        {
            m_log.AppendLine(p_text);
        }

        private string Log
        {
            get { return m_log.ToString(); }
        }

        /// <summary>
        /// The predicate is checked before each frame, so one already true returns without pumping.
        /// Otherwise the loop runs Runtime.Frame and sleeps 1 ms per pass, and the test fails with
        /// "timed out" after 20 seconds.
        /// </summary>
        private static void RunUntil(Func<bool> p_done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!p_done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
                Runtime.Frame();
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// The lambda keeps p_lines, so the scene is built from them when it loads. Each line names
        /// an object path and its component, for example "Hud/Leaderboards: EventTrigger{...}".
        /// </summary>
        private static void LoadScene(params string[] p_lines)
        {
            Runtime.RegisterScene("services", () => SceneTable.Build(p_lines));
            Runtime.LoadScene("services");
        }

        /// <summary>
        /// Load answers through a callback; the profile argument is ignored and frames are pumped
        /// until the callback has run.
        /// </summary>
        private static void LoadProfile()
        {
            bool loaded = false;
            UserProfilePersistence.Instance.Load(p => loaded = true);
            RunUntil(() => loaded);
        }

        /// <summary>
        /// Authentication completes asynchronously, so frames run until the SocialManager reports
        /// it.
        /// </summary>
        private static void SignIn()
        {
            SocialManager.Instance.Authenticate();
            RunUntil(() => SocialManager.Instance.IsAuthenticated);
        }

        /// <summary>The options screen's connect button (on a scene with p_lines too), pressed until the player is logged in with his friend list.</summary>
        private static void LogInToFacebook(params string[] p_lines)
        {
            // The caller's lines are kept and an options view with connect and disconnect buttons
            // is appended, so the handlers can be called by name.
            LoadScene(p_lines.Concat(new[] { "Options: OptionsView", "Options/Connect: " + Button("OptionsView.OnFacebookConnectPressed"),
                "Options/Disconnect: " + Button("OptionsView.OnFacebookDisconnectPressed") }).ToArray());
            // Each pass presses connect and runs 2.5 seconds. The loop ends only once the friend
            // list is valid and FB reports a login, or fails after 20 seconds.
            Stopwatch clock = Stopwatch.StartNew();
            while (!FacebookManager.Instance.ValidFriendListReceived || !FB.IsLoggedIn)
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
                Program.Execute("call OptionsView.OnFacebookConnectPressed");
                Program.Execute("seconds 2.5");
            }
        }

        // A scene line's button wired to a handler.
        private static string Button(string p_handler)
        {
            // Button("X.Y") yields EventTrigger{"$on":{"PointerClick":"X.Y"}}, a click bound to
            // the handler that "call X.Y" also invokes.
            return "EventTrigger{\"$on\":{\"PointerClick\":\"" + p_handler + "\"}}";
        }

        // The races of the free cup: won, their tokens open Greece's first city.
        private static readonly string[] CALIFORNIA = { "tutorial_01", "san_francisco_01", "san_francisco_02", "death_valley_01" };

        // The map with its cup page of Greece shown: right from San Francisco goes to the next cup.
        private const string GREECE = MapSceneTests.MAP + ";seconds 1;press right;seconds 1.5";

        [Fact]
        public void TheHudsButtonsShowTheLeaderboardsAndTheAchievementReportedOnTheWayToTheMap()
        {
            // Every race won but the last, whose win the next validation notes: the game is finished.
            MapSceneTests.Prepare(m_player, false, CALIFORNIA.Concat(new[] { "athens_01", "athens_02" }).ToArray());
            // Marking athens_03 won here, with the other races won by Prepare, leaves the profile
            // with every race won; committing it makes the player run start from it.
            PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>("athens_03").BestPosition = 1;
            UserProfilePersistence.Instance.CommitProfile();

            // I and P: the bumpers, the HUD's leaderboards and achievements buttons.
            // The options, opened last, store the profile that noted it.
            string output = m_player.Run(MapSceneTests.MAP + ";seconds 1;press i;frames 4;press p;frames 4;press o;frames 4");
            Assert.Contains("] Leaderboards of ", output);
            // [^\n]* keeps the match on the one line that lists the achievements.
            string shown = "Achievements of [^\\n]*: " + HCAndroidConstants.achievement_barrys_legacy + " = 100%;";
            Assert.Matches(shown, output);

            // Google Play kept it: the next start reports nothing and its screen still shows it.
            output = m_player.Run(MapSceneTests.MAP + ";seconds 1;press p;frames 4");
            // No report on the second run shows the achievement was already stored, while the
            // screen still lists it at 100%.
            Assert.DoesNotContain("Reporting achievement", output);
            Assert.Matches(shown, output);
        }

        [Fact]
        public void JapaneseTextsGetTheirLanguagesFont()
        {
            MapSceneTests.Prepare(m_player, false);
            UserProfilePersistence.Instance.SetSelectedLanguage("jp");
            UserProfilePersistence.Instance.CommitProfile();
            // FindObjectsOfTypeAll includes inactive objects, so the assertion needs exactly two
            // Text components, both using the Japanese font.
            MapSceneTests.InProcess(m_player, "frames 2", () =>
                Assert.Equal(new[] { "LibelSansJapanese_1", "LibelSansJapanese_1" }, Resources.FindObjectsOfTypeAll<Text>().Select(t => t.font.name)));
        }

        [Fact]
        public void TheMapsFacebookButtonLogsInAndFetchesTheFriends()
        {
            // K: the map's Facebook button.
            string output = m_player.Run(MapSceneTests.READY + ";press k;seconds 1");
            Assert.Contains("[Facebook] Logging in local user 100000000000001 with permissions public_profile,email,user_friends", output);
            // Searching from the GET /me line ties first_name to the answer of that request.
            Assert.Contains("\"first_name\":\"Bruna\"", output.Substring(output.IndexOf("[Facebook] GET /me?fields=id,first_name,friends")));
        }

        [Fact]
        public void TheOptionsFacebookRowConnectsAndOnceReopenedDisconnects()
        {
            // From the options' first row, seven downs reach the Facebook row; enter connects, esc
            // closes, and the reopened options' enter disconnects.
            string output = m_player.Run(MapSceneTests.READY + ";press o;frames 4" + string.Concat(Enumerable.Repeat(";press down;frames 4", 7))
                + ";press enter;seconds 1;press esc;frames 4;press o;frames 4;press enter;seconds 1");
            string connected = "[Facebook] Logging in local user 100000000000001";
            // The logout line must come after the login line; the whole output is the failure
            // message.
            Assert.True(output.IndexOf(connected) >= 0 && output.IndexOf("[Facebook] Logged out user 100000000000001") > output.IndexOf(connected), output);
        }

        [Fact]
        public void ACityOutsideTheFreeGameOpensTheOfferWhosePurchaseTheStoreRefuses()
        {
            // With California won, Athens is open on the map, but entering it leads to the
            // full-game offer.
            MapSceneTests.Prepare(m_player, false, CALIFORNIA);
            // Athens, then the offer's buy button, then Athens again.
            string output = m_player.Run(GREECE + ";press enter;frames 4;press enter;seconds 1;press enter;frames 4;screen");
            Assert.Contains("[F2PManager] Buying product...", output);
            Assert.Contains("[F2PManager]     FAILED", output);
            // No RaceName on the screen means the race card never opened after the refusal.
            Assert.DoesNotContain("RaceName", output);
            Assert.DoesNotContain("PURCHASED", output);
        }

        [Fact]
        public void WhenTheStoreAnswersPaidTheOfferOpensTheCityAndTheNextStartRestoresIt()
        {
            MapSceneTests.Prepare(m_player, false, CALIFORNIA);
            try
            {
                // A static switch; the finally block clears it so later tests get the store's
                // refusal again.
                Billing.TestOnlyAnswerPaid = true;
                // Athens, buy, the "unlocked" popup acknowledged, Athens again.
                MapSceneTests.InProcess(m_player, GREECE + ";press enter;frames 4;press enter;seconds 1;press enter;seconds 1;press enter;frames 4", () =>
                {
                    Assert.Contains("RaceName: Athens 1", Program.Screen());
                    Assert.Contains("[F2PManager]     PURCHASED!", Log);
                    Assert.True(UserProfilePersistence.Instance.UserProfile.UnlockedFullGame);

                    // Clearing the flag and reloading the map makes the restore path set it again,
                    // which is awaited through its log line.
                    UserProfilePersistence.Instance.SetUnlockedFullGame(false);
                    Runtime.LoadScene("map");
                    RunUntil(() => Log.Contains("[F2PManager]     RESTORED"));
                    Assert.True(UserProfilePersistence.Instance.UserProfile.UnlockedFullGame);
                });
            }
            finally
            {
                Billing.TestOnlyAnswerPaid = false;
            }
        }

        [Fact]
        public void FriendsTimesKeptByTheServerComeBackAsRowsOnTheRaceCardAfterAFacebookLogin()
        {
            // The server lives for the using block and is disposed when the test ends.
            using (LeaderboardServerRun server = new LeaderboardServerRun())
            {
                MapSceneTests.Prepare(m_player, false, "san_francisco_01");
                // A friend's time sent from his device, and the player's own as the results screen sends it.
                GoogleCloudSettingsProvider.Settings.AppAddress = server.Address;
                LogInToFacebook();
                ReturnWS friend = null;
                // 80500 ms is 1 min 20.50 s, which the card shows as 01' 20'' 50.
                Send(GoogleCloudSettingsProvider.Settings, new SetScoreRequest(FRIEND, "token-" + FRIEND, "san_francisco_02", 80500, "fury", "Android"), r => friend = r);
                bool scoreSet = false;
                // The callback is attached before SetScore, so an answer cannot arrive unobserved.
                FacebookManager.Instance.OnScoreSet = () => scoreSet = true;
                // SetScore's arguments name no race, so the race comes from StaticData.Race, set
                // first.
                StaticData.Race = GameItemContainer.Instance.GetGameItem<Race>("san_francisco_02");
                // 83.45 s shows as 01' 23'' 45 and, being slower than 80.5 s, takes position 2.
                FacebookManager.Instance.SetScore(new GameObject("Results"), 83.45);
                RunUntil(() => scoreSet && friend != null);

                // The map, K (Facebook), then San Francisco: its card of the race not played yet asks the server.
                string output = m_player.Run(MapSceneTests.MAP + ";seconds 1;press k;seconds 1;press enter;frames 4;wait 1;frames 4;wait 1;frames 4;screen", null, server.GameResources);
                // Only the text after the last map dump is checked, and carriage returns are
                // removed so the \n-joined expectations match.
                string card = output.Substring(output.LastIndexOf("[scene map]")).Replace("\r", "");
                Assert.Contains("m_txtName: Bruna\nm_txtMinutes: 01'\nm_txtSeconds: 20''\nm_txtMilliseconds: 50\nm_txtPosition: 1\n", card);
                Assert.Contains("m_txtName: Alex\nm_txtMinutes: 01'\nm_txtSeconds: 23''\nm_txtMilliseconds: 45\nm_txtPosition: 2\n", card);
            }
        }

        [Fact]
        public void AProfileCommittedToTheCloudIsMergedIntoTheNextStart()
        {
            SignIn();
            LoadProfile();
            PlayerItemValidator.Validate(false);
            UserProfilePersistence.Instance.SetHasPlayedTutorial(true);
            UserProfilePersistence.Instance.CommitProfile();
            // The cloud save is asynchronous; its log line marks that the copy was written.
            RunUntil(() => Log.Contains("[GooglePlayPersistenceProvider] Game successfully saved."));
            // This device's own copy: the same items, another language, the tutorial not played.
            UserProfile local = JsonMapper.ToObject<UserProfile>(JsonMapper.ToJson(UserProfilePersistence.Instance.UserProfile));
            local.SelectedLanguage = "fr";
            local.HasPlayedTutorial = false;
            // Saved as this device's local profile, with no callback.
            new PlayerPrefsPersistenceProvider().Save(local, null);

            string output = m_player.Run("seconds 2;screen;call TitleScreenFunctions.LoadMapDelayed 0;seconds 2;screen");
            Assert.Contains("[GooglePlayPersistenceProvider] User profile successfully loaded, dispatching.", output);
            // The French title label shows that the local language survived the merge.
            Assert.Contains("Label: Touchez pour commencer", output);
            Assert.Contains("[scene map]", output);
            Assert.DoesNotContain("Exception", output);
            // Reloaded because the player run rewrote the stored prefs; the tutorial flag set in
            // the cloud copy now appears locally.
            PlayerPrefs.Reload();
            Assert.True(new PlayerPrefsPersistenceProvider().LoadSynchronous().HasPlayedTutorial);
        }

        [Fact]
        public void ResetDeletesTheCloudCopy()
        {
            SignIn();
            LoadProfile();
            UserProfilePersistence.Instance.SetHasPlayedTutorial(true);
            UserProfilePersistence.Instance.CommitProfile();
            // Waiting for the save ensures a cloud copy exists before the reset.
            RunUntil(() => Log.Contains("Game successfully saved."));

            // As the map's reset button does.
            UserProfilePersistence.Instance.ResetData();
            UserProfilePersistence.Instance.CommitProfile();
            // The reset's commit is expected to delete the cloud save named horizon_cloud_save;
            // the following load must find the tutorial unplayed.
            RunUntil(() => Log.Contains("Deleted saved game horizon_cloud_save"));
            LoadProfile();
            Assert.False(UserProfilePersistence.Instance.UserProfile.HasPlayedTutorial);
        }

        [Fact]
        public void ReportsWhileSignedOutAreQueuedAndReplayedAfterSignInAndTheScreensShowThem()
        {
            LoadProfile();
            LoadScene("Hud: MapHudView", "Hud/Leaderboards: " + Button("MapHudView.ShowLeaderboards"), "Hud/Achievements: " + Button("MapHudView.ShowAchievements"));
            // With sign-in not wanted, the reports below are only queued: nothing from Google Play
            // may appear yet.
            UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin = false;
            SocialManager.Instance.ReportCupCompletedAchievement("01_california");
            SocialManager.Instance.ReportScore(41);
            Program.Execute("seconds 1");
            Assert.DoesNotContain("[Google Play Games]", Log);

            // The leaderboard screen signs in, then the queued reports go out before it opens.
            Program.Execute("call MapHudView.ShowLeaderboards");
            RunUntil(() => Log.Contains("[Google Play Games] Leaderboards of"));
            string log = Log;
            // The achievement line must come after "Signed in", so the queued report went out only
            // once signed in.
            Assert.True(log.IndexOf("Achievement " + HCAndroidConstants.achievement_california_completed + " progress 100%") > log.IndexOf("Signed in"), log);
            // The leaderboard listing starts with the queued score 41.
            Assert.Matches("Leaderboards of .*YOUR_LEADERBOARD_ID = \\[41, ", log);

            // With sign-in wanted, a report signs in by itself.
            Social.Active = null;
            SocialManager.Cleanup();
            UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin = true;
            SocialManager.Instance.ReportRetroUnlockedAchievement();
            RunUntil(() => Log.Contains("Achievement " + HCAndroidConstants.achievement_retro_head + " progress 100%"));
            Program.Execute("call MapHudView.ShowAchievements");
            // Execute runs the call synchronously, so the achievements listing is already in the
            // log.
            Assert.Contains(HCAndroidConstants.achievement_retro_head + " = 100%;", Log);
        }

        [Fact]
        public void EveryTelemetryEventReachesAnalyticsWithItsData()
        {
            LoadProfile();
            TelemetryManager.Instance.CurrentRaceId = "athens_02";
            TelemetryManager.Instance.CurrentCarId = "fury";
            // Events recorded before this point are skipped.
            int first = Analytics.Events.Count;
            RaceResultsData results = new RaceResultsData { PlayerPosition = 3, RaceTime = 71.5f, RaceTimesPlayed = 2 };
            // With the first race unfinished, the first completion is reported as
            // FirstRaceCompleted and only the second as RaceCompleted.
            UserProfilePersistence.Instance.SetHasFinishedFirstRace(false);
            TelemetryManager.DispatchRaceCompleted(results);
            TelemetryManager.DispatchRaceCompleted(results);
            TelemetryManager.DispatchRaceFailed(4, 1, true);
            TelemetryManager.DispatchCupUnlocked("02_greece");
            TelemetryManager.DispatchCupCompleted(TelemetryCompletionType.CompletedGold, "01_california", 9, 600);
            TelemetryManager.DispatchCarUnlocked("fury");
            TelemetryManager.DispatchUpgradeUnlocked("upgrade_nitro_uses");
            TelemetryManager.DispatchGameCompleted(TelemetryCompletionType.CompletedGold);
            TelemetryManager.DispatchSessionEnded(120, 3);
            TelemetryManager.DispatchSessionStarted();

            var events = Analytics.Events.Skip(first).ToList();
            // Ten dispatches produce ten events, in dispatch order.
            Assert.Equal(new[] { "FirstRaceCompleted", "RaceCompleted", "RaceFailed", "CupUnlocked", "CupCompleted", "CarUnlocked",
                "UpgradeUnlocked", "GameCompleted", "SessionEnded", "SessionStarted" }, events.Select(e => e.Key));
            // events[1] is the second completion and carries the results' position and time.
            Assert.Equal(3, events[1].Value["PlayerPosition"]);
            Assert.Equal(71.5f, events[1].Value["RaceTime"]);
            // RaceFailed takes its race from CurrentRaceId set above, and its forfeit flag from
            // the third argument.
            Assert.Equal("athens_02", events[2].Value["RaceId"]);
            Assert.Equal(true, events[2].Value["RaceForfeit"]);
            Assert.Equal("02_greece", events[3].Value["CupId"]);
            // CupTotalTime is the fourth argument of the cup completion.
            Assert.Equal(600, events[4].Value["CupTotalTime"]);
            Assert.Equal("upgrade_nitro_uses", events[6].Value["UpgradeId"]);
            // SessionRaceCount is the second argument of DispatchSessionEnded.
            Assert.Equal(3, events[8].Value["SessionRaceCount"]);
        }

        [Fact]
        public void FacebookLogsInWithFriendsAndPicturesAndLogsOut()
        {
            LoadProfile();
            // The extra row gives the scene a FacebookScoreComponent to receive a picture.
            LogInToFacebook("Row: FacebookScoreComponent");
            Assert.Equal(new[] { FRIEND, "100000000000003", "100000000000004" }, FacebookManager.Instance.FriendIds);
            Assert.Equal("Alex", FacebookManager.Instance.GetPlayerName());
            Assert.Equal("Caio", FacebookManager.Instance.GetUserName("100000000000003"));
            Assert.True(UserProfilePersistence.Instance.UserProfile.IsLoggedToFacebook);
            Assert.True(UserProfilePersistence.Instance.UserProfile.FacebookAutoLogin);

            FacebookManager.Instance.GetUserPicture(FRIEND, UnityEngine.Object.FindObjectOfType<FacebookScoreComponent>());
            RawImage picture = UnityEngine.Object.FindObjectOfType<RawImage>();
            // The picture arrives asynchronously; a texture on the row's RawImage marks its
            // arrival.
            RunUntil(() => picture.texture != null);

            // The disconnect handler acts at once: both the manager and the profile are logged out
            // right after the call.
            Program.Execute("call OptionsView.OnFacebookDisconnectPressed");
            Assert.False(FacebookManager.Instance.IsLoggedIn);
            Assert.False(UserProfilePersistence.Instance.UserProfile.IsLoggedToFacebook);
        }

        [Fact]
        public void PicturesShowTheirCentredSquareAndAFailedOneIsAskedOnce()
        {
            LoadProfile();
            LogInToFacebook("Wide: FacebookScoreComponent", "Tall: FacebookScoreComponent", "Friend: FacebookScoreComponent");
            GameObject.Find("Wide").GetComponent<FacebookScoreComponent>().SetImage(new Texture2D(100, 50));
            GameObject.Find("Tall").GetComponent<FacebookScoreComponent>().SetImage(new Texture2D(50, 100));
            Rect wide = GameObject.Find("Wide").GetComponentInChildren<RawImage>().uvRect;
            Rect tall = GameObject.Find("Tall").GetComponentInChildren<RawImage>().uvRect;
            // A 100×50 texture cropped to its centred 50×50 square starts 25/100 = 0.25 across and
            // spans 0.5 of the width; the tall one is the same vertically.
            Assert.Equal((0.25f, 0f, 0.5f, 1f), (wide.x, wide.y, wide.width, wide.height));
            Assert.Equal((0f, 0.25f, 1f, 0.5f), (tall.x, tall.y, tall.width, tall.height));

            FacebookManager.Instance.GetUserPicture(FRIEND, GameObject.Find("Friend").GetComponent<FacebookScoreComponent>());
            RunUntil(() => GameObject.Find("Friend").GetComponentInChildren<RawImage>().texture != null);
            // A user the Graph does not know: his picture request fails, and is not sent again.
            FacebookManager.Instance.GetUserPicture("100000000000009", null);
            Program.Execute("frames 5");
            Assert.Single(Log.Split('\n'), l => l.Contains("GET /100000000000009/picture"));
        }

        [Fact]
        public void SignInAnswersACallerWhenAlreadySignedInAndABusyCloudRefusesOnlyTheNewLoad()
        {
            SignIn();
            bool? signedIn = null;
            SocialManager.Instance.Authenticate(p => signedIn = p);
            // Already signed in, Authenticate answers the callback synchronously with true.
            Assert.True(signedIn);

            LoadProfile();
            UserProfilePersistence.Instance.CommitProfile();
            RunUntil(() => Log.Contains("Game successfully saved."));
            GooglePlayPersistenceProvider cloud = new GooglePlayPersistenceProvider();
            UserProfile first = null;
            // Starts non-null so the assertion below shows the second callback really ran, with
            // null.
            UserProfile second = new UserProfile();
            bool loaded = false;
            cloud.Load(p => { first = p; loaded = true; });
            // Issued while the first load is still running; it is answered at once with null while
            // the first load continues.
            cloud.Load(p => second = p);
            Assert.Null(second);
            RunUntil(() => loaded);
            Assert.NotNull(first);
        }

        [Fact]
        public void ARaceRecordsUpdateCopiesItsScoreAndAnUnreadableSaveStartsAFreshProfile()
        {
            PlayerRace kept = new PlayerRace();
            // The kept score is 6 tokens + 3 coins + 2 fuel = 11, and the pro flag is copied.
            kept.Update(new PlayerRace { TokensCollected = 6, CoinsCollected = 3, FuelRemaining = 2, HasProScore = true });
            Assert.Equal(11, kept.Score);
            Assert.True(kept.HasProScore);

            // A save cut off halfway.
            string json = JsonMapper.ToJson(new UserProfile());
            // Half the JSON under user_profile cannot be parsed; the player must still reach the
            // map with a fresh profile.
            PlayerPrefs.SetString("user_profile", json.Substring(0, json.Length / 2));
            PlayerPrefs.Save();
            Assert.Contains("[scene map]", m_player.Run("seconds 2;call TitleScreenFunctions.LoadMapDelayed 0;seconds 2;screen"));
        }

        [Fact]
        public void RequestsAreSentOnlyWhenCompleteAndAcceptedOnlyWithTheSecretsHash()
        {
            using (LeaderboardServerRun server = new LeaderboardServerRun())
            {
                GoogleCloudSettings settings = GoogleCloudSettingsProvider.Settings;
                settings.AppAddress = server.Address;
                // With an empty token, setScore returns false.
                Assert.False(Send(settings, new SetScoreRequest(FRIEND, "", "athens_02", 70000, "fury", "Android"), r => { }));

                GoogleCloudSettings other = ScriptableObject.CreateInstance<GoogleCloudSettings>();
                other.AppAddress = server.Address;
                // A secret differing by an appended "0" gives a different hash, which the server
                // refuses, although the request is still sent.
                other.AppSecret = settings.AppSecret + "0";
                ReturnWS refused = null;
                Assert.True(Send(other, new SetScoreRequest(FRIEND, "t", "athens_02", 70000, "fury", "Android"), r => refused = r));
                RunUntil(() => refused != null);
                Assert.False(refused.success);

                ReturnWS kept = null;
                Send(settings, new SetScoreRequest(FRIEND, "t", "athens_02", 90000, "fury", "Android"), r => kept = r);
                RunUntil(() => kept != null);
                ReturnWS answer = null;
                GameObject host = new GameObject("host");
                new HorizonChaseServices(settings, host.AddComponent<WebRequestHelper>())
                    .getScore(new GetScoreRequest { fbid = FRIEND, token = "t", track = "athens_02", ids = FRIEND }, r => answer = r);
                RunUntil(() => answer != null);
                Assert.True(kept.success);
                // The refused 70000 left nothing behind: the track's list holds only the accepted
                // 90000.
                Assert.Equal("90000", ((Leaderboard)answer.data).list.Single().time);
            }
        }

        /// <summary>
        /// Each call creates its own host object with a WebRequestHelper and returns setScore's
        /// answer on whether the request was sent.
        /// </summary>
        private static bool Send(GoogleCloudSettings p_settings, SetScoreRequest p_request, Action<ReturnWS> p_onReply)
        {
            GameObject host = new GameObject("host");
            return new HorizonChaseServices(p_settings, host.AddComponent<WebRequestHelper>()).setScore(p_request, p_onReply);
        }
    }
}
