// Stand-in for the Unity engine (not the engine): input, the camera, saved prefs, the log, and the renderers,
// sound and UI, which draw and play nothing but hold what they are given. See ../../README.md and ENGINE.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, LeftArrow, RightArrow, G }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host says what is held or touched: Press, Release, SetTouch, EndTouch.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static Touch? touch;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        /// <summary>
        /// Unity's Horizontal axis is set up in the project, also reads keys such as A and D, and
        /// eases toward its value over time; here only the arrow keys count and the value jumps
        /// straight to -1, 0 or 1. Any other axis name gives 0 here, where Unity throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0) : 0;
        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
        /// <summary>
        /// In Unity this is the mouse position whatever touches there are; here it is the stub's
        /// single touch point, or zero when there is none.
        /// </summary>
        public static Vector3 mousePosition => touch.HasValue ? touch.Value.position : Vector2.zero;

        public static void Press(KeyCode key) => held.Add(key);

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) released.Add(key);
        }

        /// <summary>Held in that phase at that screen point until changed.</summary>
        public static void SetTouch(Vector2 position, TouchPhase phase) => touch = new Touch { position = position, phase = phase };

        /// <summary>Ended for one frame, then no touch.</summary>
        public static void EndTouch()
        {
            if (touch.HasValue) SetTouch(touch.Value.position, TouchPhase.Ended);
        }

        internal static void EndFrame()
        {
            released.Clear();
            if (touch?.phase == TouchPhase.Ended) touch = null;
        }

        internal static void Reset()
        {
            held.Clear();
            released.Clear();
            touch = null;
        }
    }

    /// <summary>Orthographic, looking along +z; the screen size is set by the host.</summary>
    public class Camera : Behaviour
    {
        public static int screenWidth = 1280, screenHeight = 720;
        public float orthographicSize = 5;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.inScene)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public int pixelWidth => screenWidth;
        public int pixelHeight => screenHeight;
        float height => 2 * orthographicSize;
        float width => height * pixelWidth / pixelHeight;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / width + 0.5f, (p.y - c.y) / height + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * width, c.y + (v.y - 0.5f) * height, c.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.forward);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions.TryGetValue(index, out var p) ? p : Vector3.zero;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float startSpeed = 5, startLifetime = 5;
        public int maxParticles = 1000;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Mesh : Object { }

    /// <summary>The editor's drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
    }

    /// <summary>Kept in memory, and in PlayerPrefs.txt in the working folder: read at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ?? (prefs = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>());

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void DeleteAll() => Prefs.Clear();
        public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at true here; Unity gives false outside play mode in the editor.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>There is no browser: prints the address.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// Unity's current is null until an EventSystem is enabled; this stub has one from the
        /// start.
        /// </summary>
        public static EventSystem current = new EventSystem();

        /// <summary>Set by the host while the pointer is over UI.</summary>
        public bool pointerOverUI;

        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}
