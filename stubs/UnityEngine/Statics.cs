// Stand-in for the Unity engine (not Unity's code): input, time, screen, physics, GUI and application.
using System;

namespace UnityEngine {
    public static class Input {
        internal static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Time {
        /// <summary>
        /// Fixed here. In Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime = 1f / 60;
    }

    public static class Screen {
        /// <summary>
        /// These are fields the viewer sets here. In Unity, width and height are read-only.
        /// </summary>
        public static int width = 960, height = 544, sleepTimeout;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Debug {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // Nothing is opened: the address is recorded. Quit ends the scene at the end of the frame.
    public static class Application {
        public static void OpenURL(string url) => Engine.Opened.Add(url);
        public static void Quit() => Engine.Quit = true;
    }

    public static class Physics {
        // The nearest card collider in front of the ray whose turned, scaled unit square holds the crossing point.
        public static bool Raycast(Ray ray, out RaycastHit hit) {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Engine.colliders) {
                var t = c.transform;
                float d = (t.position.z - ray.origin.z) / ray.direction.z;
                if (d <= 0 || d >= best) continue;
                float x = ray.origin.x + ray.direction.x * d - t.position.x, y = ray.origin.y + ray.direction.y * d - t.position.y;
                float a = -t.rotation.eulerAngles.z * MathF.PI / 180, cos = MathF.Cos(a), sin = MathF.Sin(a);
                if (Math.Abs(x * cos - y * sin) <= t.localScale.x / 2 && Math.Abs(x * sin + y * cos) <= t.localScale.y / 2) {
                    best = d;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }
    }

    public class GUIStyle {
        public int fontSize;
    }

    public class GUISkin : Object {
        public GUIStyle button = new GUIStyle(), label = new GUIStyle();
    }

    // GUI coordinates have their origin at the top left. A button is pressed when this frame's touch ends inside it.
    public static class GUI {
        static readonly GUISkin standard = new GUISkin();
        static GUISkin current;
        public static GUISkin skin { get => current ?? standard; set => current = value; }

        public static bool Button(Rect position, string text) {
            Engine.Drawn.Add(("button", text, position));
            if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Ended) return false;
            var p = Input.GetTouch(0).position;
            return position.Contains(new Vector2(p.x, Screen.height - p.y));
        }

        public static void Box(Rect position, string text) => Engine.Drawn.Add(("box", text, position));

        public static void Label(Rect position, string text) => Engine.Drawn.Add(("label", text, position));
    }
}
