// Stand-in for the Unity engine (not Unity's code): the value types that src/ uses.
namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###})";
    }

    // Holds Euler angles in degrees: the project only turns cards about z.
    public struct Quaternion {
        public Vector3 eulerAngles;
        /// <summary>
        /// Only z is wrapped into 0 to 360 here, and x and y are kept as given, unlike Unity, which
        /// builds a real rotation from all three angles.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3(x, y, (z % 360 + 360) % 360) };
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
        public override string ToString() => $"({x:0.#}, {y:0.#}, {width:0.#}, {height:0.#})";
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit {
        public Collider collider;
    }

    public enum Space { World }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }
}
