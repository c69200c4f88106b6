using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Game.Tests
{
    /// <summary>Runs the player program as a person would: a fresh process, typed commands, its own save folder.</summary>
    public sealed class PlayerRun : IDisposable
    {
        public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// For a title scene run in this process: its startup (sign-in, then a profile load that may finish
        /// frames later) counts as done, as on a later visit; the in-process tests load the profile themselves.
        /// </summary>
        public static void SkipStartup()
        {
            typeof(SplashScreenManager).GetField("m_played", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        }

        /// <summary>
        /// From the title to a race of the free cup as a player goes, the map's popups already seen: Return
        /// on the title, the arrows to the race's city (the map opens on San Francisco), Return, the arrows
        /// to its card (the first arrow picks the first card, the open race the card row starts on may be another), Return, Return on the car; then the loading and the countdown.
        /// </summary>
        public static string ToRace(string p_raceId)
        {
            string city = p_raceId.StartsWith("tutorial") ? "press down;seconds 0.2;" : p_raceId.StartsWith("death_valley") ? "press down;seconds 0.2;press right;seconds 0.2;" : "";
            string card = string.Concat(Enumerable.Repeat("press right;seconds 0.2;", p_raceId.StartsWith("san_francisco") ? p_raceId[p_raceId.Length - 1] - '0' : 0));
            return "seconds 2;press enter;seconds 3;" + city + "press enter;seconds 1;" + card + "press enter;seconds 1;press enter;seconds 4.5";
        }

        public string Run(string p_commands, string p_language = null, string p_resources = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory
            };
            info.Environment["GAME_SAVE_DIR"] = SaveDir;
            if (p_language != null)
            {
                info.Environment["GAME_LANGUAGE"] = p_language;
            }
            if (p_resources != null)
            {
                info.Environment["GAME_RESOURCES"] = p_resources;
            }
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Write(p_commands.Replace(";", "\n") + "\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                }
                return output;
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(SaveDir))
            {
                Directory.Delete(SaveDir, true);
            }
        }
    }
}
