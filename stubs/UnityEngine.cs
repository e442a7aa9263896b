// Stand-in for the Unity engine (UnityEngine): only the members this game calls, doing their plain
// work, and what the host program needs to run frames. Not the engine: nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the tree: names, active flags, every component field by field; references into
        /// the tree point at the copies, lists too, and each UnityEvent is a copy of its own.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> nodes = new List<GameObject>();
            Collect(original, nodes);
            foreach (GameObject node in nodes)
            {
                // The copy keeps the original's name; Unity would append (Clone) to the name of
                // the copy made from original.
                GameObject copy = new GameObject(node.name) { active = false };
                map[node] = copy;
                map[node.transform] = copy.transform;
                foreach (Component c in node.components)
                {
                    if (c is Transform) continue;
                    Component cc = (Component)Activator.CreateInstance(c.GetType());
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                    map[c] = cc;
                }
            }
            Func<object, object> Map = null;
            Map = v =>
            {
                if (v is Object o && map.TryGetValue(o, out Object m)) return m;
                if (v is Events.UnityEvent e) return e.Copy();
                if (!(v is IList list) || !v.GetType().IsGenericType) return v;
                IList newList = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) newList.Add(Map(item));
                return newList;
            };
            foreach (GameObject node in nodes)
            {
                foreach (Component c in node.components)
                {
                    Component cc = (Component)map[c];
                    if (c is Transform t)
                    {
                        cc.transform.position = t.position;
                        ((RectTransform)cc.transform).anchoredPosition = ((RectTransform)t).anchoredPosition;
                        continue;
                    }
                    for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                    {
                        // Every instance field, private ones included, is copied up to
                        // MonoBehaviour. Unity copies only serialized fields, so private state
                        // reaches the copy here but not in Unity.
                        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(cc, Map(f.GetValue(c)));
                    }
                }
                if (node != original) ((Transform)map[node.transform]).SetParent((Transform)map[node.transform.parent]);
            }
            foreach (GameObject node in nodes) ((GameObject)map[node]).active = node.active;
            GameObject clone = (GameObject)map[original];
            clone.transform.SetParent(parent);
            return clone;
        }

        internal static void Collect(GameObject go, List<GameObject> nodes)
        {
            nodes.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, nodes);
        }
    }

    public class GameObject : Object
    {
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            Host.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent, through Wake. Unlike Unity, no OnEnable or OnDisable is ever sent
        /// when activity changes.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Host.Wake(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        /// <summary>
        /// An active object by its path from a root; null when there is none.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in Host.roots)
            {
                if (root.name != names[0] || !root.active) continue;
                // A name without a slash matches only a root object here. Unity's GameObject.Find
                // searches every active object in the scene by that name.
                Transform t = names.Length == 1 ? root.transform : root.transform.Find(names[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        /// <summary>
        /// A plain field in this stub: setting it or changing the parent leaves children and parent
        /// untouched, whereas Unity keeps world and local positions tied to the hierarchy.
        /// </summary>
        public Vector3 position;

        public void SetParent(Transform newParent)
        {
            if (parent == null) Host.roots.Remove(gameObject); else parent.children.Remove(this);
            parent = newParent;
            if (parent == null) Host.roots.Add(gameObject); else parent.children.Add(this);
            Host.Wake(gameObject);
        }

        /// <summary>
        /// A descendant by its path of child names, active or not.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == n);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// Plays named states; the host gives a state a timed event, a method called by name on the
    /// animator's GameObject.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        private Dictionary<string, KeyValuePair<float, string>> events = new Dictionary<string, KeyValuePair<float, string>>();
        private string state;
        private float time;

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        public void AddEvent(string stateName, float at, string method)
        {
            events[stateName] = new KeyValuePair<float, string>(at, method);
        }

        void Update()
        {
            if (state == null) return;
            float before = time;
            time += Time.deltaTime;
            if (events.TryGetValue(state, out KeyValuePair<float, string> e) && before < e.Key && time >= e.Key)
            {
                foreach (Component c in gameObject.components.ToArray())
                    if (c is MonoBehaviour m) Host.Send(m, e.Value);
            }
        }
    }

    public static class Resources
    {
        private static Dictionary<string, Object> handed = new Dictionary<string, Object>();

        /// <summary>
        /// For the host: hands in what Load gives by that path, as Unity's build would.
        /// </summary>
        public static void Add(string path, Object obj) { handed[path] = obj; }

        public static T Load<T>(string path) where T : Object => handed.TryGetValue(path, out Object o) ? o as T : null;

        /// <summary>
        /// One asset per file under dataPath/Resources/path, named by the file, sorted by name.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string dir = Path.Combine(Application.dataPath, "Resources", path);
            if (!Directory.Exists(dir)) return new T[0];
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            // Each asset is a new T with only its name set; Unity would load the file's content
            // into it.
            return Array.ConvertAll(files, f => new T { name = Path.GetFileNameWithoutExtension(f) });
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder of the running program, not the Assets or data folder that Unity gives.
        /// </summary>
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/');
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GuestShop");
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class JsonUtility
    {
        private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with IncludeFields writes public properties as well as public fields
        /// but no private ones. Unity's JsonUtility skips properties and includes private fields
        /// marked for serialization.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>
    /// Whole numbers by key, kept in a file of key=value lines under persistentDataPath.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] kv = line.Split(new[] { '=' }, 2);
                    if (kv.Length == 2) prefs[kv[0]] = kv[1];
                }
            }
            return prefs;
        }

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in prefs) lines.Add(kv.Key + "=" + kv.Value);
            // Each SetInt rewrites the whole file at once, whereas Unity keeps values in memory
            // until Save or quit.
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(string name) => name == Host.key;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// max is never returned here, since NextDouble stays below 1; Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>
    /// For the host program only, Unity's own part: the scene's root objects, a frame step (Start
    /// once, then Update, by name, for each active MonoBehaviour in scene order; then the tweens),
    /// a key press for the next frame. An exception is logged and the frame goes on.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static string key;
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Unloads the scene: no roots, no running tweens.
        /// </summary>
        public static void Clear()
        {
            roots.Clear();
            DG.Tweening.Tweener.running.Clear();
        }

        public static void Press(string name) { key = name; }

        /// <summary>
        /// Every object of the scene, active or not, in scene order.
        /// </summary>
        public static List<GameObject> All()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Object.Collect(root, all);
            return all;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (GameObject go in All())
            {
                foreach (Component c in go.components.ToArray())
                {
                    // There is no enabled flag, so every MonoBehaviour on an active object gets
                    // Start and Update. No LateUpdate is ever sent, unlike in Unity.
                    if (!(c is MonoBehaviour m) || !go.activeInHierarchy) continue;
                    if (!m.started)
                    {
                        m.started = true;
                        Send(m, "Start");
                    }
                    Send(m, "Update");
                }
            }
            try
            {
                DG.Tweening.Tweener.Step(deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            key = null;
        }

        internal static void Send(MonoBehaviour m, string method)
        {
            if (!methods.TryGetValue((m.GetType(), method), out MethodInfo info))
            {
                for (Type t = m.GetType(); t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(m.GetType(), method)] = info;
            }
            try
            {
                info?.Invoke(m, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Awake, once, for each MonoBehaviour of an object that is now active in the scene.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && !m.awoken)
                {
                    m.awoken = true;
                    Send(m, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }
}
