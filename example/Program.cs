/*
 * Runs one of the three games from the command line. Main resets EngineHost, seeds it when a
 * second argument is given, registers the named game's scenes, loads scene 0 and passes each
 * standard-input line to Run. Run parses the whole line into one-shot actions, held keys and a
 * dump flag, and acts only if every token parses. It then runs the actions, holds the keys, steps
 * the frames and, if asked, prints the active object tree. Name lookups go through FindAny, which
 * searches inactive objects too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part for the three games: builds a game's scenes, feeds the player's input read from
// standard input one line at a time and prints what the screen shows.
public static class Runner
{
    public static void Main(string[] args)
    {
        EngineHost.Reset();
        if (args.Length > 1)
        {
            // int.Parse throws on a seed that is not a number.
            EngineHost.Seed(int.Parse(args[1]));
        }
        // A missing or unknown game name prints the usage line and returns before any scene loads.
        switch (args.Length > 0 ? args[0] : "")
        {
            case "dungeon": DungeonScenes.Register(); break;
            case "kitchen": KitchenScenes.Register(); break;
            case "office": OfficeScenes.Register(); break;
            default:
                Console.WriteLine("usage: dotnet run --project example -- <dungeon|kitchen|office> [seed] < input.txt");
                return;
        }
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    // One input line: "<frames> <token>...". One-shot tokens act first, then the held keys hold for
    // the frames, then "dump" prints the screen.
    public static void Run(string line)
    {
        // RemoveEmptyEntries collapses runs of spaces. A line with no tokens, or whose first token
        // starts with #, does nothing.
        string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (tokens.Length == 0 || tokens[0].StartsWith("#"))
        {
            return;
        }
        var keys = new List<string>();
        var actions = new List<Action>();
        bool dump = false;
        // The frame count must be a non-negative integer; once ok turns false, the loop stops
        // reading tokens.
        bool ok = int.TryParse(tokens[0], out int frames) && frames >= 0;
        for (int i = 1; ok && i < tokens.Length; i++)
        {
            string token = tokens[i];
            // A token has the shape key=name:value. For example, type=NameField:Bob gives arg
            // NameField:Bob, name NameField and value Bob. The split is at the last colon, so a
            // name may contain colons but a value may not, and neither may contain spaces.
            int eq = token.IndexOf('=');
            string arg = eq < 0 ? null : token.Substring(eq + 1);
            int colon = arg == null ? -1 : arg.LastIndexOf(':');
            string name = colon < 0 ? arg : arg.Substring(0, colon);
            string value = colon < 0 ? null : arg.Substring(colon + 1);
            // Each case needs its own shape. dump and join take no '='; mouse, click, activate and
            // deactivate need an argument; type, slide and place need a colon; any other token
            // with '=' fails the line.
            switch (eq < 0 ? token : token.Substring(0, eq))
            {
                case "dump" when eq < 0: dump = true; break;
                // Actions are only queued here and run once the whole line has parsed, so a line
                // that fails changes nothing.
                case "join" when eq < 0: actions.Add(() => PlayerInputManager.instance.JoinPlayer()); break;
                case "mouse" when arg != null:
                    string[] xy = arg.Split(',');
                    float x = 0, y = 0;
                    // The single & makes both parses run; mouse=10.5,20 sets the mouse position to
                    // (10.5, 20, 0).
                    ok = xy.Length == 2 && TryFloat(xy[0], out x) & TryFloat(xy[1], out y);
                    actions.Add(() => EngineHost.MousePosition = new Vector3(x, y, 0));
                    break;
                case "click" when arg != null: actions.Add(() => With<Button>(arg, Click)); break;
                case "activate" when arg != null: actions.Add(() => With<Transform>(arg, t => t.gameObject.SetActive(true))); break;
                case "deactivate" when arg != null: actions.Add(() => With<Transform>(arg, t => t.gameObject.SetActive(false))); break;
                case "type" when colon >= 0: actions.Add(() => With<InputField>(name, f => f.text = value)); break;
                case "slide" when colon >= 0:
                    ok = TryFloat(value, out float v);
                    actions.Add(() => With<Slider>(name, s => s.value = v));
                    break;
                case "place" when colon >= 0:
                    string[] p = value.Split(',');
                    var at = new float[3];
                    // place=Player:1,0,-2 moves Player to the world position (1, 0, -2).
                    ok = p.Length == 3 && TryFloat(p[0], out at[0]) & TryFloat(p[1], out at[1]) & TryFloat(p[2], out at[2]);
                    actions.Add(() => With<Transform>(name, t => t.position = new Vector3(at[0], at[1], at[2])));
                    break;
                default:
                    if (eq >= 0)
                    {
                        ok = false;
                    }
                    else
                    {
                        // Any bare token is a key to hold, lowercased. For example, "10 W space
                        // dump" holds w and space for 10 frames and then prints the screen.
                        keys.Add(token.ToLowerInvariant());
                    }
                    break;
            }
        }
        if (!ok)
        {
            Console.WriteLine("cannot read the line, skipped: " + line);
            return;
        }
        // Actions run in token order, before the keys are held and the frames stepped.
        actions.ForEach(a => a());
        EngineHost.Hold(keys.ToArray());
        EngineHost.Step(frames);
        if (dump)
        {
            Console.Write(Dump());
        }
    }

    // Only a button on the screen can be pressed.
    static void Click(Button button)
    {
        // activeInHierarchy is also false when any parent is inactive, so a button under a hidden
        // panel reports that it is not shown.
        if (button.gameObject.activeInHierarchy)
        {
            button.onClick.Invoke();
            return;
        }
        Console.WriteLine(button.name + " is not shown");
    }

    static bool TryFloat(string s, out float f)
    {
        // The invariant culture makes 0.5 read the same whatever the machine's locale.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
    }

    static void With<T>(string name, Action<T> act) where T : Component
    {
        GameObject found = FindAny(name);
        // A missing object and an object without a T print the same message, for example "no
        // Slider named Music".
        T component = found == null ? null : found.GetComponent<T>();
        if (component == null)
        {
            Console.WriteLine("no " + typeof(T).Name + " named " + name);
            return;
        }
        act(component);
    }

    // Finds a scene object by name, inactive ones too; '_' also stands for a space.
    public static GameObject FindAny(string name)
    {
        foreach (GameObject root in EngineHost.Roots)
        {
            // For each root, the exact name is tried first and then the name with '_' replaced by
            // spaces, so click=Play_Again finds "Play Again". An earlier root that matches either
            // way wins over a later root.
            Transform found = FindIn(root.transform, name) ?? FindIn(root.transform, name.Replace('_', ' '));
            if (found != null)
            {
                return found.gameObject;
            }
        }
        return null;
    }

    static Transform FindIn(Transform t, string name)
    {
        // The search is depth first, parent before children, includes inactive objects and returns
        // the first match.
        if (t.name == name)
        {
            return t;
        }
        foreach (Transform child in t)
        {
            Transform found = FindIn(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // What the screen shows: the scene's name, then each active object with what it displays.
    public static string Dump()
    {
        var sb = new StringBuilder("== scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject root in EngineHost.Roots)
        {
            DumpObject(root.transform, "", sb);
        }
        return sb.ToString();
    }

    static void DumpObject(Transform t, string path, StringBuilder sb)
    {
        // An inactive object hides its whole subtree, so every printed object is active in the
        // hierarchy.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        path += t.name;
        Vector3 p = t.position;
        // Each line holds the slash-joined path and the world position to at most two decimals,
        // for example "Canvas/Hearts Container/Heart 1 (0, 0, 0) sprite=Full Heart".
        sb.Append(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}, {3:0.##})", path, p.x, p.y, p.z));
        if (t.TryGetComponent(out Text text)) sb.Append(" text=\"" + text.text + "\"");
        if (t.TryGetComponent(out TMP_Text tmp)) sb.Append(" text=\"" + tmp.text + "\"");
        // The 0.## format drops trailing zeros: 0.5 prints as 0.5, and 1/3 prints as 0.33.
        if (t.TryGetComponent(out Slider slider)) sb.Append(" value=" + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        if (t.TryGetComponent(out Image image)) sb.Append(" sprite=" + (image.sprite == null ? "none" : image.sprite.name) + (image.enabled ? "" : " (hidden)"));
        if (t.TryGetComponent(out SpriteRenderer sprite)) sb.Append(" sprite=" + (sprite.sprite == null ? "none" : sprite.sprite.name));
        sb.Append('\n');
        foreach (Transform child in t)
        {
            DumpObject(child, path + "/", sb);
        }
    }
}
