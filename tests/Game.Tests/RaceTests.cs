/*
 * Checks the race scene from the player's start and the rules it rests on. Prepare commits a
 * profile with the popups seen and the cruiser chosen. The played tests run a child process on the
 * path PlayerRun.ToRace types and read numbers back from the printed labels with Values. The rule
 * tests use InProcess to load the title and play to the race in this process, move the car with
 * Drive, and inspect the GameManager; EndInProcess, in each finally, releases the accelerator and
 * resets the engine. Saved and SavedRace reread the folder after a run, to check what the game
 * committed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.race;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race scene from the player's start (title, map, then a race, then the keys), and the rules it rests on.</summary>
    public class RaceTests
    {
        /// <summary>Title, then through the map to the race, then the countdown (its 3.1 s and the loading).</summary>
        private static string Race(string p_raceId, string p_commands)
        {
            // ToRace ends without a separator, so one is added before the test's commands.
            return PlayerRun.ToRace(p_raceId) + ";" + p_commands;
        }

        private static string Repeat(string p_commands, int p_times)
        {
            // Repeat("press enter;seconds 1", 3) gives the pair three times joined by ';'.
            return string.Join(";", Enumerable.Repeat(p_commands, p_times));
        }

        /// <summary>After the finish: Return through the boards, the arrows to the last one's last button, Retry, Return; then the countdown.</summary>
        private static readonly string RETRY = "seconds 3;" + Repeat("press enter;seconds 1", 3) + ";" + Repeat("press right;seconds 0.2", 6) + ";press enter;seconds 4.5";

        /// <summary>Accelerating, out to the free outer lane right of the rivals, a nudge left now and then against the curves.</summary>
        private static string PassingLane(int p_seconds)
        {
            // Integer division: 40 s gives 16 nudges, each followed by 2.5 s and a screen, so 40 s
            // after the 3 s start; 65 gives 26 and 45 gives 18.
            return "hold up;seconds 3;" + Repeat("press right", 8) + ";" + Repeat("press left;seconds 2.5;screen", p_seconds * 2 / 5);
        }

        /// <summary>The profile the player will load, the map's popups seen, changed through the game's own calls (the player's car is the cruiser).</summary>
        private static void Prepare(PlayerRun p_player, Action<UserProfilePersistence> p_change = null)
        {
            // No wins and popups seen; the profile then stays loaded in the singleton, so the
            // changes below add to it.
            MapSceneTests.Prepare(p_player, false);
            UserProfilePersistence profile = UserProfilePersistence.Instance;
            // ToRace presses Return on the car screen, which picks the car chosen last.
            profile.SetLastChosenCar("cruiser");
            if (p_change != null)
            {
                p_change(profile);
            }
            // One commit carries both the car and whatever p_change did.
            profile.CommitProfile();
        }

        /// <summary>The profile as the player's save folder holds it (the game's items from it).</summary>
        private static UserProfilePersistence Saved(PlayerRun p_player)
        {
            // Nobody signed in to Google Play here: the local store is read at once.
            Social.Active = null;
            // The same load steps as MapSceneTests.Load, kept in the same order so the path is set
            // before the prefs and the profile are read.
            SocialManager.Cleanup();
            Application.persistentDataPath = p_player.SaveDir;
            PlayerPrefs.Reload();
            UserProfilePersistence.Instance.Load();
            com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
            return UserProfilePersistence.Instance;
        }

        private static PlayerRace SavedRace(PlayerRun p_player, string p_raceId)
        {
            // First throws when the profile has no race with that id.
            return Saved(p_player).UserProfile.Races.First(r => r.BaseGameItemId == p_raceId);
        }

        /// <summary>The values a label showed on each screen print, in order.</summary>
        private static List<int> Values(string p_output, string p_label)
        {
            // Multiline ^ matches only lines that start with the label: "Speed: 132" yields 132,
            // but "TopSpeed: 164 mph" is not read as Speed, and non-numeric values such as dashes
            // are skipped.
            return Regex.Matches(p_output, "^" + p_label + @": (\d+)", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        /// <summary>The engine in this process, as the player runs it: the title (it loads the profile), then the race through the map.</summary>
        private static GameManager InProcess(PlayerRun p_player, string p_raceId)
        {
            Runtime.Reset();
            // Cleared so the race chosen in an earlier in-process run is not picked up again.
            StaticData.Race = null;
            // The folder and prefs are set before the title loads, for the same reason as in
            // Saved.
            Application.persistentDataPath = p_player.SaveDir;
            PlayerPrefs.Reload();
            SceneTable.Register();
            // The title therefore skips its own sign-in and profile load, and the profile is
            // loaded just below instead.
            PlayerRun.SkipStartup();
            Runtime.LoadScene("title");
            // A later title visit in the process skips the startup: the profile is loaded as the first one did.
            Saved(p_player);
            // Validated as a normal start would leave it, before the map reads tokens and locks.
            PlayerItemValidator.Validate(false);
            // The whole path through the title and map, plus one frame, so the race scene's
            // objects exist before the caller reads them.
            Play(Race(p_raceId, "frames 1"));
            // The game manager created by the race scene.
            return RRApplication.Instance.Game;
        }

        /// <summary>Typed commands, run in this process.</summary>
        private static void Play(string p_commands)
        {
            // Split as PlayerRun.Run splits, so one command string means the same in both modes.
            foreach (string command in p_commands.Split(';'))
            {
                Program.Execute(command);
            }
        }

        private static void EndInProcess()
        {
            // Input is static, so an arrow still held by "hold up" would stay down into the next
            // in-process run.
            Input.Release(KeyCode.UpArrow);
            Runtime.Reset();
            // Cleared again so no later in-process run starts on this race.
            StaticData.Race = null;
        }

        /// <summary>Moves the player's car p_laps further along the track within the next frame, as driving would.</summary>
        private static void Drive(GameManager p_game, float p_laps, int p_frames = 1)
        {
            // The distance is the lap fraction times the baked track's length: on a track 1000
            // long, 0.5 laps moves 500. A negative value moves back.
            p_game.PlayerCar.Evaluator.ForceOffset(p_laps * RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength());
            // The jump is applied, then the race logic sees it over the given frames; the
            // overtaking test uses 10 to see each pass reported.
            Program.RunFrames(p_frames);
        }

        // ------------------------------------------------------------------------------------ played

        [Fact]
        public void TheRaceLoadsItsLevelBakesTheTrackAndPutsTheRivalsOnTheGrid()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // The race's commands start after the countdown, so the screen comes from the
                // running race.
                string output = player.Run(Race("san_francisco_01", "screen"));
                Assert.Contains("[scene san_francisco_01]", output);
                Assert.Contains("[AudioManager] Music: race_theme", output);
                Assert.Contains("Lap: 1/2", output);
                // The player starts sixth, behind the rivals on the grid.
                Assert.Contains("Position: 6", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void TheCountdownRunsBeforeTheCarMoves()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // The final wait of ToRace is replaced with prints at 1 s, 4.5 s and 6.5 s, so the
                // first print falls inside the countdown.
                string output = player.Run(PlayerRun.ToRace("san_francisco_01").Replace("seconds 4.5", "hold up;seconds 1;screen;seconds 3.5;screen;seconds 2;screen"));
                string[] screens = output.Split("[scene san_francisco_01]");
                // The piece after the first race header is the countdown print; it has no speed
                // label yet.
                Assert.Contains("Countdown: [3-2-1]", screens[1]);
                Assert.DoesNotContain("Speed:", screens[1]);
                List<int> speeds = Values(output, "Speed");
                // Exactly two speeds come from the two prints after the countdown, and the later
                // one is higher.
                Assert.True(speeds.Count == 2 && speeds[1] > speeds[0], output);
            }
        }

        [Fact]
        public void TheCarAcceleratesBrakesAndSlowsOnTheDirt()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // After 14 s of acceleration, right for 2 s leaves the road, then the accelerator
                // is released.
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 14;screen;hold right;seconds 2;release right;seconds 4;screen;release up;seconds 2;screen"));
                List<int> speeds = Values(output, "Speed");
                // Each drop must exceed 20: first off the road, then on letting go of the
                // accelerator.
                Assert.True(speeds[0] > 100 && speeds[1] < speeds[0] - 20 && speeds[2] < speeds[1] - 20, output);
            }
        }

        [Fact]
        public void NitroUsesAreCountedAndBoostTheCar()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Four nitro presses: the first is before the second print, the last well after
                // the uses run out.
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 12;screen;press y;seconds 1;screen;seconds 2.5;press y;seconds 3.5;press y;seconds 3.5;press y;seconds 1;screen"));
                List<int> speeds = Values(output, "Speed");
                // Three uses at the start, two after one boost, none at the end.
                Assert.Equal(new[] { 3, 2, 0 }, Values(output, "Nitro"));
                // One second of boost must add more than 20 to the speed.
                Assert.True(speeds[1] > speeds[0] + 20, output);
            }
        }

        [Fact]
        public void RunningDryEndsTheRaceOutOfFuelCommitsTheProfileAndLeadsOnToTheMap()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Out of fuel, the arrows pick Retry, then Map; Return presses it.
                string output = player.Run(Race("san_francisco_01", "hold up;" + Repeat("press left", 8) + ";" + Repeat("seconds 10;screen", 7)
                    + ";press right;seconds 0.2;press right;seconds 0.2;press enter;seconds 2;screen"));
                List<int> fuel = Values(output, "Fuel");
                // Only the first and last fuel values are checked: above 50 at the start, 0 at the
                // end.
                Assert.True(fuel.First() > 50 && fuel.Last() == 0, string.Join(",", fuel));
                Assert.Contains("[DoctorAudio] Playing sfx_ui_outoffuel", output);
                Assert.Contains("OutOfFuel: OUT OF FUEL", output);
                Assert.Contains("Retry: RETRY", output);
                Assert.Contains("[scene map]", output);
                Assert.Contains("[Analytics] RaceFailed", output);
                // A failed race still adds its time to the saved total.
                Assert.True(Saved(player).UserProfile.TotalRaceTime > 40f);
            }
        }

        [Fact]
        public void CoinsFuelAndNitroPickupsAreTaken()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // The free lane with the nudges, for 40 s of prints.
                string output = player.Run(Race("san_francisco_01", PassingLane(40)));
                List<int> fuel = Values(output, "Fuel");
                Assert.Contains("[DoctorAudio] Playing sfx_ui_getcoin", output);
                // Four nitro uses at some point means one pickup on top of the three.
                Assert.Contains(4, Values(output, "Nitro"));
                // Fuel rising between two prints means a pickup was taken.
                Assert.True(fuel.Zip(fuel.Skip(1), (a, b) => b > a).Any(up => up), output);
            }
        }

        [Fact]
        public void HittingAConeOrARivalCostsSpeed()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Fifteen lefts, then a further left with ten prints 0.25 s apart, fourteen times,
                // so the car meets what lies on that side.
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 3;" + Repeat("press left", 15) + ";" + Repeat("press left;" + Repeat("seconds 0.25;screen", 10), 14)));
                List<int> speeds = Values(output, "Speed");
                // The largest fall between consecutive prints must exceed 15.
                Assert.True(speeds.Zip(speeds.Skip(1), (a, b) => a - b).Max() > 15, output);
            }
        }

        [Fact]
        public void OvertakingTheRivalsMovesThePlayerUpTheOrder()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // The leading screen reads the grid place before any passing.
                string output = player.Run(Race("san_francisco_01", "screen;" + PassingLane(40)));
                List<int> positions = Values(output, "Position");
                Assert.Equal(6, positions[0]);
                Assert.True(positions.Min() <= 4, output);
                // RD is the suffix for third place.
                Assert.Contains("PositionSuffix: RD", output);
            }
        }

        [Fact]
        public void TheHudShowsLapsLapTimesAndSpeedInTheChosenUnit()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // The speed unit is set in the profile before the run.
                Prepare(player, p => p.ChangeFavoriteSpeedUnity(SpeedConverterUtils.SpeedUnity.KilometersPerHour));
                string output = player.Run(Race("san_francisco_01", PassingLane(45)));
                Assert.Contains("SpeedUnit: km/h", output);
                List<string> screens = output.Split("[scene san_francisco_01]").ToList();
                // The first print on the second lap. Index 0 holds the output before the race's
                // first header, so a found index must be above 1 to have a print before it.
                int second = screens.FindIndex(screen => screen.Contains("Lap: 2/2"));
                Assert.True(second > 1 && screens[second].Contains("LastLapSec") && screens[second].Contains("BestLapSec"), output);
                // Lap times appear only once a lap is done: the print before lacks them.
                Assert.DoesNotContain("LastLapSec", screens[second - 1]);
                // More than ten distinct whole seconds means the race clock kept running.
                Assert.True(Values(output, "TimeSec").Distinct().Count() > 10, output);
            }
        }

        [Fact]
        public void TheCoDriverSaysWhenTheNitroIsGone()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Six presses with three uses, so the later presses find the nitro gone.
                string output = player.Run(Race("san_francisco_01", "hold up;" + Repeat("press y;seconds 1;screen;seconds 3.5", 6)));
                Assert.Contains("Out of nitro!", output);
            }
        }

        [Fact]
        public void TheFinishScoresTheRaceAndTheNextStartHoldsTheResult()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", PassingLane(65) + ";screen"));
                // PlayerPosition is one digit, 1 to 6.
                Match finish = Regex.Match(output, @"FirstRaceCompleted \{RaceId=san_francisco_01, PlayerPosition=(\d)");
                Assert.True(finish.Success, output);
                int position = int.Parse(finish.Groups[1].Value);
                Assert.Contains("ResultPosition: " + position, output);
                PlayerRace race = SavedRace(player, "san_francisco_01");
                Assert.Equal(position, race.BestPosition);
                Assert.True(race.BestTime > 40);
                // Tokens by place: 1st 10, 3rd 6, 6th 0; the floor at 0 only guards larger places.
                Assert.Equal(Math.Max(0, 10 - (position - 1) * 2), race.TokensCollected);
                // Prepare won no race, so the saved total is this race's tokens, coins and fuel
                // alone.
                Assert.Equal(race.TokensCollected + race.CoinsCollected + race.FuelRemaining, Saved(player).UserProfile.NumberOfTokens);
            }
        }

        [Fact]
        public void PauseStopsTheRaceAndResumeCountsDownFirst()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Escape pauses after 6 s. After the second Escape, the print taken 1 s in falls
                // in the resume countdown, and one 3 s later is back in the race.
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 6;press esc;seconds 3;screen;press esc;seconds 1;screen;seconds 3;screen"));
                string[] screens = output.Split("[scene san_francisco_01]");
                List<int> speeds = Values(output, "Speed");
                Assert.Contains("Title: PAUSE", screens[1]);
                Assert.Contains("Countdown: [3-2-1_fast]", screens[2]);
                Assert.DoesNotContain("Title: PAUSE", screens[2]);
                // Paused and counting down the speed holds; after the countdown it rises.
                Assert.True(speeds[0] == speeds[1] && speeds[2] > speeds[1], output);
            }
        }

        [Fact]
        public void ThePauseMenuSwitchesSoundAndEffectsAndItsControlsScreenPicksTheScheme()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                try
                {
                    GameManager game = InProcess(player, "san_francisco_01");
                    // Paused: down to Sound, left (off), down to Effects, left, down to Controls, Return; right twice picks the
                    // first auto-accelerating scheme; Escape goes back to the menu, Escape again resumes after the countdown.
                    Play("press esc;seconds 0.2;" + Repeat("press down;seconds 0.2;press left;seconds 0.2", 2) + ";press down;seconds 0.2;press enter;seconds 0.2;"
                        + "press right;seconds 0.2;press right;seconds 0.2;press esc;seconds 0.2");
                    Assert.Contains("Title: PAUSE", Program.Screen());
                    Play("press esc;seconds 4");
                    // Read after the resume countdown and compared 2 s later, to show the car runs
                    // again.
                    float speed = game.GetCarSpeed();
                    Play("seconds 2");
                    Assert.True(speed > 0f && game.GetCarSpeed() > speed);
                    UserProfile profile = UserProfilePersistence.Instance.UserProfile;
                    // Both the sound and effects rows were turned off.
                    Assert.False(profile.MusicOn || profile.SFXOn);
                    Assert.Equal(EInputType.AutoAccelerate1, profile.InputType);
                }
                finally
                {
                    EndInProcess();
                }
            }
        }

        [Fact]
        public void RetryAndQuitAskFirst()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Paused, the fourth row is Retry and the fifth Quit; Return asks, Return says yes and Escape no.
                string output = player.Run(Race("san_francisco_01", "seconds 1;press esc;seconds 0.2;" + Repeat("press down;seconds 0.2", 4) + ";press enter;seconds 0.2;screen;press enter;seconds 5;"
                    + "press esc;seconds 0.2;" + Repeat("press down;seconds 0.2", 5) + ";press enter;seconds 0.2;press esc;seconds 0.2;screen;press enter;seconds 0.2;press enter;seconds 1;screen"));
                Assert.Contains("Title: RETRY", output);
                // Two loads: the start, and the retry that reloaded the race.
                Assert.Equal(2, Regex.Matches(output, @"Scene loaded: san_francisco_01").Count);
                Assert.Contains("[Analytics] RaceFailed", output);
                // The last race print still shows the pause menu, because Escape declined the
                // quit; the second Return answers yes.
                Assert.Contains("Title: PAUSE", output.Substring(output.LastIndexOf("[scene san_francisco_01]")));
                Assert.Contains("[scene map]", output);
            }
        }

        [Fact]
        public void RetroModeAndTheClassicTunePlayInTheRace()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // Both settings come through the profile's own calls before the run.
                Prepare(player, p => { p.SetPixelCameraEnabled(true); p.SetClassicTuneOn(true); });
                string output = player.Run(Race("san_francisco_01", "seconds 1"));
                Assert.Contains("[CameraModeController] Retro pixel camera on", output);
                Assert.Contains("[AudioManager] Music: classic_tune", output);
            }
        }

        [Fact]
        public void TheTutorialDrainsTheTankForTheFuelPickupAndIsMarkedPlayed()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("tutorial_01", "hold up;" + Repeat("seconds 2;screen", 22)));
                List<int> fuel = Values(output, "Fuel");
                // The tutorial sets the tank to 30, the same 0.3 that TutorialSetLowFuel gives in
                // the tank test.
                int low = fuel.IndexOf(30);
                // A later print back at 100 means the fuel pickup was taken.
                Assert.True(low > 0 && fuel.Skip(low).Contains(100), output);
                Assert.Contains("FirstRaceCompleted", output);
                Assert.DoesNotContain("EasterEggHeart", output);
                UserProfile profile = Saved(player).UserProfile;
                Assert.True(profile.HasPlayedTutorial);
                // The tutorial is marked played but adds nothing to the race count.
                Assert.Equal(0, profile.TotalRaceCount);
            }
        }

        [Fact]
        public void SanFrancisco1ShowsTheHeartAndPressingItLoadsTheHiddenScene()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // The hidden scene is opened by calling its loader directly.
                string output = player.Run(Race("san_francisco_01", "screen;call LoadingAssist.LoadBarryEasterEgg;seconds 1;screen"));
                Assert.Contains("EasterEggHeart: <3", output);
                Assert.Contains("[scene easter_egg]", output);
            }
        }

        [Fact]
        public void TheBoardShowsTheCoinsThatWereCredited()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // Two lanes left before the line: the car rolls on over a coin after it.
                string output = player.Run(Race("tutorial_01", "hold up;seconds 28;press left;press left;seconds 8;press enter;seconds 4;screen"));
                // Exactly one Coins label is printed, and it matches the coins saved for the race.
                Assert.Equal(SavedRace(player, "tutorial_01").CoinsCollected, Values(output, "Coins").Single());
            }
        }

        // ------------------------------------------------------------------------------------ rules

        [Fact]
        public void ALapCountsAtTheLineAndTheRaceEndsAfterTheLastOne()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                try
                {
                    GameManager game = InProcess(player, "san_francisco_01");
                    CurvePosition car = game.PlayerCar.Evaluator;
                    // Half a lap is still the first lap.
                    Drive(game, 0.5f);
                    Assert.Equal(1, car.CurrentLap);
                    // 0.5 + 0.6 = 1.1 laps: the line was crossed once.
                    Drive(game, 0.6f);
                    Assert.Equal(2, car.CurrentLap);
                    Assert.Contains("Lap: 2/2", Program.Screen());
                    Assert.True(game.PlayerCar.LapTimes.LastLapTime > 0f && !game.HasGameFinished);
                    // 1.6 laps: not finished.
                    Drive(game, 0.5f);
                    Assert.False(game.HasGameFinished);
                    // 2.1 laps: the second line crossing ends the two-lap race.
                    Drive(game, 0.5f);
                    Assert.True(game.HasGameFinished);
                    // The label stays at 2/2 rather than counting a third lap.
                    Assert.Contains("Lap: 2/2", Program.Screen());
                }
                finally
                {
                    EndInProcess();
                }
            }
        }

        [Fact]
        public void PassingACarTakesItsPlaceBeingPassedGivesItBackAndTheFinishFreezesTheOrder()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                try
                {
                    GameManager game = InProcess(player, "san_francisco_01");
                    List<int> reported = new List<int>();
                    int overtakes = 0;
                    game.onPlayerChangePosition += reported.Add;
                    game.OnOvertake += () => overtakes++;
                    // 0.3 laps spread over 10 frames lets each of the five passes register on its
                    // own.
                    Drive(game, 0.3f, 10);
                    Assert.Equal(1, game.PlayerPosition);
                    Assert.Equal(new[] { 5, 4, 3, 2, 1 }, reported);
                    Assert.Equal(5, overtakes);
                    Assert.Contains("Position: 1", Program.Screen());
                    // 0.4 back from 0.3 puts the car behind everyone. Each rival that passes
                    // reports a place, but overtakes stays at 5, since only passing counts.
                    Drive(game, -0.4f, 10);
                    Assert.Equal(6, game.PlayerPosition);
                    Assert.Equal(new[] { 5, 4, 3, 2, 1, 2, 3, 4, 5, 6 }, reported);
                    Assert.Equal(5, overtakes);
                    // -0.1 + 2.2 + 0.3 = 2.4 laps, past the finish.
                    Drive(game, 2.2f);
                    Drive(game, 0.3f);
                    int end = game.PlayerPosition;
                    // Ten more frames must not change the place taken at the line.
                    Program.RunFrames(10);
                    Assert.True(game.HasGameFinished && end > 1);
                    Assert.Equal(end, game.PlayerPosition);
                    Assert.Equal(end, game.EndPlayerPosition);
                }
                finally
                {
                    EndInProcess();
                }
            }
        }

        [Fact]
        public void TheTrackDropsAClosingPointTheTrackAheadIsCentredOnTheCarAForcedPlaceHoldsAndALongFrameKeepsTheSteering()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                // The circuit with a last point back on the first, in a folder searched before the game's.
                string root = Resources.Root;
                string changed = Path.Combine(player.SaveDir, "data");
                Directory.CreateDirectory(Path.Combine(changed, "LevelData"));
                string spline = File.ReadAllText(Path.Combine(root, "LevelData", "circuit_spline.json"));
                // The extra point is put before the closing bracket of the copied point list.
                File.WriteAllText(Path.Combine(changed, "LevelData", "circuit_spline.json"), spline.Insert(spline.LastIndexOf(']'), ", {\"name\": \"p10\", \"localPosition\": {\"x\": 32, \"y\": 0, \"z\": -20}}"));
                // Both folders, joined by the platform's path separator, the changed copy first.
                Resources.Root = changed + Path.PathSeparator + root;
                try
                {
                    GameManager game = InProcess(player, "san_francisco_01");
                    Transform points = RRApplication.Instance.Spline.SplineObject;
                    // The ninth point stays, the added tenth is dropped.
                    Assert.True(points.Find("p09") != null && points.Find("p10") == null);
                    // The sampled points are relative to the sampler's object: put where the car is, the nearest is at it.
                    CurveSampler sampler = game.PlayerCar.Evaluator.GetComponent<CurveSampler>();
                    // Percent 0 is where the car sits.
                    sampler.transform.position = game.PlayerCar.Evaluator.GetPointAtCurvePercentOffset(0f);
                    sampler.Sample();
                    Assert.True(sampler.CurrentRelativeEvaluation.Min(p => p.magnitude) < 0.1f);
                    game.PlayerCar.Evaluator.ForcePercent(0.5f);
                    Program.RunFrames(2);
                    // Held within 3 decimals two frames after it is forced.
                    Assert.Equal(0.5f, game.PlayerCar.Evaluator.CurrentPercent, 3);
                    // Steering right, then a frame longer than the steering filter's window.
                    Play("hold up;hold right;seconds 1");
                    float right = game.PlayerCar.LateralOffset;
                    // At 15 times speed one frame lasts much longer, enough to exceed the steering
                    // filter's window.
                    Time.timeScale = 15f;
                    Play("frames 1");
                    Time.timeScale = 1f;
                    // The car had moved right by more than 1, and the long frame does not pull it
                    // back.
                    Assert.True(right > 1f && game.PlayerCar.LateralOffset >= right);
                }
                finally
                {
                    // Restored even when an assert fails, with the search folder, the held arrow
                    // and the engine.
                    Time.timeScale = 1f;
                    Resources.Root = root;
                    Input.Release(KeyCode.RightArrow);
                    EndInProcess();
                }
            }
        }

        [Fact]
        public void NullCarAnimationsCompareDuplicateWeatherClipsGoAndTheCarListMatchesNoModelToAnotherPrefab()
        {
            ECarAnimation none = null;
            // A null value compares equal to null and unequal to a real animation on either side.
            Assert.True(none == null && none != ECarAnimation.SpinLeft && ECarAnimation.SpinLeft != none);

            RaceConditionsMapping mapping = UnityEngine.Object.Instantiate(Resources.Load<RaceConditionsMapping>("RaceConditionsMapping_asset"));
            // The private pair list is read by reflection, so it can be padded with copies.
            System.Collections.IList pairs = (System.Collections.IList)typeof(RaceConditionsMapping).GetField("m_pairList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mapping);
            // The second clip again, then the first: the first's copy lies after the second's.
            pairs.Add(pairs[1]);
            pairs.Add(pairs[0]);
            mapping.RemoveDuplicates();
            // Only the two copies go.
            Assert.Equal(4, pairs.Count);

            CarModelDataList cars = Resources.Load<CarModelDataList>("CarModelDataList_asset");
            // A prefab matching no model gives null.
            Assert.Null(cars.GetModelForPrefab(new GameObject("other")));
        }

        [Fact]
        public void TheTankDrainsWhileAcceleratingFasterWithNitroAndAPickupFillsIt()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                try
                {
                    GameManager game = InProcess(player, "san_francisco_01");
                    CarFuelTank tank = game.PlayerCar.FuelTank;
                    Play("seconds 5");
                    // During the 5 s countdown the tank stays full.
                    Assert.Equal(1f, tank.FuelLevelNormalized);
                    Play("hold up");
                    Play("seconds 5");
                    float accelerating = 1f - tank.FuelLevelNormalized;
                    // 5 s of acceleration uses 9 to 11% of the tank.
                    Assert.InRange(accelerating, 0.09f, 0.11f);
                    Play("press y");
                    float before = tank.FuelLevelNormalized;
                    Play("seconds 2.5");
                    // A boost drains 5 to 15% faster. With 0.10 used in 5 s, 2.5 s unboosted would
                    // use 0.05, and the check takes 0.0525 to 0.0575.
                    Assert.InRange(before - tank.FuelLevelNormalized, accelerating / 2f * 1.05f, accelerating / 2f * 1.15f);
                    game.PlayerCar.GetFuelPickup();
                    // A fuel pickup fills the tank to full.
                    Assert.Equal(1f, tank.FuelLevelNormalized);
                    game.PlayerCar.TutorialSetLowFuel();
                    Assert.Equal(0.3f, tank.FuelLevelNormalized, 3);
                }
                finally
                {
                    EndInProcess();
                }
            }
        }

        [Fact]
        public void ABoostUsesOneNitroForItsDurationAndPickupsAndUpgradesAddUses()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                try
                {
                    PlayerCar car = InProcess(player, "san_francisco_01").PlayerCar;
                    int failed = 0;
                    car.OnNitroFail += () => failed++;
                    Assert.Equal(3, car.PropertyManager.RemainingNitroUses);
                    Play("press y");
                    // A second press during the boost neither stacks nor uses another.
                    Play("press y");
                    Assert.True(car.IsNitroOn);
                    Assert.Equal(2, car.PropertyManager.RemainingNitroUses);
                    Play("seconds 3");
                    Assert.False(car.IsNitroOn);
                    // Each boost outlasts its 3.1 s wait, so two more presses use the last two
                    // uses.
                    Play("press y;seconds 3.1");
                    Play("press y;seconds 3.1");
                    // The press with no use left fails, counted once.
                    Play("press y");
                    Assert.Equal(0, car.PropertyManager.RemainingNitroUses);
                    Assert.Equal(1, failed);
                    car.GetNitroPickup();
                    // A pickup after running out shows one use again.
                    Assert.Contains("Nitro: 1", Program.Screen());
                }
                finally
                {
                    EndInProcess();
                }
                BaseCarPropertyManager upgraded = new BaseCarPropertyManager();
                // One value for each upgrade type, all zero, except a NitroUses value of 1.
                List<float> values = Enumerable.Repeat(0f, Enum.GetValues(typeof(UpgradeType)).Length).ToList();
                values[(int)UpgradeType.NitroUses] = 1f;
                upgraded.SetUpgradeValues(values);
                upgraded.NitroData = ScriptableObject.CreateInstance<NitroEngineData>();
                // That car reports 4 uses.
                Assert.Equal(4, upgraded.RemainingNitroUses);
            }
        }

        [Fact]
        public void TheScoreIsThePrizeForThePlaceCoinsAndFuelAndOnlyABetterOneIsKept()
        {
            using (PlayerRun player = new PlayerRun())
            {
                // The bonus city open, its popup seen.
                Prepare(player, p => p.AddPlayerCityToUserProfile(new com.branevia.retroracers.model.item.player.city.PlayerCity(
                    GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.city.City>("california_death_valley")) { IsBonusAndSeenPopup = true }));
                try
                {
                    GameManager game = InProcess(player, "san_francisco_01");
                    Drive(game, 0.3f, 10);
                    // 0.3 + 0.9 + 0.9 = 2.1 laps, in first place.
                    Drive(game, 0.9f, 10);
                    Drive(game, 0.9f);
                    Assert.Equal(1, game.EndPlayerPosition);
                    Assert.Equal(10, game.PrizeEarnedByPosition);
                    // Fuel scores the tank level times 10 rounded up: at 0.83 that is 9.
                    Assert.Equal(Mathf.CeilToInt(game.PlayerCar.FuelTank.FuelLevelNormalized * 10), game.RemainingFuel);
                    Assert.True(game.HasNewScoreRecord && game.HasNewTimeRecord);
                    PlayerRace best = SavedRace(player, "san_francisco_01");
                    // What the save keeps for this race: first place, 10 tokens, no coins, that
                    // fuel.
                    Assert.Equal(new[] { 1, 10, 0, game.RemainingFuel }, new[] { best.BestPosition, best.TokensCollected, best.CoinsCollected, best.FuelRemaining });

                    // RETRY goes from the boards back to the start of the race, which is then a
                    // new game manager.
                    Play(RETRY);
                    game = RRApplication.Instance.Game;
                    Drive(game, 1.1f);
                    // Two single-frame jumps of 1.1 laps finish the race in fifth.
                    Drive(game, 1.1f);
                    Assert.Equal(5, game.EndPlayerPosition);
                    // Fifth gets 10 - 4 * 2 = 2.
                    Assert.Equal(2, game.PrizeEarnedByPosition);
                    Assert.False(game.HasNewScoreRecord);
                    // New points minus the kept best: with 9 fuel both times, (2 + 9) - (10 + 9) =
                    // -8.
                    Assert.Equal(2 + game.RemainingFuel - 10 - best.FuelRemaining, game.PointsDiff);
                    PlayerRace kept = SavedRace(player, "san_francisco_01");
                    // The better first result is kept; only the race count rises to 2.
                    Assert.Equal(new[] { 1, 10, best.FuelRemaining, 2 }, new[] { kept.BestPosition, kept.TokensCollected, kept.FuelRemaining, kept.TimesRaced });

                    // InProcess resets on its own, so the next race can start without
                    // EndInProcess.
                    game = InProcess(player, "death_valley_01");
                    Drive(game, 0.3f, 10);
                    Drive(game, 0.9f);
                    // First place in this race gets 20.
                    Assert.Equal(20, game.PrizeEarnedByPosition);
                    Assert.Equal(0, game.RemainingFuel);
                }
                finally
                {
                    EndInProcess();
                }
            }
        }
    }
}
