/*
 * Stand-in for the game's leaderboard web server (the hcapi calls of src/Branevia/hcapi): a small
 * HTTP server on 127.0.0.1 that keeps the race times it is sent and answers queries from them.
 *   LeaderboardServer [port] [data folder] [settings file]
 * Each argument may instead come from LEADERBOARD_PORT, LEADERBOARD_DATA, LEADERBOARD_SETTINGS.
 * The settings file is the game's GoogleCloudSettings.json data file (default: the copy beside this
 * program); its AppSecret checks the request hashes and its AppAddress gives the default port.
 * Times are kept in <data folder>/scores.json, or in memory when no folder is given.
 * Calls (POST, url-encoded form), answered {"success":bool,"error":{"id","message"},"data":...}:
 *   /leaderboard/setscore  fbid, token, track, time (ms), car, platform, hash
 *                          keeps the player's best (lowest) time on the track
 *   /leaderboard/getscore  fbid, token, track, ids (comma-separated), hash
 *                          data {"list":[{"id","position","time","car"}]}: the asked players who have
 *                          a time on the track, fastest first, positions ranked among them
 * hash = HMAC-SHA256 keyed with AppSecret of the other fields in the order above joined by '|',
 * lower-case hex (as the game's HashProvider builds it).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LeaderboardServer;

public static class Program
{
    private static readonly string[] SET_FIELDS = { "fbid", "token", "track", "time", "car", "platform" };
    private static readonly string[] GET_FIELDS = { "fbid", "token", "track", "ids" };

    private class Score
    {
        public long time { get; set; }
        public string car { get; set; }
        public string platform { get; set; }
    }

    // track -> player id -> best score
    private static Dictionary<string, Dictionary<string, Score>> s_scores = new Dictionary<string, Dictionary<string, Score>>();
    private static byte[] s_secret;
    private static string s_file;

    public static int Main(string[] p_args)
    {
        string settingsPath = Argument(p_args, 2, "LEADERBOARD_SETTINGS") ?? Path.Combine(AppContext.BaseDirectory, "GoogleCloudSettings.json");
        JsonNode settings = JsonNode.Parse(File.ReadAllText(settingsPath));
        s_secret = Encoding.UTF8.GetBytes((string)settings["AppSecret"]);
        int port = int.Parse(Argument(p_args, 0, "LEADERBOARD_PORT") ?? new Uri((string)settings["AppAddress"]).Port.ToString());
        string folder = Argument(p_args, 1, "LEADERBOARD_DATA");
        if (folder != null)
        {
            Directory.CreateDirectory(folder);
            s_file = Path.Combine(folder, "scores.json");
            if (File.Exists(s_file))
            {
                s_scores = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, Score>>>(File.ReadAllText(s_file));
            }
        }

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("[LeaderboardServer] Listening on http://127.0.0.1:" + port + "/, times kept " + (s_file == null ? "in memory" : "in " + s_file));
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            int status = 200;
            string reply;
            try
            {
                reply = Answer(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 500;
                reply = e.Message;
            }
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private static string Argument(string[] p_args, int p_index, string p_variable)
    {
        string value = p_args.Length > p_index ? p_args[p_index] : Environment.GetEnvironmentVariable(p_variable);
        return string.IsNullOrEmpty(value) ? null : value;
    }

    private static string Answer(HttpListenerRequest p_request, ref int p_status)
    {
        string path = p_request.Url.AbsolutePath.TrimEnd('/');
        bool set = path == "/leaderboard/setscore";
        if (!set && path != "/leaderboard/getscore")
        {
            p_status = 404;
            return "No call " + path;
        }
        if (p_request.HttpMethod != "POST")
        {
            p_status = 405;
            return "POST only";
        }
        Dictionary<string, string> form = new Dictionary<string, string>();
        using (StreamReader reader = new StreamReader(p_request.InputStream, Encoding.UTF8))
        {
            foreach (string pair in reader.ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
            }
        }

        string[] fields = set ? SET_FIELDS : GET_FIELDS;
        string[] values = fields.Select(f => form.TryGetValue(f, out string v) ? v : null).ToArray();
        string call = path.Substring(path.LastIndexOf('/') + 1);
        string missing = fields.Where((f, i) => string.IsNullOrEmpty(values[i])).FirstOrDefault();
        if (missing != null)
        {
            return Refuse(call, 3, "Missing parameter " + missing);
        }
        byte[] expected = Encoding.ASCII.GetBytes(Convert.ToHexString(HMACSHA256.HashData(s_secret, Encoding.UTF8.GetBytes(string.Join("|", values)))).ToLowerInvariant());
        byte[] given = Encoding.ASCII.GetBytes(form.TryGetValue("hash", out string hash) ? hash : "");
        if (!CryptographicOperations.FixedTimeEquals(expected, given))
        {
            return Refuse(call, 4, "Invalid hash");
        }
        string track = form["track"];
        Dictionary<string, Score> board;
        if (!s_scores.TryGetValue(track, out board))
        {
            board = new Dictionary<string, Score>();
        }

        JsonObject answer = new JsonObject { ["success"] = true, ["error"] = new JsonObject { ["id"] = 0, ["message"] = "OK" } };
        if (set)
        {
            long time;
            if (!long.TryParse(form["time"], out time) || time <= 0)
            {
                return Refuse(call, 5, "Invalid time " + form["time"]);
            }
            string player = form["fbid"];
            Score old;
            bool best = !board.TryGetValue(player, out old) || time < old.time;
            if (best)
            {
                board[player] = new Score { time = time, car = form["car"], platform = form["platform"] };
                s_scores[track] = board;
                if (s_file != null)
                {
                    File.WriteAllText(s_file, JsonSerializer.Serialize(s_scores));
                }
            }
            answer["data"] = null;
            Console.WriteLine("[LeaderboardServer] setscore " + track + " " + player + " " + time + " ms: " + (best ? "kept as best" : "best stays " + old.time + " ms"));
        }
        else
        {
            List<KeyValuePair<string, Score>> found = form["ids"].Split(',').Select(id => id.Trim()).Distinct()
                .Where(id => board.ContainsKey(id)).Select(id => new KeyValuePair<string, Score>(id, board[id]))
                .OrderBy(p => p.Value.time).ToList();
            JsonArray list = new JsonArray();
            for (int i = 0; i < found.Count; i++)
            {
                // Equal times share a position; the next time takes its rank among the asked players.
                int position = found.Count(p => p.Value.time < found[i].Value.time) + 1;
                list.Add(new JsonObject { ["id"] = found[i].Key, ["position"] = position, ["time"] = found[i].Value.time.ToString(), ["car"] = found[i].Value.car });
            }
            answer["data"] = new JsonObject { ["list"] = list };
            Console.WriteLine("[LeaderboardServer] getscore " + track + " for " + form["ids"] + ": " + string.Join(", ", found.Select(p => p.Key + "=" + p.Value.time)));
        }
        return answer.ToJsonString();
    }

    private static string Refuse(string p_call, int p_id, string p_message)
    {
        Console.WriteLine("[LeaderboardServer] " + p_call + " refused: " + p_message);
        return new JsonObject { ["success"] = false, ["error"] = new JsonObject { ["id"] = p_id, ["message"] = p_message }, ["data"] = null }.ToJsonString();
    }
}
