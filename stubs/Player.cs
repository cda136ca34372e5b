// Stand-in for the Unity engine's player loop: loads the scenes that the start registers by name,
// runs fixed frames (Awake, Start, Update, Invoke), takes typed input in place of the mouse and
// prints a text screen in place of the renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 0.02f;

        internal static List<Transform> roots = new List<Transform>();

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static bool building;
        private static string nextScene;
        private static int frame;

        public static string SceneName { get; private set; }

        public static bool HasQuit { get; internal set; }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Starts the player on a scene, as a new run of the game.
        /// </summary>
        public static void Begin(string firstScene)
        {
            HasQuit = false;
            LoadScene(firstScene);
        }

        public static void Run(string firstScene, TextReader input, TextWriter output)
        {
            Begin(firstScene);
            output.WriteLine(Screen());
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length > 0) output.WriteLine(Execute(line));
            }
        }

        /// <summary>
        /// Runs one typed command (click NAME, hover NAME, leave NAME, wait SECONDS) and returns the
        /// screen after it, or what was wrong with the command.
        /// </summary>
        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            string argument = words.Length > 1 ? words[1].Trim() : "";

            if (command == "wait")
            {
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0f)
                    return "Not a number of seconds: '" + argument + "'";
                for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !HasQuit; i--) RunFrame(null);
                return Screen();
            }
            if (command != "click" && command != "hover" && command != "leave")
                return "Unknown command: '" + line.Trim() + "' (click NAME, hover NAME, leave NAME, wait SECONDS)";

            GameObject target = Find(argument);
            if (target == null) return "No object named '" + argument + "'";
            RunFrame(() => Point(command, target));
            return Screen();
        }

        public static GameObject Find(string name)
        {
            return Objects().FirstOrDefault(gameObject => gameObject.name == name);
        }

        /// <summary>
        /// The visible objects in hierarchy order: texts, buttons and images.
        /// </summary>
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder("== " + SceneName + " ==\n");
            foreach (Transform root in roots) Show(root, 0, screen);
            return screen.ToString();
        }

        private static void Show(Transform transform, int depth, StringBuilder screen)
        {
            GameObject gameObject = transform.gameObject;
            if (!gameObject.activeSelf) return;
            string indent = new string(' ', depth * 2);
            foreach (Component component in gameObject.components)
            {
                if (component is Button button)
                    screen.Append(indent + "[" + gameObject.name + "]" + (button.interactable ? "" : " (not interactable)") + "\n");
                else if (component is TMP_Text label)
                    screen.Append(indent + gameObject.name + ": " + label.text + "\n");
                else if (component is Image image)
                    screen.Append(indent + gameObject.name + ": image " + (image.sprite != null ? image.sprite.name : "none")
                        + ", fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + "\n");
            }
            foreach (Transform child in transform.children) Show(child, depth + 1, screen);
        }

        internal static List<GameObject> Objects()
        {
            List<GameObject> objects = new List<GameObject>();
            foreach (Transform root in roots) Collect(root, objects);
            return objects;
        }

        private static void Collect(Transform transform, List<GameObject> objects)
        {
            objects.Add(transform.gameObject);
            foreach (Transform child in transform.children) Collect(child, objects);
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in Objects())
            {
                if (gameObject.activeInHierarchy) behaviours.AddRange(gameObject.components.OfType<MonoBehaviour>());
            }
            return behaviours;
        }

        internal static void RequestScene(string name)
        {
            if (scenes.ContainsKey(name))
                nextScene = name;
            else
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the build.");
        }

        /// <summary>
        /// Ends the loaded scene with its pending Invokes, builds the named one, then runs Awake on
        /// its active objects and Start before their first Update.
        /// </summary>
        private static void LoadScene(string name)
        {
            // The old scene's objects are dropped without any message, unlike Unity, which sends
            // OnDisable and OnDestroy to them as a scene unloads.
            roots = new List<Transform>();
            invokes.Clear();
            nextScene = null;
            SceneName = name;
            building = true;
            scenes[name]();
            building = false;
            foreach (MonoBehaviour behaviour in ActiveBehaviours()) behaviour.Call("Awake");
            StartBehaviours();
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            // While a builder runs, Awake is held back and called after the builder returns on
            // every active behaviour. Unity, by contrast, calls Awake at once when AddComponent is
            // used on an active object; outside a build this matches Unity.
            if (!building) behaviour.Call("Awake");
        }

        private static void StartBehaviours()
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }

        private static void RunFrame(Action input)
        {
            frame++;
            // The clock advances by exactly 0.02 s per frame, whatever time really passes, unlike
            // Unity, where frame length follows the real clock; wait 3 therefore runs 150 frames.
            Time.time = frame * FrameTime;
            StartBehaviours();
            if (input != null) input();
            RunDueInvokes();
            // Update is the only per-frame message; unlike Unity, no LateUpdate, FixedUpdate or
            // OnEnable is ever called.
            foreach (MonoBehaviour behaviour in ActiveBehaviours()) behaviour.Call("Update");
            if (nextScene != null) LoadScene(nextScene);
        }

        private static void Point(string command, GameObject target)
        {
            if (!target.activeInHierarchy) return;
            if (command == "click")
            {
                Button button = target.GetComponent<Button>();
                if (button != null && button.interactable) button.onClick.Invoke();
            }
            else if (command == "hover")
            {
                foreach (IPointerEnterHandler handler in target.components.OfType<IPointerEnterHandler>().ToList())
                    handler.OnPointerEnter(new PointerEventData());
            }
            else
            {
                foreach (IPointerExitHandler handler in target.components.OfType<IPointerExitHandler>().ToList())
                    handler.OnPointerExit(new PointerEventData());
            }
        }

        internal static void Schedule(MonoBehaviour behaviour, string method, float delay)
        {
            invokes.Add((behaviour, method, Time.time + delay));
        }

        internal static void Cancel(MonoBehaviour behaviour, string method)
        {
            invokes.RemoveAll(call => call.behaviour == behaviour && (method == null || call.method == method));
        }

        private static void RunDueInvokes()
        {
            while (true)
            {
                // Half a frame of slack keeps float rounding from pushing a call into the next frame.
                int next = -1;
                for (int i = 0; i < invokes.Count; i++)
                {
                    if (invokes[i].due <= Time.time + FrameTime / 2f && (next < 0 || invokes[i].due < invokes[next].due)) next = i;
                }
                if (next < 0) return;
                (MonoBehaviour behaviour, string method, float due) call = invokes[next];
                invokes.RemoveAt(next);
                call.behaviour.Call(call.method);
            }
        }
    }
}
