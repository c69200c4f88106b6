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
using com.branevia.retroracers.model.item.game.race;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The online services, in-process through the game's own classes on scenes built from scene-table
    /// lines, with a fresh engine and nobody signed in at the start of each test.
    /// </summary>
    public class ServicesTests : IDisposable
    {
        private const string FRIEND = "100000000000002";

        private readonly PlayerRun m_player = new PlayerRun();
        private readonly StringBuilder m_log = new StringBuilder();

        public ServicesTests()
        {
            Runtime.Reset();
            Social.Active = null;
            SocialManager.Cleanup();
            FB.LogOut();
            Application.persistentDataPath = m_player.SaveDir;
            PlayerPrefs.Reload();
            Debug.OnLog += Capture;
        }

        public void Dispose()
        {
            Debug.OnLog -= Capture;
            Social.Active = null;
            SocialManager.Cleanup();
            FB.LogOut();
            Runtime.Reset();
            m_player.Dispose();
        }

        private void Capture(LogType p_type, string p_text)
        {
            m_log.AppendLine(p_text);
        }

        private string Log
        {
            get { return m_log.ToString(); }
        }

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

        private static void LoadScene(params string[] p_lines)
        {
            Runtime.RegisterScene("services", () => SceneTable.Build(p_lines));
            Runtime.LoadScene("services");
        }

        private static void LoadProfile()
        {
            bool loaded = false;
            UserProfilePersistence.Instance.Load(p => loaded = true);
            RunUntil(() => loaded);
        }

        private static void SignIn()
        {
            SocialManager.Instance.Authenticate();
            RunUntil(() => SocialManager.Instance.IsAuthenticated);
        }

        /// <summary>The options screen's connect button (on a scene with p_lines too), pressed until the player is logged in with his friend list.</summary>
        private static void LogInToFacebook(params string[] p_lines)
        {
            LoadScene(p_lines.Append("Options: OptionsView").ToArray());
            Stopwatch clock = Stopwatch.StartNew();
            while (!FacebookManager.Instance.ValidFriendListReceived || !FB.IsLoggedIn)
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
                Program.Execute("call OptionsView.OnFacebookConnectPressed");
                Program.Execute("seconds 2.5");
            }
        }

        [Fact]
        public void TheMapsFacebookButtonLogsInAndFetchesTheFriends()
        {
            string output = m_player.Run("seconds 2;call TitleScreenFunctions.LoadMapDelayed 0;seconds 3;call WorldMapView.OnFacebookClick;seconds 1");
            Assert.Contains("[Facebook] Logging in local user 100000000000001 with permissions public_profile,email,user_friends", output);
            Assert.Contains("\"first_name\":\"Bruna\"", output.Substring(output.IndexOf("[Facebook] GET /me?fields=id,first_name,friends")));
        }

        [Fact]
        public void AProfileCommittedToTheCloudIsMergedIntoTheNextStart()
        {
            SignIn();
            LoadProfile();
            UserProfilePersistence.Instance.SetHasPlayedTutorial(true);
            UserProfilePersistence.Instance.CommitProfile();
            RunUntil(() => Log.Contains("[GooglePlayPersistenceProvider] Game successfully saved."));
            // This device's own copy: another language, the tutorial not played.
            new PlayerPrefsPersistenceProvider().Save(new UserProfile { SelectedLanguage = "fr" }, null);

            string output = m_player.Run("seconds 2;screen");
            Assert.Contains("[GooglePlayPersistenceProvider] User profile successfully loaded, dispatching.", output);
            Assert.Contains("Label: Touchez pour commencer", output);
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
            RunUntil(() => Log.Contains("Game successfully saved."));

            // As the map's reset button does.
            UserProfilePersistence.Instance.ResetData();
            UserProfilePersistence.Instance.CommitProfile();
            RunUntil(() => Log.Contains("Deleted saved game horizon_cloud_save"));
            LoadProfile();
            Assert.False(UserProfilePersistence.Instance.UserProfile.HasPlayedTutorial);
        }

        [Fact]
        public void ReportsWhileSignedOutAreQueuedAndReplayedAfterSignInAndTheScreensShowThem()
        {
            LoadProfile();
            LoadScene("Hud: MapHudView");
            UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin = false;
            SocialManager.Instance.ReportCupCompletedAchievement("01_california");
            SocialManager.Instance.ReportScore(41);
            Program.Execute("seconds 1");
            Assert.DoesNotContain("[Google Play Games]", Log);

            // The leaderboard screen signs in, then the queued reports go out before it opens.
            Program.Execute("call MapHudView.ShowLeaderboards");
            RunUntil(() => Log.Contains("[Google Play Games] Leaderboards of"));
            string log = Log;
            Assert.True(log.IndexOf("Achievement " + HCAndroidConstants.achievement_california_completed + " progress 100%") > log.IndexOf("Signed in"), log);
            Assert.Matches("Leaderboards of .*YOUR_LEADERBOARD_ID = \\[41, ", log);

            // With sign-in wanted, a report signs in by itself.
            Social.Active = null;
            SocialManager.Cleanup();
            UserProfilePersistence.Instance.UserProfile.ShouldDoSocialLogin = true;
            SocialManager.Instance.ReportRetroUnlockedAchievement();
            RunUntil(() => Log.Contains("Achievement " + HCAndroidConstants.achievement_retro_head + " progress 100%"));
            Program.Execute("call MapHudView.ShowAchievements");
            Assert.Contains(HCAndroidConstants.achievement_retro_head + " = 100%;", Log);
        }

        [Fact]
        public void EveryTelemetryEventReachesAnalyticsWithItsData()
        {
            LoadProfile();
            TelemetryManager.Instance.CurrentRaceId = "athens_02";
            TelemetryManager.Instance.CurrentCarId = "fury";
            int first = Analytics.Events.Count;
            RaceResultsData results = new RaceResultsData { PlayerPosition = 3, RaceTime = 71.5f, RaceTimesPlayed = 2 };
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
            Assert.Equal(new[] { "FirstRaceCompleted", "RaceCompleted", "RaceFailed", "CupUnlocked", "CupCompleted", "CarUnlocked",
                "UpgradeUnlocked", "GameCompleted", "SessionEnded", "SessionStarted" }, events.Select(e => e.Key));
            Assert.Equal(3, events[1].Value["PlayerPosition"]);
            Assert.Equal(71.5f, events[1].Value["RaceTime"]);
            Assert.Equal("athens_02", events[2].Value["RaceId"]);
            Assert.Equal(true, events[2].Value["RaceForfeit"]);
            Assert.Equal("02_greece", events[3].Value["CupId"]);
            Assert.Equal(600, events[4].Value["CupTotalTime"]);
            Assert.Equal("upgrade_nitro_uses", events[6].Value["UpgradeId"]);
            Assert.Equal(3, events[8].Value["SessionRaceCount"]);
        }

        [Fact]
        public void FacebookLogsInWithFriendsAndPicturesAndLogsOut()
        {
            LoadProfile();
            LogInToFacebook("Row: FacebookScoreComponent");
            Assert.Equal(new[] { FRIEND, "100000000000003", "100000000000004" }, FacebookManager.Instance.FriendIds);
            Assert.Equal("Alex", FacebookManager.Instance.GetPlayerName());
            Assert.Equal("Caio", FacebookManager.Instance.GetUserName("100000000000003"));
            Assert.True(UserProfilePersistence.Instance.UserProfile.IsLoggedToFacebook);
            Assert.True(UserProfilePersistence.Instance.UserProfile.FacebookAutoLogin);

            FacebookManager.Instance.GetUserPicture(FRIEND, UnityEngine.Object.FindObjectOfType<FacebookScoreComponent>());
            RawImage picture = UnityEngine.Object.FindObjectOfType<RawImage>();
            RunUntil(() => picture.texture != null);

            Program.Execute("call OptionsView.OnFacebookDisconnectPressed");
            Assert.False(FacebookManager.Instance.IsLoggedIn);
            Assert.False(UserProfilePersistence.Instance.UserProfile.IsLoggedToFacebook);
            Assert.NotNull(Runtime.GameObjects.FirstOrDefault(g => g.name == "m_facebookConnectButton" && g.activeSelf));
        }

        [Fact]
        public void ARaceTimeReachesTheServerAndComesBackAsARowBesideTheFriends()
        {
            using (LeaderboardServerRun server = new LeaderboardServerRun())
            {
                GoogleCloudSettingsProvider.Settings.AppAddress = server.Address;
                LoadProfile();
                LogInToFacebook("Card: FacebookScoreHolder{\"FriendReference\":\"Card/Row\"}", "!Card/Row: FacebookScoreComponent", "Card/Loading: FacebookLoadingComponent");
                // A friend's time, sent from his device.
                ReturnWS friend = null;
                Send(GoogleCloudSettingsProvider.Settings, new SetScoreRequest(FRIEND, "token-" + FRIEND, "athens_02", 80500, "fury", "Android"), r => friend = r);
                RunUntil(() => friend != null);

                GameObject card = GameObject.Find("Card");
                bool scoreSet = false;
                FacebookManager.Instance.OnScoreSet = () => scoreSet = true;
                StaticData.Race = GameItemContainer.Instance.GetGameItem<Race>("athens_02");
                FacebookManager.Instance.SetScore(card, 83.45);
                RunUntil(() => scoreSet);

                FacebookScoreHolder holder = card.GetComponent<FacebookScoreHolder>();
                bool listed = false;
                holder.OnLeaderboardSet += () => listed = true;
                holder.SetupFacebookLeaderboard("athens_02");
                RunUntil(() => listed);
                Program.Execute("frames 1");
                string screen = Program.Screen();
                Assert.Contains("m_txtName: Bruna\nm_txtMinutes: 01'\nm_txtSeconds: 20''\nm_txtMilliseconds: 50\nm_txtPosition: 1\n", screen.Replace("\r", ""));
                Assert.Contains("m_txtName: Alex\nm_txtMinutes: 01'\nm_txtSeconds: 23''\nm_txtMilliseconds: 45\nm_txtPosition: 2\n", screen.Replace("\r", ""));
                Assert.Null(GameObject.Find("Card/Loading"));
            }
        }

        [Fact]
        public void RequestsAreSentOnlyWhenCompleteAndAcceptedOnlyWithTheSecretsHash()
        {
            using (LeaderboardServerRun server = new LeaderboardServerRun())
            {
                GoogleCloudSettings settings = GoogleCloudSettingsProvider.Settings;
                settings.AppAddress = server.Address;
                Assert.False(Send(settings, new SetScoreRequest(FRIEND, "", "athens_02", 70000, "fury", "Android"), r => { }));

                GoogleCloudSettings other = ScriptableObject.CreateInstance<GoogleCloudSettings>();
                other.AppAddress = server.Address;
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
                Assert.Equal("90000", ((Leaderboard)answer.data).list.Single().time);
            }
        }

        private static bool Send(GoogleCloudSettings p_settings, SetScoreRequest p_request, Action<ReturnWS> p_onReply)
        {
            GameObject host = new GameObject("host");
            return new HorizonChaseServices(p_settings, host.AddComponent<WebRequestHelper>()).setScore(p_request, p_onReply);
        }

        [Fact]
        public void TheFullGameIsNeverBoughtUnlessTheStoreAnswersPaidAndThenRestores()
        {
            LoadProfile();
            UserProfilePersistence.Instance.SetUnlockedFullGame(false);
            string[] map = { "Map: RRMap", "Map/Store: F2PManager", "Popup: UnlockPopupView" };
            LoadScene(map);
            RunUntil(() => Log.Contains("Restore found 0 completed transactions"));
            Program.Execute("call UnlockPopupView.OnBuyClick");
            RunUntil(() => Log.Contains("[F2PManager]     FAILED"));
            Assert.False(UserProfilePersistence.Instance.UserProfile.UnlockedFullGame);

            try
            {
                Billing.TestOnlyAnswerPaid = true;
                Program.Execute("call UnlockPopupView.OnBuyClick");
                RunUntil(() => Log.Contains("[F2PManager]     PURCHASED!"));
                Assert.True(UserProfilePersistence.Instance.UserProfile.UnlockedFullGame);

                UserProfilePersistence.Instance.SetUnlockedFullGame(false);
                LoadScene(map);
                RunUntil(() => Log.Contains("[F2PManager]     RESTORED"));
                Assert.True(UserProfilePersistence.Instance.UserProfile.UnlockedFullGame);
            }
            finally
            {
                Billing.TestOnlyAnswerPaid = false;
            }
        }
    }
}
