/*
 * Stand-in for the game's scene files: for each scene name, the root objects and components the
 * game's code expects in it, and the few children the code looks up by name. One line an object:
 *   [!]path/to/object: Type Type{"field": value, ...} ...
 * `!` makes the object start inactive; the JSON sets inspector values (an object reference is a
 * path in the scene); "$onClick" on a Button wires a public handler as `Type.Method args`.
 * Every other reference the code leaves to the inspector is filled by the engine's generic rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    private static readonly string[] SOUNDS =
    {
        "sfx_ui_touchtostart", "sfx_ui_getcoin", "sfx_ui_trackcoinscaught_shine", "sfx_ui_newcupinmap",
        "sfx_ui_outoffuel", "sfx_ui_positionpoints", "sfx_ui_positionpoints_shine", "sfx_ui_buttonupgrades"
    };

    private const string AUDIO = "DoctorAudio: Branevia.DoctorAudio.DoctorAudio";

    /// <summary>The scenes whose objects are fixed lines; other parts of the table (SceneTable.*.cs) add scenes built from the game's data.</summary>
    public static readonly Dictionary<string, string[]> SCENES = new Dictionary<string, string[]>
    {
        { "title", new[]
            {
                AUDIO,
                "Localization: LocalizationInitializer",
                "Fonts: LanguageFontManager",
                "Splash: SplashScreenManager{\"SplashFilename\":\"splash.mp4\",\"EnableList\":[\"Menu\"],\"DisableList\":[\"Loading\"]}",
                "Loading/Label: Text{\"text\":\"loading\"} TextLocalize",
                "!Menu: PlatformDependentComponent{\"Android\":true}",
                "Menu/StartButton: Button{\"$onClick\":\"TitleScreenFunctions.LoadMapDelayed 0\"} TitleScreenFunctions ControllerPressToStart",
                "Menu/StartButton/Label: Text{\"text\":\"touch_to_start\"} TextLocalize",
                "Menu/Races: LoadingAssist",
            }
        },
        { "loading", new[] { "Label: Text{\"text\":\"loading\"} TextLocalize" } },
    };

    public static void Register()
    {
        // Loads the game's assembly, so that the table's type names are found.
        Type game = typeof(RRScene);
        foreach (KeyValuePair<string, string[]> scene in SCENES)
        {
            string[] lines = scene.Value;
            Runtime.RegisterScene(scene.Key, () => Build(lines));
        }
        Runtime.RegisterScene("map", () => Build(MapScene()));
        Runtime.RegisterScene("game", () => Build(RaceScene()));
        Runtime.RegisterScene("credits", () => Build(CreditsScene()));
        Runtime.RegisterScene("game_over", () => Build(GameOverScene()));
        Runtime.RegisterScene("congratulations", () => Build(CongratulationsScene()));
        Runtime.RegisterScene("easter_egg", () => Build(EasterEggScene()));
    }

    /// <summary>Creates the scene's objects; the title scene also holds DoctorAudio and its sound groups, kept across scenes.</summary>
    public static void Build(IEnumerable<string> p_lines)
    {
        List<string> lines = new List<string>(p_lines);
        if (lines.Contains(AUDIO))
        {
            lines.AddRange(SOUNDS.Select(s => "DoctorAudio/" + s + ": Branevia.DoctorAudio.View.SoundGroup"));
        }
        List<KeyValuePair<Component, JsonData>> values = new List<KeyValuePair<Component, JsonData>>();
        foreach (string line in lines)
        {
            int colon = line.IndexOf(": ");
            string path = line.Substring(0, colon);
            GameObject go = Find(path.TrimStart('!'), true);
            if (path.StartsWith("!"))
            {
                go.SetActive(false);
            }
            string rest = line.Substring(colon + 2);
            int i = 0;
            while (i < rest.Length)
            {
                int end = i;
                while (end < rest.Length && rest[end] != ' ' && rest[end] != '{')
                {
                    end++;
                }
                Component component = go.AddComponent(Serializer.FindType(rest.Substring(i, end - i)));
                if (end < rest.Length && rest[end] == '{')
                {
                    int depth = 0;
                    int start = end;
                    do
                    {
                        depth += rest[end] == '{' ? 1 : rest[end] == '}' ? -1 : 0;
                        end++;
                    }
                    while (depth > 0);
                    values.Add(new KeyValuePair<Component, JsonData>(component, JsonMapper.ToObject(rest.Substring(start, end - start))));
                }
                i = end + 1;
            }
        }
        foreach (KeyValuePair<Component, JsonData> pair in values)
        {
            Serializer.Populate(pair.Key, pair.Value, Resolve);
            if (pair.Value.Keys.Contains("$onClick"))
            {
                string[] handler = ((string)pair.Value["$onClick"]).Split(' ');
                ((Button)pair.Key).onClick.AddListener(() => Program.Call(handler[0], handler.Skip(1).ToArray()));
            }
        }
    }

    /// <summary>The object at a path of names from a root, made (with its parents) when p_create is set.</summary>
    private static GameObject Find(string p_path, bool p_create)
    {
        string[] names = p_path.Split('/');
        GameObject current = Runtime.GameObjects.LastOrDefault(g => g.transform.parent == null && g.name == names[0]);
        if (current == null && p_create)
        {
            current = new GameObject(names[0]);
        }
        for (int i = 1; i < names.Length && current != null; i++)
        {
            Transform child = current.transform.Find(names[i]);
            if (child == null && p_create)
            {
                child = new GameObject(names[i]).transform;
                child.SetParent(current.transform, false);
            }
            current = child == null ? null : child.gameObject;
        }
        return current;
    }

    private static UnityEngine.Object Resolve(string p_path, Type p_type)
    {
        GameObject go = p_path == null ? null : Find(p_path, false);
        if (go == null || p_type == typeof(GameObject))
        {
            return go;
        }
        return p_type == typeof(Transform) ? go.transform : go.GetComponent(p_type);
    }
}
