/*
 * Each test drives the game through PlayerRun, which takes a script of commands separated by
 * semicolons (frames, seconds, press, call, screen) and returns the log as one string. The test
 * then checks which messages appear in that log and in what order. The tests share static state
 * (Application.persistentDataPath, PlayerPrefs, the profile singleton and Runtime), and the
 * assembly attribute keeps them from running at the same time.
 */
using System.IO;
using System.Linq;
using com.branevia.platform;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The title scene from the player's start: startup, the start button, the back key, and the services they rest on.</summary>
    public class TitleSceneTests
    {
        [Fact]
        public void StartupSignsInLoadsAFreshProfileValidatesAndShowsTheLocalizedMenu()
        {
            using (PlayerRun player = new PlayerRun())
            {
                string output = player.Run("frames 2;screen;seconds 2;screen");
                // The first title screen dump comes at frame 2. Cutting the log at the second dump
                // keeps that early screen, which must not show the start label yet.
                int splash = output.IndexOf("[scene title]");
                Assert.DoesNotContain("Touch to start", output.Substring(0, output.IndexOf("[scene title]", splash + 1)));
                Assert.Contains("Signed in local player", output);
                Assert.Contains("Couldn't find a saved UserProfile in PlayerPrefs. Creating a new one instead.", output);
                Assert.Contains("[SplashScreenManager] User profile loaded.", output);
                Assert.Contains("Giving PlayerCup:01_california", output);
                Assert.Contains("giving car: cruiser", output);
                // The log before the logged Application.Quit must end with the label line, so the
                // last screen dump shows the finished, localized menu.
                Assert.EndsWith("Label: Touch to start", output.Substring(0, output.IndexOf("[Engine] Application.Quit")).TrimEnd());
            }
        }

        [Fact]
        public void StartupLoadsTheProfileTheGameCommitted()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // The save directory is pointed at the run's SaveDir and PlayerPrefs is reloaded,
                // so the profile committed here is the one startup finds. Because the committed
                // language is fr, the title shows the French label and no new profile is created.
                Application.persistentDataPath = player.SaveDir;
                PlayerPrefs.Reload();
                UserProfilePersistence.Instance.Load();
                UserProfilePersistence.Instance.SetSelectedLanguage("fr");
                UserProfilePersistence.Instance.CommitProfile();

                string output = player.Run("seconds 2;screen");
                Assert.DoesNotContain("Creating a new one", output);
                Assert.Contains("Label: Touchez pour commencer", output);
            }
        }

        [Fact]
        public void AFreshProfileTakesTheSystemLanguage()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // The second argument sets the system language, and a fresh profile takes it, so
                // the label comes out in German.
                Assert.Contains("Label: Zum Starten tippen", player.Run("seconds 2;screen", "German"));
            }
        }

        [Fact]
        public void TheStartKeyPlaysItsSoundAndLoadsTheMapThroughTheLoadingScene()
        {
            using (PlayerRun player = new PlayerRun())
            {
                string output = player.Run("seconds 2;press enter;frames 3;screen");
                int sound = output.IndexOf("[DoctorAudio] Playing sfx_ui_touchtostart");
                int loading = output.IndexOf("[Engine] Scene loaded: loading");
                // Checking sound > 0 also rules out IndexOf returning -1 when the sound is
                // missing. The loading scene must come after the sound.
                Assert.True(sound > 0 && loading > sound, output);
                Assert.True(output.IndexOf("[Engine] Scene loaded: map") > loading, output);
                Assert.Contains("[scene map]", output);
            }
        }

        [Fact]
        public void TheStartButtonWaitsItsDelayBeforeLoading()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // With a 1 second delay, the title is still up at 0.9 s and the map is up by 1.1
                // s.
                string output = player.Run("seconds 2;call TitleScreenFunctions.LoadMapDelayed 1;seconds 0.9;screen;seconds 0.2;screen");
                Assert.Contains("[scene title]", output.Substring(output.IndexOf("sfx_ui_touchtostart")));
                Assert.Contains("[scene map]", output);
            }
        }

        [Fact]
        public void EscapeQuitsOnlyOnceStartupIsDone()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // There are two screen commands but only one title dump. The esc pressed at frame
                // 2 leaves the title up, and the esc pressed after startup quits before the last
                // screen.
                string output = player.Run("frames 2;press esc;screen;seconds 2;press esc;screen");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, @"\[scene title\]"));
                Assert.Contains("[Engine] Application.Quit", output);
            }
        }

        [Fact]
        public void TheTitleKnowsItIsTheTitleAndGivesItsFontToEveryTextThatHasOne()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Application.persistentDataPath = player.SaveDir;
                PlayerPrefs.Reload();
                UserProfilePersistence.Instance.Load();
                // Runtime is reset and the scene table registered again, and SkipStartup lets the
                // title load directly rather than through a scripted run.
                Runtime.Reset();
                SceneTable.Register();
                try
                {
                    PlayerRun.SkipStartup();
                    Runtime.LoadScene("title");
                    Assert.Equal(EProjectScene.Title, ProjectSceneExtensionMethods.GetCurrentScene());
                    // A Text with no font assigned, met first by the font pass at the scene's start.
                    GameObject.Find("Loading/Label").GetComponent<Text>().font = null;
                    // One frame lets the font pass run. The Text whose font was cleared stays
                    // null, while the other one gets LibelSans_1.
                    Runtime.Frame();
                    Assert.Equal(new[] { null, "LibelSans_1" }, Resources.FindObjectsOfTypeAll<Text>().Select(t => t.font == null ? null : t.font.name));
                }
                finally
                {
                    // Resetting here, even on failure, leaves Runtime clean for the next test.
                    Runtime.Reset();
                }
            }
        }

        [Fact]
        public void ATypedCallPressesOnlyAButtonTheSceneWiresSoTheTitleStartsNoRace()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // The call only presses a wired button, so the log reports that none exists and
                // the scene stays on the title.
                string output = player.Run("seconds 2;call LoadingAssist.GoToRace athens_01;frames 3;screen");
                Assert.Contains("! no button in scene title is wired to LoadingAssist.GoToRace", output);
                Assert.DoesNotContain("Scene loaded: game", output);
                Assert.Contains("[scene title]", output);
            }
        }
    }
}
