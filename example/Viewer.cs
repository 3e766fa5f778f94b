// The start: does the Unity engine's part for the card viewer. It builds the scene, plays frames of 1/60 s
// with the touches typed on standard input (screen pixels, origin top left) and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Viewer {
    /// <summary>
    /// Tears down any earlier scene first, since the engine keeps its lists in statics. It then
    /// sets the screen size, adds the camera and six cards, and plays one frame so every
    /// behaviour's Start has run before the manager is returned.
    /// </summary>
    public static LevelManagerScr Build(int width = 960, int height = 544) {
        Engine.Unload();
        Engine.Quit = false;
        Screen.width = width;
        Screen.height = height;
        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var cards = new GameObject[6];
        for (int i = 0; i < 6; i++) {
            cards[i] = new GameObject("Card" + i);
            cards[i].transform.localScale = new Vector3(1f, 1.4f, 1f);
            cards[i].AddComponent<Collider>();
            cards[i].AddComponent<CardScr>();
        }
        var manager = new GameObject("LevelManager").AddComponent<LevelManagerScr>();
        // These fields are set after AddComponent has already called OnEnable, but before the
        // frame that calls Start.
        manager.cardObjOrig = cards;
        manager.cardObj = new GameObject[6];
        manager.proSw = false;
        Engine.Frame();
        return manager;
    }

    // Plays one command's frames; false, with nothing played, when the line is no command.
    public static bool Play(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word after the command becomes a float, or NaN when it does not parse, so one bad
        // number rejects the whole line: "tap 100 x" returns false and plays nothing.
        var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
        if (words.Length == 0 || n.Any(float.IsNaN)) return false;
        if (words[0] == "tap" && n.Length == 2) {
            Touch(TouchPhase.Began, n[0], n[1], 0, 0);
            Touch(TouchPhase.Ended, n[0], n[1], 0, 0);
        } else if (words[0] == "swipe" && n.Length == 4) {
            Touch(TouchPhase.Began, n[0], n[1], 0, 0);
            // The whole move happens in the one Moved frame. For "swipe 480 272 13 0" that frame
            // is at (493, 272) with delta (13, 0), and Ended then repeats the end point.
            Touch(TouchPhase.Moved, n[0] + n[2], n[1] + n[3], n[2], n[3]);
            Touch(TouchPhase.Ended, n[0] + n[2], n[1] + n[3], 0, 0);
        } else if (words[0] == "wait" && n.Length == 1) {
            // The seconds are turned into frames, with 4.9 giving 294 frames. The loop stops early
            // once the app has quit.
            for (int f = (int)Math.Round(n[0] * 60); f > 0 && !Engine.Quit; f--) Engine.Frame();
        } else return false;
        return true;
    }

    static void Touch(TouchPhase phase, float x, float y, float dx, float dy) {
        // Input lines count y down from the top, but touches count it up from the bottom. On a
        // 544-pixel screen, y 60 becomes 484, and the y of the delta is negated to match.
        if (!Engine.Quit) Engine.Frame(new Touch { phase = phase, position = new Vector2(x, Screen.height - y), deltaPosition = new Vector2(dx, -dy) });
    }

    static void Show(LevelManagerScr manager) {
        foreach (var card in manager.cardObj) {
            var t = card.transform;
            var picked = card.GetComponent<CardScr>().activeCard ? " picked" : "";
            Console.WriteLine($"{card.name} at {t.position} turn {t.rotation.eulerAngles.z:0.#} scale {t.localScale}{picked}");
        }
        Console.WriteLine($"camera size {Camera.main.orthographicSize}");
        // Drawn holds only the last OnGUI pass of the frame. Newlines are replaced so that each
        // item prints on one line.
        foreach (var d in Engine.Drawn) Console.WriteLine($"{d.kind} \"{d.text.Replace("\n", " ")}\" {d.rect}");
        foreach (var url in Engine.Opened) Console.WriteLine("opened " + url);
        // Cleared after printing so that each opened address is shown once.
        Engine.Opened.Clear();
        Console.WriteLine();
    }

    public static void Main(string[] args) {
        var manager = args.Length == 2 ? Build(int.Parse(args[0]), int.Parse(args[1])) : Build();
        Show(manager);
        for (string line; (line = Console.ReadLine()) != null;) {
            // Engine.Frame unloads the scene in the frame where the app quits, so the loop ends
            // there instead of showing an empty scene.
            if (!Play(line)) Console.WriteLine("commands: tap X Y | swipe X Y DX DY | wait S");
            else if (Engine.Quit) {
                Console.WriteLine("the app quit");
                return;
            } else Show(manager);
        }
    }
}
