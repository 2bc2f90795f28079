/*
 * Turns text commands, one per line, into engine frames with made-up input, so the game plays
 * without a screen. Start comes first: it resets the engine on the data folder, registers the
 * scene builders and loads the main menu. Run then hands each line to Execute until the input ends
 * or Engine.quit is set. Click, tap, drag and key each run at least one frame, wait runs 60 frames
 * a second, and show only prints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the engine's frames on the start's commands: click, tap, drag, key, wait and show.
/// </summary>
public static class Host
{
    public static void Start(string dataPath)
    {
        Engine.Reset(dataPath);
        Scenes.Register();
        Engine.LoadScene("Main menu");
        Engine.Frame();
    }

    /// <summary>Runs commands until the input ends or the game quits; then saves, as the engine does on quit.</summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.quit && (line = input.ReadLine()) != null)
            Execute(line);
        PlayerPrefs.Save();
    }

    public static void Execute(string line)
    {
        // The first word is the command and the trimmed rest its arguments: "drag 10 20 30 0"
        // gives "drag" and "10 20 30 0". A blank line gives "" and does nothing.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        // FormatException comes from Numbers and ArgumentException from Enum.Parse on an unknown
        // key name. Any other exception is not caught here.
        try
        {
            switch (words[0])
            {
                case "click": Click(rest); break;
                // A tap is a drag with zero deltas, so there are no Moved steps: Began and Ended
                // take two frames.
                case "tap": Drag(Numbers(rest, 2).Concat(new[] { 0f, 0f }).ToArray()); break;
                case "drag": Drag(Numbers(rest, 4)); break;
                // A frame with no key first, so that each key command is a new press.
                case "key": KeyCode key = Enum.Parse<KeyCode>(rest); Engine.Frame(); Engine.Frame(keys: new[] { key }); break;
                // Seconds times 60 gives one frame per 1/60 s of Time.deltaTime: "wait 0.5" runs
                // 30 frames, and zero or less runs none.
                case "wait": for (int i = Mathf.RoundToInt(Numbers(rest, 1)[0] * 60f); i > 0; i--) Engine.Frame(); break;
                case "show": Show(); break;
                case "": break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + line);
        }
    }

    static float[] Numbers(string text, int count)
    {
        // Invariant culture, so "0.5" parses the same in any locale.
        float[] numbers = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        if (numbers.Length != count)
            throw new FormatException();
        return numbers;
    }

    static void Click(string name)
    {
        Button button = GameObject.Find(name)?.GetComponent<Button>();
        if (button == null)
            Console.WriteLine("no active button: " + name);
        else if (button.enabled)
        {
            // A handler's exception is logged so the command loop goes on. A missing or disabled
            // button is skipped, but the frame below still runs.
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        Engine.Frame();
    }

    /// <summary>A touch begins at x, y, moves by dx, dy at most 10 px a frame, then ends.</summary>
    static void Drag(float[] n)
    {
        float x = n[0], y = n[1];
        // Enough steps that neither axis moves more than 10 px a step: dx 25 and dy −5 give
        // ceil(2.5) = 3 steps of 8.33 and −1.67. No movement gives 0 steps, so the loop never
        // divides by zero.
        int steps = (int)Math.Ceiling(Math.Max(Math.Abs(n[2]), Math.Abs(n[3])) / 10f);
        Touch(TouchPhase.Began, x, y, 0f, 0f);
        for (int i = 0; i < steps; i++)
            Touch(TouchPhase.Moved, x += n[2] / steps, y += n[3] / steps, n[2] / steps, n[3] / steps);
        Touch(TouchPhase.Ended, x, y, 0f, 0f);
    }

    public static void Touch(TouchPhase phase, float x, float y, float dx, float dy)
    {
        Engine.Frame(new[] { new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), deltaTime = Time.deltaTime } });
    }

    /// <summary>The active scene, what each active object shows, and the visible board.</summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // One line per active object, listing only its Text, Animator, Image and disabled Button
        // parts. Objects with none of these print nothing.
        foreach (IGrouping<GameObject, Behaviour> parts in UnityEngine.Object.FindObjectsOfType<Behaviour>().GroupBy(b => b.gameObject))
        {
            List<string> shown = new List<string>();
            foreach (Behaviour part in parts)
            {
                if (part is Text text)
                    shown.Add("text \"" + text.text + "\" size " + text.fontSize);
                if (part is Animator animator)
                    shown.AddRange(animator.parameters.Select(p => p.Key + " " + p.Value.ToString().ToLower()));
                if (part is Image image)
                    shown.Add("image" + (image.sprite ? " " + image.sprite.name : ""));
                if (part is Button button && !button.enabled)
                    shown.Add("disabled");
            }
            if (shown.Count > 0)
                Console.WriteLine(parts.Key.name + ": " + string.Join(", ", shown));
        }
        // Cells whose current indices are both 1..3; the copies at 0, 4 and 5 are left out. Each
        // row prints left to right as name@turns. Nothing prints where no cell exists, as in the
        // menus.
        CellInfo[] visible = UnityEngine.Object.FindObjectsOfType<CellInfo>()
            .Where(c => c.curHLineNum >= 1 && c.curHLineNum <= 3 && c.curVLineNum >= 1 && c.curVLineNum <= 3).ToArray();
        for (int row = 1; row <= 3 && visible.Length > 0; row++)
            Console.WriteLine("board: " + string.Join(" ", visible.Where(c => c.curHLineNum == row).OrderBy(c => c.curVLineNum).Select(c => c.name + "@" + c.curRotNum)));
    }
}
