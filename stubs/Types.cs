// Stand-in for the Unity engine (not Unity itself): the vectors, maths, settings and plain components
// that the scripts use. Input and the settings are static fields that the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero {
            get { return new Vector2(0, 0); }
        }

        public float magnitude {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public Vector2 normalized {
            get { return magnitude > 1e-5f ? this / magnitude : zero; }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator *(Vector2 a, float d) {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d) {
            return new Vector2(a.x / d, a.y / d);
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v) {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right {
            get { return new Vector3(1, 0, 0); }
        }

        public float magnitude {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a) {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d) {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            var d = target - current;
            var m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
        }
    }

    public static class Mathf {
        /// <summary>
        /// 1 for zero and above, -1 below.
        /// </summary>
        public static float Sign(float f) {
            return f >= 0 ? 1 : -1;
        }

        public static float Min(float a, float b) {
            return Math.Min(a, b);
        }

        public static float Abs(float f) {
            return Math.Abs(f);
        }

        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }
    }

    public static class Random {
        private static System.Random _random = new System.Random();

        /// <summary>
        /// The max is exclusive.
        /// </summary>
        public static int Range(int min, int max) {
            return max <= min ? min : _random.Next(min, max);
        }

        /// <summary>
        /// The max is inclusive.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (max - min) * _random.Next(int.MaxValue) / (int.MaxValue - 1f);
        }
    }

    public static class Time {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        /// <summary>
        /// Scaled time since the start.
        /// </summary>
        public static float time { get; internal set; }
    }

    public static class Input {
        /// <summary>
        /// The accelerometer; the host sets it.
        /// </summary>
        public static Vector3 acceleration;
    }

    public static class Physics2D {
        public static Vector2 gravity;
    }

    public static class Application {
        public static int targetFrameRate = 30;

        public static event Action quitting;

        public static void Quit() {
            quitting?.Invoke();
        }
    }

    public static class Screen {
        public static int sleepTimeout;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings {
        public static int vSyncCount;
        public static int antiAliasing;
        public static int shadowCascades;
        public static float shadowDistance;
    }

    /// <summary>
    /// Kept in memory for the process.
    /// </summary>
    public static class PlayerPrefs {
        private static Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) {
            return _ints.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            _ints[key] = value;
        }
    }

    public static class LayerMask {
        private static Dictionary<string, int> _layers = new Dictionary<string, int>();

        /// <summary>
        /// Each name keeps the number it is first given, from the first user layer, 8.
        /// </summary>
        public static int NameToLayer(string layerName) {
            if (!_layers.ContainsKey(layerName)) {
                _layers[layerName] = 8 + _layers.Count;
            }
            return _layers[layerName];
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public bool isKinematic;
    }

    /// <summary>
    /// A trigger box of the given size, centred on the object.
    /// </summary>
    public class Collider2D : Behaviour {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Animator : Behaviour {
        public float speed = 1;

        public void Stop() {
            speed = 0;
        }
    }

    public class SpriteRenderer : Component {
        public string sortingLayerName = "Default";
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }
}
