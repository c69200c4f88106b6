/*
 * Stand-in for the Unity player program: it registers the scenes (SceneTable), loads the title
 * scene and runs frames, driven by typed commands read from the keyboard or a piped file:
 *   frames N | seconds S          advance N frames, or S seconds of game time
 *   press KEY | hold KEY | release KEY   a key for one frame, or held until released
 *   wait S                        S seconds of real time with no frame run, as between typed
 *                                 commands (replies from the network arrive meanwhile)
 *   call Type.Method [args...]    what a button wired to that public handler does, on the
 *                                 active component of that type, during the next frame
 *   screen                        the scene's name and every active Text, filled Image (gauge) and
 *                                 playing animation, by object name
 *   quit
 * Lines starting with # are comments. Debug.Log lines go to standard output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] p_args)
    {
        TextReader input = p_args.Length > 0 ? new StreamReader(p_args[0]) : Console.In;
        SceneTable.Register();
        Runtime.LoadScene("title");
        string line;
        while (!Runtime.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        if (!Runtime.QuitRequested)
        {
            Application.Quit();
        }
        return 0;
    }

    /// <summary>Runs one typed command.</summary>
    public static void Execute(string p_line)
    {
        string[] words = p_line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0].ToLowerInvariant())
        {
            case "frames":
            case "f":
                RunFrames(words.Length > 1 ? int.Parse(argument) : 1);
                break;
            case "seconds":
            case "s":
                RunFrames((int)Math.Ceiling(float.Parse(argument, CultureInfo.InvariantCulture) / Runtime.FrameStep));
                break;
            case "wait":
                System.Threading.Thread.Sleep((int)(float.Parse(argument, CultureInfo.InvariantCulture) * 1000));
                break;
            case "press":
                Input.Hold(ParseKey(argument));
                Input.Release(ParseKey(argument));
                RunFrames(1);
                break;
            case "hold":
                Input.Hold(ParseKey(argument));
                break;
            case "release":
                Input.Release(ParseKey(argument));
                break;
            case "call":
                Runtime.Frame(() => Call(argument, words.Skip(2).ToArray()));
                break;
            case "screen":
            case "print":
                Console.WriteLine(Screen());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("! unknown command: " + words[0]);
                break;
        }
    }

    public static void RunFrames(int p_count)
    {
        for (int i = 0; i < p_count && !Runtime.QuitRequested; i++)
        {
            Runtime.Frame();
        }
    }

    private static KeyCode ParseKey(string p_name)
    {
        switch (p_name.ToLowerInvariant())
        {
            case "up": return KeyCode.UpArrow;
            case "down": return KeyCode.DownArrow;
            case "left": return KeyCode.LeftArrow;
            case "right": return KeyCode.RightArrow;
            case "enter": return KeyCode.Return;
            case "esc": return KeyCode.Escape;
        }
        return (KeyCode)Enum.Parse(typeof(KeyCode), p_name, true);
    }

    /// <summary>Calls a public handler on the active component of the named type, converting the arguments to its parameters.</summary>
    public static object Call(string p_target, string[] p_args)
    {
        int dot = p_target.LastIndexOf('.');
        Type type = Serializer.FindType(p_target.Substring(0, dot));
        string name = p_target.Substring(dot + 1);
        UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type);
        if (target == null)
        {
            throw new InvalidOperationException("no active " + type.Name + " in scene " + Runtime.LoadedScene);
        }
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == name && m.GetParameters().Length == p_args.Length);
        object[] values = method.GetParameters()
            .Select((p, i) => Convert(p_args[i], p.ParameterType)).ToArray();
        return method.Invoke(method.IsStatic ? null : target, values);
    }

    private static object Convert(string p_value, Type p_type)
    {
        if (p_type.IsEnum)
        {
            return Enum.Parse(p_type, p_value, true);
        }
        return System.Convert.ChangeType(p_value, p_type, CultureInfo.InvariantCulture);
    }

    /// <summary>The scene's name, then each active Text as `object name: text`, each filled Image (a gauge) as `name: NN%` and each playing animation as `name: [clip]`.</summary>
    public static string Screen()
    {
        string screen = "[scene " + Runtime.LoadedScene + "]";
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && !string.IsNullOrEmpty(text.text))
            {
                screen += Environment.NewLine + text.name + ": " + text.text;
            }
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            if (image.enabled && image.type == Image.Type.Filled)
            {
                screen += Environment.NewLine + image.name + ": " + Mathf.RoundToInt(image.fillAmount * 100f) + "%";
            }
        }
        foreach (Animation animation in UnityEngine.Object.FindObjectsOfType<Animation>())
        {
            foreach (AnimationState state in animation)
            {
                if (animation.enabled && state.enabled)
                {
                    screen += Environment.NewLine + animation.name + ": [" + state.name + "]";
                }
            }
        }
        return screen;
    }
}
