/*
 * Stand-in for the game's scene files: for each scene name, the root objects and components the
 * game's code expects in it, and the few children the code looks up by name. One line an object:
 *   [!]path/to/object: Type Type{"field": value, ...} ...
 * `!` makes the object start inactive; the JSON sets inspector values (an object reference is a
 * path in the scene). Persistent listeners, as the inspector wires them: "$on": {"member": handler
 * or [handlers]}, member a UnityEvent field or property (an EventTrigger takes an event type, e.g.
 * PointerClick), handler `[path:]Type.Method args` run on the Type at the path, else on the
 * object's own or its parents', else the scene's; with no args it gets the event's own.
 * "$onClick" is short for {"onClick": handler}.
 * Every other reference the code leaves to the inspector is filled by the engine's generic rule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class SceneTable
{
    private static readonly string[] SOUNDS =
    {
        "sfx_ui_touchtostart", "sfx_ui_getcoin", "sfx_ui_trackcoinscaught_shine", "sfx_ui_newcupinmap",
        "sfx_ui_outoffuel", "sfx_ui_positionpoints", "sfx_ui_positionpoints_shine", "sfx_ui_buttonupgrades"
    };

    private const string AUDIO = "DoctorAudio: Branevia.DoctorAudio.DoctorAudio";

    /// <summary>The scene's wired events: the component whose event runs them, and its handlers in order.</summary>
    private static readonly List<KeyValuePair<Component, string[]>> s_wires = new List<KeyValuePair<Component, string[]>>();

    /// <summary>While a scene is built, the objects kept from earlier scenes: a scene's objects are always new.</summary>
    private static HashSet<GameObject> s_kept;

    /// <summary>The scenes whose objects are fixed lines; other parts of the table (SceneTable.*.cs) add scenes built from the game's data.</summary>
    public static readonly Dictionary<string, string[]> SCENES = new Dictionary<string, string[]>
    {
        { "title", new[]
            {
                AUDIO,
                "Localization: LocalizationInitializer",
                "Fonts: LanguageFontManager{\"DefaultFont\":\"Fonts/LibelSans_1\",\"OverrideInfos\":[{\"Language\":\"jp\",\"FontOverride\":\"Fonts/LibelSansJapanese_1\"},"
                    + "{\"Language\":\"cs\",\"FontOverride\":\"Fonts/LibelSansChineseSimplified_1\"},{\"Language\":\"tw\",\"FontOverride\":\"Fonts/LibelSansChineseTraditional_1\"}]}",
                "Splash: SplashScreenManager{\"SplashFilename\":\"splash.mp4\",\"EnableList\":[\"Menu\"],\"DisableList\":[\"Loading\"]}",
                "Loading/Label: Text{\"text\":\"loading\"} TextLocalize",
                "!Menu: PlatformDependentComponent{\"Android\":true}",
                "Menu/StartButton: Button{\"$onClick\":\"TitleScreenFunctions.LoadMapDelayed 0\"} TitleScreenFunctions ControllerPressToStart",
                "Menu/StartButton/Label: Text{\"text\":\"touch_to_start\"} TextLocalize",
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

    /// <summary>
    /// Creates the scene's objects; the title scene also holds DoctorAudio and its sound groups (one a car for its sting), each with
    /// a variation playing a blank clip, kept across scenes. Texts are laid out in the game's font, which LanguageFontManager swaps.
    /// </summary>
    public static void Build(IEnumerable<string> p_lines)
    {
        List<string> lines = new List<string>(p_lines);
        if (lines.Contains(AUDIO))
        {
            IEnumerable<string> carSounds = GameItemContainer.Instance.GetItemsOfType<CarModel>().Select(c => "sfx_ui_race_totalscoreshine_" + c.ItemId);
            lines.AddRange(SOUNDS.Concat(carSounds).SelectMany(s => new[] { "DoctorAudio/" + s + ": Branevia.DoctorAudio.View.SoundGroup",
                "DoctorAudio/" + s + "/Variation: AudioSource{\"m_audioClip\":\"Sounds/blank\"} Branevia.DoctorAudio.View.SoundVariation" }));
        }
        List<KeyValuePair<Component, JsonData>> values = new List<KeyValuePair<Component, JsonData>>();
        s_wires.RemoveAll(w => w.Key == null);
        s_kept = new HashSet<GameObject>(Runtime.GameObjects);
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
                if (component is UnityEngine.UI.Text)
                {
                    ((UnityEngine.UI.Text)component).font = Resources.Load<Font>("Fonts/LibelSans_SDF");
                }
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
                Listen(pair.Key, "onClick", pair.Value["$onClick"]);
            }
            if (pair.Value.Keys.Contains("$on"))
            {
                foreach (string member in pair.Value["$on"].Keys)
                {
                    Listen(pair.Key, member, pair.Value["$on"][member]);
                }
            }
        }
        s_kept = null;
    }

    /// <summary>The object at a path of names from a root, made (with its parents) when p_create is set.</summary>
    private static GameObject Find(string p_path, bool p_create)
    {
        string[] names = p_path.Split('/');
        GameObject current = Runtime.GameObjects.LastOrDefault(g => g.transform.parent == null && g.name == names[0] && (s_kept == null || !s_kept.Contains(g)));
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

    /// <summary>
    /// Does what a button of the scene does when its event is wired to p_type.p_method: runs that event's
    /// handlers, the named one with p_args if any are given. False when no active object wires it.
    /// </summary>
    public static bool Press(Type p_type, string p_method, string[] p_args)
    {
        foreach (KeyValuePair<Component, string[]> wire in s_wires.Where(w => w.Key != null && w.Key.gameObject.activeInHierarchy).ToList())
        {
            string pressed = wire.Value.FirstOrDefault(h => HandlerType(h) == p_type && h.Split(' ')[0].EndsWith("." + p_method));
            if (pressed != null)
            {
                foreach (string handler in wire.Value)
                {
                    Handler(wire.Key, handler == pressed && p_args.Length > 0 ? string.Join(" ", new[] { handler.Split(' ')[0] }.Concat(p_args)) : handler)(p_args);
                }
                return true;
            }
        }
        return false;
    }

    private static void Listen(Component p_owner, string p_member, JsonData p_handlers)
    {
        string[] handlers = Enumerable.Range(0, p_handlers.IsArray ? p_handlers.Count : 1).Select(i => (string)(p_handlers.IsArray ? p_handlers[i] : p_handlers)).ToArray();
        s_wires.Add(new KeyValuePair<Component, string[]>(p_owner, handlers));
        foreach (string handler in handlers)
        {
            Action<object[]> call = Handler(p_owner, handler);
            EventTrigger trigger = p_owner as EventTrigger;
            if (trigger != null)
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = (EventTriggerType)Enum.Parse(typeof(EventTriggerType), p_member) };
                entry.callback.AddListener(p_data => call(new object[0]));
                trigger.triggers.Add(entry);
                continue;
            }
            FieldInfo field = Serializer.SerializedFields(p_owner.GetType()).FirstOrDefault(f => f.Name == p_member);
            object unityEvent = field != null ? field.GetValue(p_owner) : p_owner.GetType().GetProperty(p_member).GetValue(p_owner);
            MethodInfo add = unityEvent.GetType().GetMethod("AddListener");
            Type action = add.GetParameters()[0].ParameterType;
            ParameterExpression[] parameters = action.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Expression arguments = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
            add.Invoke(unityEvent, new object[] { Expression.Lambda(action, Expression.Invoke(Expression.Constant(call), arguments), parameters).Compile() });
        }
    }

    /// <summary>The type a handler `[path:]Type.Method args` runs on.</summary>
    private static Type HandlerType(string p_handler)
    {
        string method = p_handler.Split(' ')[0];
        int colon = method.IndexOf(':');
        return Serializer.FindType(method.Substring(colon + 1, method.LastIndexOf('.') - colon - 1));
    }

    private static Action<object[]> Handler(Component p_owner, string p_handler)
    {
        string[] words = p_handler.Split(' ');
        int colon = words[0].IndexOf(':');
        int dot = words[0].LastIndexOf('.');
        Type type = HandlerType(p_handler);
        string name = words[0].Substring(dot + 1);
        return p_args =>
        {
            object target = colon > 0 ? Resolve(words[0].Substring(0, colon), type) : type == typeof(GameObject) ? p_owner.gameObject : null;
            for (Transform t = p_owner.transform; target == null && t != null; t = t.parent)
            {
                target = t.GetComponent(type);
            }
            object[] args = words.Length > 1 ? words.Skip(1).ToArray() : p_args;
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
            object[] values = method.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
                : !(args[i] is string) || p.ParameterType == typeof(string) ? args[i]
                : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, (string)args[i], true)
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(method.IsStatic ? null : target ?? UnityEngine.Object.FindObjectOfType(type), values);
        };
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
