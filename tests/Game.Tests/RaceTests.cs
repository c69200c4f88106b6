using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.branevia.retroracers.model.item.player.race;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race scene from the player's start (title, then a race, then the keys), and the rules it rests on.</summary>
    public class RaceTests
    {
        /// <summary>Title, then the race through the scene handler, then the countdown (its 3.1 s and the loading).</summary>
        private static string Race(string p_raceId, string p_commands)
        {
            return "seconds 2;call LoadingAssist.GoToRace " + p_raceId + ";seconds 4.5;" + p_commands;
        }

        private static string Repeat(string p_commands, int p_times)
        {
            return string.Join(";", Enumerable.Repeat(p_commands, p_times));
        }

        /// <summary>Accelerating, out to the free outer lane right of the rivals, a nudge left now and then against the curves.</summary>
        private static string PassingLane(int p_seconds)
        {
            return "hold up;seconds 3;" + Repeat("press right", 8) + ";" + Repeat("press left;seconds 2.5;screen", p_seconds * 2 / 5);
        }

        /// <summary>The profile the player will load, changed through the game's own calls (the player's car is the cruiser).</summary>
        private static void Prepare(PlayerRun p_player, Action<UserProfilePersistence> p_change = null)
        {
            UserProfilePersistence profile = Saved(p_player);
            profile.SetLastChosenCar("cruiser");
            if (p_change != null)
            {
                p_change(profile);
            }
            profile.CommitProfile();
        }

        /// <summary>The profile as the player's save folder holds it.</summary>
        private static UserProfilePersistence Saved(PlayerRun p_player)
        {
            Application.persistentDataPath = p_player.SaveDir;
            PlayerPrefs.Reload();
            UserProfilePersistence.Instance.Load();
            return UserProfilePersistence.Instance;
        }

        private static PlayerRace SavedRace(PlayerRun p_player, string p_raceId)
        {
            return Saved(p_player).UserProfile.Races.First(r => r.BaseGameItemId == p_raceId);
        }

        /// <summary>The values a label showed on each screen print, in order.</summary>
        private static List<int> Values(string p_output, string p_label)
        {
            return Regex.Matches(p_output, "^" + p_label + @": (\d+)", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        // ------------------------------------------------------------------------------------ jobs

        [Fact]
        public void G1_TheRaceLoadsItsLevelBakesTheTrackAndPutsTheRivalsOnTheGrid()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "screen"));
                Assert.Contains("[scene game]", output);
                Assert.Contains("[AudioManager] Music: race_theme", output);
                Assert.Contains("Lap: 1/2", output);
                Assert.Contains("Position: 6", output);
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void G2_TheCountdownRunsBeforeTheCarMoves()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run("seconds 2;call LoadingAssist.GoToRace san_francisco_01;hold up;seconds 1;screen;seconds 3.5;screen;seconds 2;screen");
                string[] screens = output.Split("[scene game]");
                Assert.Contains("Countdown: [3-2-1]", screens[1]);
                Assert.DoesNotContain("Speed:", screens[1]);
                List<int> speeds = Values(output, "Speed");
                Assert.True(speeds.Count == 2 && speeds[1] > speeds[0], output);
            }
        }

        [Fact]
        public void G3_TheCarAcceleratesBrakesAndSlowsOnTheDirt()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 14;screen;hold right;seconds 2;release right;seconds 4;screen;release up;seconds 2;screen"));
                List<int> speeds = Values(output, "Speed");
                Assert.True(speeds[0] > 100 && speeds[1] < speeds[0] - 20 && speeds[2] < speeds[1] - 20, output);
            }
        }

        [Fact]
        public void G4_NitroUsesAreCountedAndBoostTheCar()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 12;screen;press y;seconds 1;screen;seconds 2.5;press y;seconds 3.5;press y;seconds 3.5;press y;seconds 1;screen"));
                List<int> speeds = Values(output, "Speed");
                Assert.Equal(new[] { 3, 2, 0 }, Values(output, "Nitro"));
                Assert.True(speeds[1] > speeds[0] + 20, output);
            }
        }

        [Fact]
        public void G5_RunningDryEndsTheRaceOutOfFuelAndCommitsTheProfile()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "hold up;" + Repeat("press left", 8) + ";" + Repeat("seconds 10;screen", 7)));
                List<int> fuel = Values(output, "Fuel");
                Assert.Equal(fuel.OrderByDescending(f => f), fuel);
                Assert.Equal(0, fuel.Last());
                Assert.Contains("[DoctorAudio] Playing sfx_ui_outoffuel", output);
                Assert.Contains("OutOfFuel: OUT OF FUEL", output);
                Assert.Contains("[Analytics] RaceFailed", output);
                Assert.True(Saved(player).UserProfile.TotalRaceTime > 40f);
            }
        }

        [Fact]
        public void G6_CoinsFuelAndNitroPickupsAreTaken()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", PassingLane(40)));
                List<int> fuel = Values(output, "Fuel");
                Assert.Contains("[DoctorAudio] Playing sfx_ui_getcoin", output);
                Assert.Contains(4, Values(output, "Nitro"));
                Assert.True(fuel.Zip(fuel.Skip(1), (a, b) => b > a).Any(up => up), output);
            }
        }

        [Fact]
        public void G7_HittingAConeOrARivalCostsSpeed()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 3;" + Repeat("press left", 15) + ";" + Repeat("press left;" + Repeat("seconds 0.25;screen", 10), 14)));
                List<int> speeds = Values(output, "Speed");
                Assert.True(speeds.Zip(speeds.Skip(1), (a, b) => a - b).Max() > 15, output);
            }
        }

        [Fact]
        public void G8_OvertakingTheRivalsMovesThePlayerUpTheOrder()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "screen;" + PassingLane(40)));
                List<int> positions = Values(output, "Position");
                Assert.Equal(6, positions[0]);
                Assert.True(positions.Min() <= 4, output);
                Assert.Contains("PositionSuffix: RD", output);
            }
        }

        [Fact]
        public void G9_TheHudShowsLapsLapTimesAndSpeedInTheChosenUnit()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, p => p.ChangeFavoriteSpeedUnity(SpeedConverterUtils.SpeedUnity.KilometersPerHour));
                string output = player.Run(Race("san_francisco_01", PassingLane(45)));
                Assert.Contains("SpeedUnit: km/h", output);
                List<string> screens = output.Split("[scene game]").ToList();
                int second = screens.FindIndex(screen => screen.Contains("Lap: 2/2"));
                Assert.True(second > 1 && screens[second].Contains("LastLapSec") && screens[second].Contains("BestLapSec"), output);
                Assert.DoesNotContain("LastLapSec", screens[second - 1]);
                Assert.True(Values(output, "TimeSec").Distinct().Count() > 10, output);
            }
        }

        [Fact]
        public void G10_TheCoDriverSaysWhenTheNitroIsGone()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "hold up;" + Repeat("press y;seconds 1;screen;seconds 3.5", 6)));
                Assert.Contains("Out of nitro!", output);
            }
        }

        [Fact]
        public void G11_TheFinishScoresTheRaceAndTheNextStartHoldsTheResult()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", PassingLane(65) + ";screen"));
                Match finish = Regex.Match(output, @"FirstRaceCompleted \{RaceId=san_francisco_01, PlayerPosition=(\d)");
                Assert.True(finish.Success, output);
                int position = int.Parse(finish.Groups[1].Value);
                Assert.Contains("ResultPosition: " + position, output);
                PlayerRace race = SavedRace(player, "san_francisco_01");
                Assert.Equal(position, race.BestPosition);
                Assert.True(race.BestTime > 40);
                Assert.Equal(Math.Max(0, 10 - (position - 1) * 2), race.TokensCollected);
                Assert.Equal(race.TokensCollected + race.CoinsCollected + race.FuelRemaining, Saved(player).UserProfile.NumberOfTokens);
            }
        }

        [Fact]
        public void G12_PauseStopsTheRaceAndResumeCountsDownFirst()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "hold up;seconds 6;press esc;seconds 3;screen;press esc;seconds 1;screen;seconds 3;screen"));
                string[] screens = output.Split("[scene game]");
                List<int> speeds = Values(output, "Speed");
                Assert.Contains("Title: PAUSE", screens[1]);
                Assert.Contains("Countdown: [3-2-1_fast]", screens[2]);
                Assert.DoesNotContain("Title: PAUSE", screens[2]);
                Assert.True(speeds[0] == speeds[1] && speeds[2] > speeds[1], output);
            }
        }

        [Fact]
        public void G12_ThePauseMenuSwitchesSoundAndControls()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "press esc;call PauseView.OnToggleSoundOff;call PauseView.OnToggleEffectsOff;call PauseView.OnControlsClick;"
                    + "call InputSelectionView.SaveInputType AutoAccelerate1;call PauseView.OnResumeClick;seconds 5;screen;seconds 3;screen;seconds 70"));
                List<int> speeds = Values(output, "Speed");
                Assert.True(speeds[1] > speeds[0] && speeds[0] > 0, output);
                UserProfile profile = Saved(player).UserProfile;
                Assert.False(profile.MusicOn);
                Assert.False(profile.SFXOn);
                Assert.Equal(EInputType.AutoAccelerate1, profile.InputType);
            }
        }

        [Fact]
        public void G13_RetryAndQuitAskFirst()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("san_francisco_01", "seconds 1;press esc;call PauseView.OnRetryClick;frames 2;screen;press enter;seconds 5;"
                    + "press esc;call PauseView.OnQuitClick;frames 2;press esc;frames 2;screen;call PauseView.OnQuitClick;frames 2;press enter;seconds 1;screen"));
                Assert.Contains("Title: RETRY", output);
                Assert.Equal(2, Regex.Matches(output, @"Scene loaded: game").Count);
                Assert.Contains("[Analytics] RaceFailed", output);
                Assert.Contains("Title: PAUSE", output.Substring(output.LastIndexOf("[scene game]")));
                Assert.Contains("[scene map]", output);
            }
        }

        [Fact]
        public void G19_RetroModeAndTheClassicTunePlayInTheRace()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player, p => { p.SetPixelCameraEnabled(true); p.SetClassicTuneOn(true); });
                string output = player.Run(Race("san_francisco_01", "seconds 1"));
                Assert.Contains("[CameraModeController] Retro pixel camera on", output);
                Assert.Contains("[AudioManager] Music: classic_tune", output);
            }
        }

        [Fact]
        public void G20_TheTutorialDrainsTheTankForTheFuelPickupAndIsMarkedPlayed()
        {
            using (PlayerRun player = new PlayerRun())
            {
                Prepare(player);
                string output = player.Run(Race("tutorial_01", "hold up;" + Repeat("seconds 2;screen", 22)));
                List<int> fuel = Values(output, "Fuel");
                int low = fuel.IndexOf(30);
                Assert.True(low > 0 && fuel.Skip(low).Contains(100), output);
                Assert.Contains("FirstRaceCompleted", output);
                UserProfile profile = Saved(player).UserProfile;
                Assert.True(profile.HasPlayedTutorial);
                Assert.Equal(0, profile.TotalRaceCount);
            }
        }
    }
}
