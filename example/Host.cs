/*
 * Runs the game without a window: it reads screen size from command-line pairs, queues
 * standard-input lines on a background thread, registers Scenes.Build with Engine, loads scene 0,
 * then steps Engine one frame at a time until Engine.Quit is set. Main takes a new command only
 * after the frames owed to the previous one have run, so every command gets at least one frame and
 * `wait` holds for more. Do turns a line into input on Engine (Pointer, Click, Keys, Scroll) or a
 * Control call, and Tree with Describe print the `look` listing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scenes that Scenes builds, runs frames at 60 a second and
/// takes the player's commands from standard input, one a line.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        // Arguments are read as name-value pairs, so a trailing name without a value is ignored,
        // as are other names; a value that is not an integer throws before any frame runs.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "-screen-width")
                Screen.width = int.Parse(args[i + 1]);
            else if (args[i] == "-screen-height")
                Screen.height = int.Parse(args[i + 1]);
        }
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null; )
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Engine.Register(Scenes.Build);
        SceneManager.LoadScene(0);
        Stopwatch clock = Stopwatch.StartNew();
        // The first frame loads the menu before any command is taken.
        int frames = 1;
        for (long frame = 1; !Engine.Quit; frame++)
        {
            // frames counts frames still owed to the last command; at zero a queued line is taken,
            // and with none queued the loop still steps, so the game runs on while input is
            // awaited. A command that throws leaves frames at zero, so the next line is taken one
            // frame later.
            if (frames == 0 && lines.TryTake(out string line))
            {
                try
                {
                    frames = Do(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            else if (frames == 0 && lines.IsCompleted)
                break;
            Engine.Step(FrameTime);
            frames = Math.Max(frames - 1, 0);
            // Keeps to real time: frame 60 is due at 60 * 1000 / 60 = 1000 ms, so at 980 ms
            // elapsed the loop sleeps 20 ms; when behind it skips the sleep and runs frames back
            // to back until caught up.
            long ahead = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (ahead > 0)
                Thread.Sleep((int)ahead);
        }
    }

    /// <summary>
    /// Carries out one command and gives the number of frames to run before the next one.
    /// </summary>
    public static int Do(string line)
    {
        // A quoted span is one word without its quotes, so `use "Room Code" ABC` gives use, Room
        // Code and ABC; everything from the first #, even inside quotes, is dropped.
        string[] words = Regex.Matches(line.Split('#')[0], "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        // Blank and comment-only lines return 0, yet Main still steps the frame they were taken
        // in, so they cost the same single frame as a command returning 1.
        if (words.Length == 0)
            return 0;
        switch (words[0])
        {
            case "look":
                Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
                foreach (var (g, depth) in Engine.Roots().SelectMany(root => Tree(root, 0)))
                    Console.WriteLine(new string(' ', depth * 2) + g.name + Describe(g));
                break;
            case "click":
                int k = words.Length > 2 ? int.Parse(words[2]) : 1;
                GameObject target = Engine.Roots().SelectMany(root => Tree(root, 0)).Select(t => t.Item1)
                    .Where(g => g.name == words[1] && g.GetComponent<Collider>()).Skip(k - 1).FirstOrDefault();
                if (target == null)
                    Console.WriteLine("nothing to click: " + words[1]);
                // Pointer and Click are set even when nothing matched, so the click still happens
                // with a null Pointer.
                Engine.Pointer = target;
                Engine.Click = true;
                break;
            case "key":
                Engine.Keys.Add(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "scroll":
                Engine.Scroll = true;
                break;
            case "use":
                GameObject holder = GameObject.Find(words[1]);
                Control control = holder ? holder.GetComponent<Control>() : null;
                if (control)
                    control.Call(string.Join(" ", words.Skip(2)));
                else
                    Console.WriteLine("nothing to use: " + words[1]);
                break;
            case "wait":
                // Seconds become frames at 60 a second, rounded, at least one: `wait 0.5` gives 30
                // and `wait 0` gives 1; the invariant culture makes a point the decimal separator
                // on any locale.
                return Math.Max(1, (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60));
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return 1;
    }

    /// <summary>
    /// The active objects under a root, in the order that `look` prints them.
    /// </summary>
    static IEnumerable<(GameObject, int)> Tree(GameObject g, int depth)
    {
        if (!g.activeSelf)
            yield break;
        yield return (g, depth);
        for (int i = 0; i < g.transform.childCount; i++)
        {
            foreach (var below in Tree(g.transform.GetChild(i).gameObject, depth + 1))
                yield return below;
        }
    }

    /// <summary>
    /// `*` where it can be clicked, a Text's text, a Dropdown's value, a Camera's rect and a
    /// rotation that is not zero.
    /// </summary>
    static string Describe(GameObject g)
    {
        string said = g.GetComponent<Collider>() ? " *" : "";
        if (g.GetComponent<Text>())
            said += " \"" + g.GetComponent<Text>().text + "\"";
        if (g.GetComponent<Dropdown>())
            said += " value " + g.GetComponent<Dropdown>().value;
        if (g.GetComponent<Camera>())
        {
            Rect r = g.GetComponent<Camera>().rect;
            said += FormattableString.Invariant($" rect {r.x:0.###} {r.y:0.###} {r.width:0.###} {r.height:0.###}");
        }
        Vector3 turn = g.transform.localEulerAngles;
        if (turn.x != 0f || turn.y != 0f || turn.z != 0f)
            said += FormattableString.Invariant($" rotation {turn.x} {turn.y} {turn.z}");
        return said;
    }
}
