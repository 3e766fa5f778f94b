// Stand-in for the Unity engine (not Unity's code): the frame driver. It calls the behaviours' private
// methods by name as the engine does: OnEnable when added, Start before the first Update, then each
// frame Update, resumed coroutines and OnGUI (twice); OnDisable on every behaviour when the scene is unloaded.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal class Routine {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int until;
            public bool done;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static int frame;
        public static readonly List<(string kind, string text, Rect rect)> Drawn = new List<(string, string, Rect)>();
        public static readonly List<string> Opened = new List<string>();
        public static bool Quit;

        /// <summary>
        /// An exception from the method reaches the caller and ends the frame here. Unity logs it
        /// and goes on with the other behaviours.
        /// </summary>
        internal static object Call(MonoBehaviour b, string methodName) =>
            b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static void Add(Component c) {
            if (c is Collider collider) colliders.Add(collider);
            if (c is Camera camera && Camera.main == null) Camera.main = camera;
            if (c is MonoBehaviour b) {
                behaviours.Add(b);
                Call(b, "OnEnable");
            }
        }

        // Runs a coroutine up to its next yield; a WaitForSeconds holds it for that much game time.
        internal static void Step(Routine r) {
            if (!r.body.MoveNext()) r.done = true;
            else r.until = frame + (int)System.Math.Round(((r.body.Current as WaitForSeconds)?.seconds ?? 0) / Time.deltaTime);
        }

        // Plays one frame with the given touches; the scene is unloaded at its end when the app quit.
        public static void Frame(params Touch[] touches) {
            frame++;
            Input.touches = touches;
            foreach (var b in behaviours.ToList()) {
                if (!b.started) {
                    b.started = true;
                    Call(b, "Start");
                }
                Call(b, "Update");
            }
            foreach (var r in routines.ToList())
                if (!r.done && frame >= r.until) Step(r);
            routines.RemoveAll(r => r.done);
            for (int pass = 0; pass < 2; pass++) { // the touch's event, then the repaint that is recorded
                Drawn.Clear();
                foreach (var b in behaviours.ToList()) Call(b, "OnGUI");
                Input.touches = new Touch[0];
            }
            if (Quit) Unload();
        }

        public static void Unload() {
            foreach (var b in behaviours) Call(b, "OnDisable");
            behaviours.Clear();
            colliders.Clear();
            routines.Clear();
            Camera.main = null;
            Opened.Clear();
        }
    }
}
