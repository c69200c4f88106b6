/*
 * Asks the OS for a free loopback port by binding port 0 and then releasing it, copies the game's
 * GoogleCloudSettings into a new temporary folder with AppAddress pointing at that port, and
 * starts the server DLL on the port with that settings file. The constructor blocks until the
 * server's first output line reports it is listening. Dispose kills the process, waits for it to
 * exit and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace Game.Tests
{
    /// <summary>
    /// Starts the leaderboard server stand-in on a free port with times kept in memory, and a data
    /// folder (GameResources, for GAME_RESOURCES) whose GoogleCloudSettings points the game at it.
    /// </summary>
    public sealed class LeaderboardServerRun : IDisposable
    {
        private readonly Process m_process;
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "game-test-lb-" + Guid.NewGuid().ToString("N"));

        public readonly string Address;

        public LeaderboardServerRun()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";

            string gameData = Path.Combine(AppContext.BaseDirectory, "Resources");
            JsonNode settings = JsonNode.Parse(File.ReadAllText(Path.Combine(gameData, "GoogleCloudSettings.json")));
            settings["AppAddress"] = Address;
            Directory.CreateDirectory(m_folder);
            File.WriteAllText(Path.Combine(m_folder, "GoogleCloudSettings.json"), settings.ToJsonString());
            // The temporary folder is listed before the game's Resources, joined by the platform's
            // path separator.
            GameResources = m_folder + Path.PathSeparator + gameData;

            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "LeaderboardServer.dll") + "\" " + port)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            info.Environment["LEADERBOARD_SETTINGS"] = Path.Combine(m_folder, "GoogleCloudSettings.json");
            m_process = Process.Start(info);
            // Blocks until the server writes its first line; a null line means the output closed
            // without one.
            string line = m_process.StandardOutput.ReadLine();
            if (line == null || !line.Contains("Listening"))
            {
                throw new InvalidOperationException("leaderboard server did not start: " + line);
            }
        }

        public string GameResources { get; private set; }

        public void Dispose()
        {
            // The process is waited on before its settings folder is deleted.
            m_process.Kill();
            m_process.WaitForExit();
            m_process.Dispose();
            Directory.Delete(m_folder, true);
        }
    }
}
