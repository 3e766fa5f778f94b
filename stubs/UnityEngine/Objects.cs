// Stand-in for the Unity engine (not Unity's code): scene objects, components and coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        public static implicit operator bool(Object o) => o != null;
    }

    public class GameObject : Object {
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A method that no behaviour has is skipped silently in this stub, unlike Unity, whose
        /// default logs an error.
        /// </summary>
        public void SendMessage(string methodName) {
            foreach (var b in components.OfType<MonoBehaviour>()) Engine.Call(b, methodName);
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Transform : Component {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public void Translate(Vector3 translation, Space relativeTo) => position += translation;

        /// <summary>
        /// xAngle and yAngle are ignored in this stub, unlike Unity, which turns the transform
        /// about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            rotation = Quaternion.Euler(0, 0, rotation.eulerAngles.z + zAngle);
    }

    public class Collider : Component { }

    // Orthographic, looking along +z: the screen's height spans 2 x orthographicSize world units.
    public class Camera : Component {
        public static Camera main;
        public float orthographicSize = 5;

        public Ray ScreenPointToRay(Vector3 p) {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z), new Vector3(0, 0, 1));
        }
    }

    public class WaitForSeconds {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component {
        internal bool started;

        public void StartCoroutine(string methodName) {
            var r = new Engine.Routine { owner = this, name = methodName, body = (IEnumerator)Engine.Call(this, methodName) };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        public void StopCoroutine(string methodName) {
            foreach (var r in Engine.routines.Where(r => r.owner == this && r.name == methodName)) r.done = true;
        }
    }
}
