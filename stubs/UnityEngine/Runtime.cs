// Stand-in for the Unity engine (UnityEngine), which can't be had here: time, screen, input, saved values, IMGUI,
// and the frame loop (Host) that the start drives, one call a frame, in Unity's order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { Mouse0, Space, Escape, Delete, F12 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum RuntimePlatform { WindowsPlayer, WindowsEditor, Android }
    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum TextClipping { Overflow }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 here, where Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate;
        // the scene the host registered for that index replaces this one at the end of the frame
        public static void LoadLevel(int index) => Host.levelToLoad = index;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so values are lost when the program ends, unlike Unity, which saves
        /// them between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static string GetString(string key, string defaultValue = "") => strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => strings[key] = value;
        public static void DeleteAll() { ints.Clear(); strings.Clear(); }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets what the player does in the frame: the keys held, the mouse, the touches and the characters typed.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static readonly List<Touch> touches = new List<Touch>();
        public static string inputString = "";

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            lastKeys = new HashSet<KeyCode>(keys);
            inputString = "";
        }
    }

    public static class ScreenCapture
    {
        // there is no renderer: the file holds the text that the screen showed
        public static void CaptureScreenshot(string filename, int superSize) => File.WriteAllLines(filename, Host.ScreenText());
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextClipping clipping;
        public bool wordWrap;
        public bool richText;
        public TextAnchor alignment;
        public Font font;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    // IMGUI with no renderer: what is drawn in the frame's OnGUI is recorded for the host.
    public static class GUI
    {
        public struct Drawn
        {
            public Rect rect;
            public Color color;
            public Texture texture;
            public string text;
        }

        public static Color color = Color.white;
        public static readonly List<Drawn> drawn = new List<Drawn>();

        public static void DrawTexture(Rect position, Texture image) => drawn.Add(new Drawn { rect = position, color = color, texture = image });
        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(new Drawn { rect = position, color = color, text = text });

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            // Typed characters go to any field under the mouse, whereas Unity sends them only to
            // the field that has keyboard focus after a click.
            float mx = Input.mousePosition.x, my = Screen.height - Input.mousePosition.y;
            if (mx >= position.x && mx < position.x + position.width && my >= position.y && my < position.y + position.height)
                text += Input.inputString;
            if (text.Length > maxLength) text = text.Substring(0, maxLength);
            drawn.Add(new Drawn { rect = position, color = color, text = text });
            return text;
        }
    }

    // Unity's part that the start plays: the scenes by index, and the frame.
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int? levelToLoad;
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Register(int index, Action build) => scenes[index] = build;

        // replaces the whole scene; its scripts get Awake, all of them with the fields the scene set
        public static void Load(int index)
        {
            objects = new List<GameObject>();
            touching.Clear();
            destroyed.Clear();
            levelToLoad = null;
            scenes[index]();
            foreach (GameObject go in objects.ToList())
                Wake(go);
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                if (!m.awake)
                {
                    m.awake = true;
                    Send(m, "Awake");
                }
        }

        static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(c, args);
        }

        static void Each(List<GameObject> live, string message)
        {
            foreach (GameObject go in live)
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                    if (go.activeSelf && m.enabled && m.started)
                        Send(m, message);
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<GameObject> live = objects.ToList();
            foreach (GameObject go in live)
            {
                Wake(go);
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                    if (go.activeSelf && m.enabled && !m.started)
                    {
                        m.started = true;
                        Send(m, "Start");
                    }
            }
            foreach (GameObject go in live)
            {
                Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
                if (go.activeSelf && rb != null)
                {
                    // Objects move by velocity only, with no gravity or collision response, unlike
                    // Unity's 2D physics.
                    go.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
                    go.transform.rotation.eulerAngles.z += rb.angularVelocity * Time.deltaTime;
                }
            }
            Triggers(live);
            Each(live, "Update");
            GUI.drawn.Clear();
            // OnGUI runs once a frame here, whereas Unity calls it at least twice a frame, for
            // layout and repaint, and again for each input event.
            Each(live, "OnGUI");
            foreach (GameObject go in destroyed)
            {
                objects.Remove(go);
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            destroyed.Clear();
            Input.EndFrame();
            if (levelToLoad != null) Load(levelToLoad.Value);
        }

        // two enabled circle colliders on active objects that begin to overlap tell every script on both objects
        static void Triggers(List<GameObject> live)
        {
            // Unlike Unity, no Rigidbody2D is needed on either side, and OnTriggerExit2D and
            // OnTriggerStay2D are never sent.
            var now = new HashSet<(Collider2D, Collider2D)>();
            List<CircleCollider2D> colliders = live.Where(go => go.activeSelf).Select(go => go.GetComponent<CircleCollider2D>()).Where(c => c != null).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    Vector2 d = (Vector2)a.transform.position - b.transform.position;
                    if (!a.enabled || !b.enabled || Math.Sqrt(d.x * d.x + d.y * d.y) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", b);
                    foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", a);
                }
            touching = now;
        }

        // the text the screen shows: the labels drawn in the last frame and the text meshes, a shadow drawn just before its text left out
        public static List<string> ScreenText()
        {
            IEnumerable<string> meshes = objects.Where(go => go.activeSelf && go.GetComponent<TextMesh>() != null).Select(go => go.GetComponent<TextMesh>().text);
            var shown = new List<string>();
            bool shadow = false;
            foreach (string text in GUI.drawn.Where(d => d.text != null).Select(d => d.text).Concat(meshes))
            {
                shadow = !shadow && shown.Count > 0 && shown[shown.Count - 1] == text;
                if (!shadow) shown.Add(text);
            }
            return shown;
        }
    }
}
