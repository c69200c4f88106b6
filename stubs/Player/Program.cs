/*
 * Stand-in for the Unity player program: it registers the scenes (SceneTable), loads the title
 * scene and runs frames, driven by typed commands read from the keyboard or a piped file:
 *   frames N | seconds S          advance N frames, or S seconds of game time
 *   press KEY | hold KEY | release KEY   a key for one frame, or held until released
 *   wait S                        S seconds of real time with no frame run, as between typed
 *                                 commands (replies from the network arrive meanwhile)
 *   call Type.Method [args...]    what a button of the scene wired to that public handler does
 *                                 (an active object must wire it), during the next frame
 *   gamepad                       connects a gamepad (InControl lists it and raises its attach event)
 *   screen                        the scene's name and every active Text, filled Image (gauge),
 *                                 playing animation and playing sound, by object name
 *   quit
 * Lines starting with # are comments. Debug.Log lines go to standard output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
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
            case "gamepad":
                Runtime.Frame(() => InControl.InputManager.AttachDevice(new InControl.InputDevice()));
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

    /// <summary>Presses the scene's button wired to the named public handler (the typed arguments go to it), or says that none is.</summary>
    public static void Call(string p_target, string[] p_args)
    {
        int dot = p_target.LastIndexOf('.');
        if (!SceneTable.Press(Serializer.FindType(p_target.Substring(0, dot)), p_target.Substring(dot + 1), p_args))
        {
            Console.WriteLine("! no button in scene " + Runtime.LoadedScene + " is wired to " + p_target);
        }
    }

    /// <summary>The scene's name, then each active Text as `object name: text`, each filled Image (a gauge) as `name: NN%`, each playing animation as `name: [clip]` and each playing sound as `name: (clip)`.</summary>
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
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (source.isPlaying)
            {
                screen += Environment.NewLine + source.name + ": (" + source.clip.name + ")";
            }
        }
        return screen;
    }
}
