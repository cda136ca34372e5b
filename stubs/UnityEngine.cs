// Stand-in for the Unity engine: a plain replacement for the parts of UnityEngine, UnityEngine.UI,
// UnityEngine.EventSystems, UnityEngine.SceneManagement and TMPro that the scripts in src/ call.
// It is not the engine: no renderer, physics, editor or asset loading. Player.cs runs it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindAnyObjectByType<T>();
        }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            foreach (GameObject gameObject in Player.Objects())
            {
                T found = gameObject.GetComponent<T>();
                if (found != null && gameObject.activeInHierarchy) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                T found = current.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                // Inactive children are searched too, unlike Unity, whose GetComponentInChildren()
                // skips inactive objects by default.
                if (found == null) found = child.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Player.Schedule(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Player.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Player.Cancel(this, methodName);
        }

        // Awake, Start, Update and invoked methods are private, found by name as the engine does.
        internal void Call(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An exception from the called method comes out wrapped in a TargetInvocationException
            // and stops the run, unlike Unity, which logs an exception from a message or Invoke
            // and carries on.
            if (method != null) method.Invoke(this, null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object here is a UI object, so its transform is a RectTransform.
            transform = AddComponent<RectTransform>();
            Player.roots.Add(transform);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes. Unlike Unity, no OnEnable or OnDisable runs, and a behaviour
            // whose object is first activated here never gets Awake.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) Player.Awaken(behaviour);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        private List<Transform> Siblings
        {
            get { return parent != null ? parent.children : Player.roots; }
        }

        public void SetParent(Transform newParent)
        {
            // Only the hierarchy lists change, unlike Unity, whose SetParent by default keeps the
            // world position by adjusting the local position, rotation and scale.
            Siblings.Remove(this);
            parent = newParent;
            Siblings.Add(this);
        }

        public void SetAsLastSibling()
        {
            Siblings.Remove(this);
            Siblings.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        /// <summary>
        /// A plain writable field, unlike Unity, where RectTransform.rect is a read-only property
        /// worked out from anchors and size.
        /// </summary>
        public Rect rect;
    }

    public struct Rect
    {
        public float width;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 vector)
        {
            return new Vector3(vector.x, vector.y, 0f);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public static class Mathf
    {
        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        public static int Clamp(int value, int min, int max)
        {
            return Math.Clamp(value, min, max);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Clamp(value, min, max);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime
        {
            get { return Player.FrameTime; }
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // The top value is never returned, since NextDouble stays below 1, unlike Unity's
            // float Range, which includes it.
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Kept in a text file of "key=value" lines, read on every call, so they last between runs.
    /// The PLAYERPREFS_FILE environment variable points it at another file.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnityStandIn", "PlayerPrefs.txt");
            }
        }

        private static Dictionary<string, string> Load()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int split = line.IndexOf('=');
                    if (split > 0) prefs[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
            return prefs;
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            // Each SetInt rewrites the file at once, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, prefs.Select(pref => pref.Key + "=" + pref.Value));
        }

        public static void DeleteAll()
        {
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Player.HasQuit = true;
        }
    }

    public class Sprite : Object
    {
    }

    public class Canvas : MonoBehaviour
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class SerializeFieldAttribute : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void RemoveAllListeners()
            {
                listeners.Clear();
            }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Player.RequestScene(sceneName);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// A concrete component with a plain text field, unlike TextMesh Pro, where TMP_Text is an
        /// abstract base class and text is a property.
        /// </summary>
        public string text;
    }
}
