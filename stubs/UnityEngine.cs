// Stand-in for the Unity engine: only the types and members that the game's scripts call, behaving
// as Unity does where a job depends on it (objects and components, Awake/Start/Update, scenes,
// coroutines, a frame clock). Engine is the stand-in's own handle for the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> roots = new List<GameObject>();
        // What the stand-ins did (URL opened, share, ad, store, game services' UI) since it was last emptied.
        public static readonly List<string> said = new List<string>();
        public static string scene;
        public static bool quit;
        public static event Action OnReset;
        internal static string nextScene;
        internal static bool building, endOfFrame;
        internal static int frame;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void Say(string text) { said.Add(text); }

        // Every object, depth first; an object that keep refuses is left out with all below it.
        public static IEnumerable<GameObject> All(Func<GameObject, bool> keep = null, IEnumerable<GameObject> from = null) =>
            (from ?? roots).ToArray().Where(o => keep == null || keep(o))
                .SelectMany(o => All(keep, o.transform.children.Select(c => c.gameObject)).Prepend(o));

        static MonoBehaviour[] Behaviours() =>
            All(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        public static void Frame()
        {
            if (nextScene != null)
                Load();
            frame++;
            // The frame time is fixed at 1/60 s here. Unity measures it from real time, so it
            // varies from frame to frame.
            Time.deltaTime = 1 / 60f;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
                if (b && !b.started) { Awaken(b); b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b && b.started) Call(b, "Update");
            Input.up.Clear();
            LeanTween.Update();
            Resume();
            endOfFrame = true;
            Resume();
            endOfFrame = false;
        }

        public static bool Busy => nextScene != null || coroutines.Count > 0 || LeanTween.tweens.Count > 0 || Behaviours().Any(b => !b.started);

        // Runs frames until nothing is pending (a scene to load, a coroutine, a tween, a Start).
        public static void RunUntilIdle()
        {
            for (int i = 0; i < 100000 && !quit && (i == 0 || Busy); i++)
            {
                Frame();
                if (coroutines.Any(c => c.wait is WWW w && !w.isDone))
                    Thread.Sleep(1);
            }
        }

        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds; Time.time < end && !quit; )
                Frame();
        }

        // Ends every object, kept ones too, and what the stand-ins hold: a new start of the game.
        public static void Reset()
        {
            foreach (GameObject o in roots.ToArray())
                Object.Destroy(o);
            coroutines.Clear();
            LeanTween.tweens.Clear();
            said.Clear();
            nextScene = scene = null;
            quit = false;
            OnReset?.Invoke();
        }

        static void Load()
        {
            foreach (GameObject o in roots.ToArray())
                if (!o.kept) Object.Destroy(o);
            scene = nextScene;
            nextScene = null;
            Build(scenes[scene]);
        }

        // Awake runs once all of the scene's objects exist, as when Unity loads a scene.
        static void Build(Action build)
        {
            building = true;
            try { build(); } finally { building = false; }
            foreach (MonoBehaviour b in Behaviours())
                Awaken(b);
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (building || b.awoken || !b || !b.gameObject.activeInHierarchy)
                return;
            b.awoken = true;
            Call(b, "Awake");
        }

        static void Call(MonoBehaviour b, string message)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null)
                    continue;
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
        }

        internal static Coroutine Start(Component owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Resume()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c)) Step(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds s: return Time.time >= c.until;
                case WaitForEndOfFrame e: return endOfFrame;
                case WWW w: return w.isDone;
                default: return frame > c.frameYielded;
            }
        }

        static void Step(Coroutine c)
        {
            if (c.owner is not null && !c.owner)
            {
                c.Stop();
                return;
            }
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator e = c.stack.Peek();
                    if (!e.MoveNext()) { c.stack.Pop(); continue; }
                    if (e.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                    c.wait = e.Current;
                    c.frameYielded = frame;
                    c.until = Time.time + ((e.Current as WaitForSeconds)?.seconds ?? 0);
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            c.Stop();
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
        {
            if (Gone(o))
                return;
            if (o is GameObject g)
            {
                g.transform.Detach();
                foreach (GameObject d in Engine.All(null, new[] { g }))
                    foreach (Object c in d.components.Prepend<Object>(d))
                        c.destroyed = true;
            }
            // The object counts as gone at once. Unity destroys at the end of the current frame,
            // so there the object still compares non-null until then.
            o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o) { ((o as Component)?.gameObject ?? (GameObject)o).kept = true; }

        // A copy with its own components; references inside the copied hierarchy point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, copies);
            copy.name += "(Clone)";
            copy.transform.parent = null;
            Engine.roots.Add(copy);
            foreach (Component c in copies.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mine))
                            f.SetValue(c, mine);
            foreach (MonoBehaviour b in copies.Values.OfType<MonoBehaviour>())
                Engine.Awaken(b);
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = (GameObject)source.MemberwiseClone();
            copies[source] = copy;
            copy.kept = false;
            copy.components = new List<Component>();
            foreach (Component c in source.components)
            {
                Component mine = (Component)c.MemberwiseClone();
                mine.gameObject = copy;
                mine.Cloned();
                copy.components.Add(mine);
                copies[c] = mine;
            }
            copy.transform = (RectTransform)copies[source.transform];
            foreach (RectTransform child in source.transform.children)
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public bool activeSelf = true;
        public RectTransform transform;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.roots.Add(this);
            transform = AddComponent<RectTransform>();
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag. Unity calls Awake right away when an inactive object is first
        /// activated, but here that waits for the Start pass of the next Frame.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.Awaken(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public RectTransform transform => gameObject.transform;
        internal virtual void Cloned() { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal override void Cloned() { awoken = started = false; }
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
    }

    public class RectTransform : Component
    {
        public RectTransform parent;
        public List<RectTransform> children = new List<RectTransform>();
        public Vector2 sizeDelta, anchoredPosition, offsetMin, offsetMax;
        public Vector3 localPosition, localScale = Vector3.one;
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
        internal override void Cloned() { children = new List<RectTransform>(); }

        internal void Detach()
        {
            if (parent is null) Engine.roots.Remove(gameObject);
            else parent.children.Remove(this);
        }

        public void SetParent(RectTransform p)
        {
            Detach();
            parent = p;
            if (p is null) Engine.roots.Add(gameObject);
            else p.children.Add(this);
        }
    }

    public class CanvasGroup : Component { public float alpha; }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string trigger;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        // The animation event that a trigger's clip calls when it ends.
        public readonly Dictionary<string, Action> events = new Dictionary<string, Action>();

        public void SetTrigger(string name)
        {
            trigger = name;
            if (events.TryGetValue(name, out Action e))
                Engine.Start(this, Clip(e));
        }

        IEnumerator Clip(Action e)
        {
            yield return new WaitForSeconds(0.5f);
            e();
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal Component owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frameYielded;
        internal float until;
        internal bool done;

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    // A real HTTP GET; .NET's HttpClient takes HTTP_PROXY by itself.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly System.Threading.Tasks.Task<byte[]> task;

        public WWW(string url) { task = client.GetByteArrayAsync(url); }
        public bool isDone => task.IsCompleted;
        public string error => task.IsFaulted ? task.Exception.InnerException.Message : null;
        public byte[] bytes => task.IsCompletedSuccessfully ? task.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public enum TextureFormat { RGB24 }

    // No renderer: a texture keeps the bytes of its picture.
    public class Texture2D : Object
    {
        public int width, height;
        byte[] data = new byte[0];

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Any bytes are accepted and true is always returned. Unity returns false for data that is
        /// not PNG or JPG.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        /// <summary>
        /// This gives back the bytes last loaded, not a fresh JPG encoding as in Unity.
        /// </summary>
        public byte[] EncodeToJPG() => data;
        /// <summary>
        /// Nothing is read here. Unity copies screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int x, int y) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class TextAsset : Object { public string text; }

    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored and a TextAsset is always loaded. Unity loads an asset of
        /// the given type.
        /// </summary>
        public static Object Load(string path, Type type) => Load<TextAsset>(path);

        // Reads Resources/<path>.<any extension> beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    // Public fields, as Unity's; empty text gives null, as Unity's.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), options);
    }

    public enum SystemLanguage { Unknown, English, Portuguese, Spanish, French, Italian, German, Chinese, ChineseSimplified, ChineseTraditional, Japanese, Korean, Swedish, Czech, Thai, Russian, Turkish, Hungarian, Polish, Finnish, Dutch, Danish, Romanian, Indonesian }

    public static class Application
    {
        public static int targetFrameRate;
        public static string productName = "HigherLower";
        public static string persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/DefaultCompany", productName);
        // From LANG: it_IT gives Italian, pt_BR Portuguese, ...
        public static SystemLanguage systemLanguage = Language(Environment.GetEnvironmentVariable("LANG") ?? "");

        static SystemLanguage Language(string lang)
        {
            string[] codes = "en English pt Portuguese es Spanish fr French it Italian de German zh Chinese ja Japanese ko Korean sv Swedish cs Czech th Thai ru Russian tr Turkish hu Hungarian pl Polish fi Finnish nl Dutch da Danish ro Romanian id Indonesian".Split(' ');
            int i = Array.IndexOf(codes, lang.Length < 2 ? "" : lang.Substring(0, 2));
            return i < 0 || i % 2 == 1 ? SystemLanguage.Unknown : Enum.Parse<SystemLanguage>(codes[i + 1]);
        }

        public static void OpenURL(string url) { Engine.Say("URL opened: " + url); }
        public static void Quit() { Engine.quit = true; }
    }

    public static class Time { public static float deltaTime, time; }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        // The key goes up before the next frame, and is seen up for that frame only.
        public static void Release(KeyCode key) { up.Add(key); }
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
    }

    public static class Mathf { public static float Abs(float f) => Math.Abs(f); }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public struct Vector4 { }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As Unity: the scene changes at the next frame.
        public static void LoadScene(string name) { Engine.nextScene = name; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color;
        public RectTransform rectTransform => gameObject.transform;
    }

    public class Text : Graphic { public string text; }

    public class Image : Graphic { public Sprite sprite; }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override void Cloned() { onClick = new ButtonClickedEvent(); }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
        }
    }

    public class Dropdown : Component
    {
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public Button.ButtonClickedEvent onValueChanged = new Button.ButtonClickedEvent();
        int selected;

        // As Unity: a new value shows in the caption and calls onValueChanged.
        public int value
        {
            get => selected;
            set
            {
                // The value is not clamped. Unity clamps it to the option range, but here an index
                // past the options is stored and only the caption refresh skips it.
                if (selected == value)
                    return;
                selected = value;
                RefreshShownValue();
                onValueChanged.Invoke();
            }
        }

        public void AddOptions(List<OptionData> added)
        {
            options.AddRange(added);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (selected < options.Count)
                captionText.text = options[selected].text;
        }

        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData(string text, Sprite image = null) { this.text = text; this.image = image; }
        }
    }
}
