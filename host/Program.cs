// The start program: does the engine's part for the game's scripts. It registers the scenes, loads scene 0 (or,
// given `samples`, the plugins' demo scene), steps frames of 1/60 s and reads commands from standard input (see
// README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Length of each engine step; Wait turns seconds into a count of these steps, so every
        /// command advances time only in whole steps.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Printed for an unknown command, and also when a known command lacks a word or has a
        /// number that does not parse.
        /// </summary>
        const string Usage = "commands: tap NAME [N], click X Y, swipe DX DY, back, wait S, look, quit";

        public static int Main(string[] args)
        {
            // A relative path resolves against the working directory, which is why the full path
            // is printed.
            string prefs = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.txt";
            Console.WriteLine("Player preferences: " + Path.GetFullPath(prefs) + " (set GAME_PREFS to use another file)");
            // Only the exact first argument "samples" selects the demo scene; any other argument
            // boots scene 0.
            Boot(prefs, args.Length > 0 && args[0] == "samples" ? Scenes.samplesIndex : 0);
            string line;
            // The loop ends on a "quit" line, at end of input, or once the engine's quit flag is
            // set; the flag is checked before each read.
            while (!Engine.quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                // A missing word (for example "click 10") indexes past the split array and a bad
                // number throws FormatException; both print the usage and the loop goes on, while
                // other exceptions leave Main.
                try { Run(line); }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { Console.WriteLine(Usage); }
            }
            // Preferences are written once, after the loop, whichever way it ended.
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>Starts the game as the device would: the scenes of the build, then scene 0 (or the one given).</summary>
        public static void Boot(string prefsFile, int first = 0)
        {
            // The engine is reset and the preferences file chosen before the scenes are registered
            // and the first one loaded; one frame is then stepped.
            Engine.Reset();
            PlayerPrefs.Use(prefsFile);
            Scenes.Register();
            Engine.LoadNow(first);
            Frames(1);
        }

        public static void Frames(int count)
        {
            // Stops as soon as the quit flag is set, so a long wait does not keep stepping after a
            // quit.
            for (int i = 0; i < count && !Engine.quit; i++)
                Engine.Step(FrameTime);
        }

        public static void Wait(float seconds)
        {
            // Rounds to the nearest frame: wait 0.5 gives 30 frames, wait 0.01 gives 0.6 and so 1
            // frame, wait 0.005 gives 0, and a negative time steps nothing.
            Frames((int)Math.Round(seconds / FrameTime));
        }

        /// <summary>Runs one command line; an unknown command is reported.</summary>
        public static void Run(string line)
        {
            // Empty entries are dropped, so repeated spaces are harmless and a blank line does
            // nothing.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return;
            // Numbers are parsed with the invariant culture, so the decimal point is always "."
            // whatever the machine's locale.
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (w[0])
            {
                case "tap":
                    // The optional third word picks among objects of the same name: "tap Card 2"
                    // taps the second active Card.
                    Vector3? at = ScreenPositionOf(w[1], w.Length > 2 ? int.Parse(w[2], inv) : 1);
                    // With no such object, a GUI button shown as "[NAME]" is pressed instead,
                    // through GUILayout.pressed and one frame; only when neither exists is the
                    // miss reported.
                    if (at == null && GUILayout.shown.Contains("[" + w[1] + "]"))
                    {
                        GUILayout.pressed = w[1];
                        Frames(1);
                    }
                    else if (at == null)
                        Console.WriteLine("no active object named " + w[1]);
                    else
                        Click(at.Value);
                    break;
                case "click":
                    Click(new Vector3(float.Parse(w[1], inv), float.Parse(w[2], inv), 0));
                    break;
                case "swipe":
                    Swipe(float.Parse(w[1], inv), float.Parse(w[2], inv));
                    break;
                case "back":
                    // Back is a release of the escape key for one frame.
                    Input.escapeUp = true;
                    Frames(1);
                    break;
                case "wait":
                    Wait(float.Parse(w[1], inv));
                    break;
                case "look":
                    Console.Write(Look());
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }

        /// <summary>Presses and releases the mouse at a screen point, a frame each.</summary>
        public static void Click(Vector3 screen)
        {
            // Two frames: the first with the button pressed and held at the point, the second with
            // it released there.
            Input.mousePosition = screen;
            Input.buttonDown = Input.buttonHeld = true;
            Frames(1);
            Input.buttonHeld = false;
            Input.buttonUp = true;
            Frames(1);
        }

        /// <summary>Drags from the screen centre by (dx, dy) pixels over ten frames.</summary>
        public static void Swipe(float dx, float dy)
        {
            // The drag starts at the screen centre; for swipe 100 0 the pointer moves 10, 20, up
            // to 100 pixels right over ten frames, after one press frame and before one release
            // frame, twelve frames in all.
            Vector3 start = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
            Input.mousePosition = start;
            Input.buttonDown = Input.buttonHeld = true;
            Frames(1);
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = start + new Vector3(dx, dy, 0) * (i / 10f);
                Frames(1);
            }
            Input.buttonHeld = false;
            Input.buttonUp = true;
            Frames(1);
        }

        /// <summary>The N-th active object of that name (one-based): the centre of its collider, or its position, on the screen.</summary>
        public static Vector3? ScreenPositionOf(string name, int n)
        {
            // Objects are counted in Engine.objects order, inactive ones skipped; Skip with n - 1
            // below zero skips nothing, so n = 0 also gives the first match.
            GameObject go = Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            Camera cam = Camera.main;
            // Null when no active object has that name or there is no main camera.
            if (go == null || cam == null)
                return null;
            BoxCollider box = go.GetComponent<BoxCollider>();
            // The collider's centre is used when there is one, as that is where a click is tested
            // against; otherwise the transform position.
            Vector3 world = box != null ? box.WorldBounds().center : go.transform.position;
            Vector3 screen = cam.WorldToScreenPoint(world);
            // Depth is dropped so the result can serve directly as a mouse position.
            screen.z = 0;
            return screen;
        }

        /// <summary>What the screen shows: each active sprite, text and renderer in the camera's view with its sorting order and screen position.</summary>
        public static string Look()
        {
            Camera cam = Camera.main;
            // Each row holds the sorting order, the negated z used as a tiebreak, and the printed
            // line.
            List<Tuple<int, float, string>> rows = new List<Tuple<int, float, string>>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                string what = null;
                int order = 0;
                // Text is checked before sprite and sprite before renderer, so an object with
                // several is listed by the first found only; a text that shows nothing is left
                // out.
                if (go.GetComponent<tk2dTextMesh>() is tk2dTextMesh text)
                {
                    if (text.ShownText.Length == 0)
                        continue;
                    what = "text \"" + text.ShownText.Replace("\n", "\\n") + "\"";
                    order = text.SortingOrder;
                }
                else if (go.GetComponent<tk2dBaseSprite>() is tk2dBaseSprite sprite)
                {
                    // Alpha is added only below 1, and a tiled sprite adds its width in world
                    // units: dimensions.x 200 at scale 0.5 prints "width 100".
                    what = "sprite " + (sprite.CurrentSprite == null ? "-" : sprite.CurrentSprite.name) + (sprite.color.a < 1f ? " alpha " + sprite.color.a.ToString("0.##", CultureInfo.InvariantCulture) : "")
                        + (sprite is tk2dTiledSprite tiled ? " width " + (tiled.dimensions.x * go.transform.lossyScale.x).ToString("0", CultureInfo.InvariantCulture) : "");
                    order = sprite.SortingOrder;
                }
                else if (go.GetComponent<Renderer>() is Renderer r && r.enabled)
                {
                    what = "renderer " + (r.sharedMaterial == null ? "-" : r.sharedMaterial.name);
                    order = r.sortingOrder;
                }
                tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
                // Without a main camera everything counts as in view; an out-of-view object is
                // still listed when it carries an animator, marked "out of view".
                bool inView = cam == null || Visibility.InView(go, cam.View());
                if (what == null || (!inView && animator == null))
                    continue;
                // A scale within 0.005 of 1 is left out; 0.5 prints "scale 0.5".
                if (Mathf.Abs(go.transform.lossyScale.x - 1f) > 0.005f)
                    what += " scale " + go.transform.lossyScale.x.ToString("0.##", CultureInfo.InvariantCulture);
                Vector3 euler = go.transform.eulerAngles;
                if (euler != Vector3.zero)
                    what += string.Format(CultureInfo.InvariantCulture, " rotation ({0:0},{1:0},{2:0})", euler.x, euler.y, euler.z);
                if (animator != null)
                    what += " animator " + (animator.enabled ? "on" : "off") + (inView ? "" : " out of view");
                // The printed point is the transform's screen position, not the collider centre
                // that tap uses.
                Vector3 p = cam == null ? go.transform.position : cam.WorldToScreenPoint(go.transform.position);
                // Tappable means the object has an enabled BoxCollider.
                bool tappable = go.GetComponent<BoxCollider>() is BoxCollider b && b.enabled;
                rows.Add(Tuple.Create(order, -go.transform.position.z, string.Format(CultureInfo.InvariantCulture, "{0,3} {1} {2} at ({3:0},{4:0}){5}",
                    order, go.name, what, p.x, p.y, tappable ? " tappable" : "")));
            }
            // Within the same sorting order, objects with larger z come first.
            var sorted = rows.OrderBy(r => r.Item1).ThenBy(r => r.Item2).Select(r => r.Item3);
            string gui = string.Concat(GUILayout.shown.Select(g => "gui " + g.Replace("\n", "\\n") + "\n"));
            // Output is the scene index and name, the object lines, then one "gui" line per shown
            // GUI element, with newlines inside texts written as \n.
            return "scene " + Application.loadedLevel + " " + Application.loadedLevelName + "\n" + string.Join("\n", sorted) + "\n" + gui;
        }
    }
}
