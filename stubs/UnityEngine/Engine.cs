// Stand-in for the game engine's player loop, input, scenes and settings, written for this
// project from what src/ calls; not the maker's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The part that the host drives: it registers the scene builder, steps frames and sets the
    /// input of the next frame.
    /// </summary>
    public static class Engine
    {
        internal class Job
        {
            public MonoBehaviour owner;
            public double due;
            public string method;
            public IEnumerator routine;
            public bool stopped;
        }

        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Job> jobs = new List<Job>();
        internal static double time;
        internal static bool building;
        internal static int scene;
        internal static int? nextScene;
        static System.Action<int> builder;

        /// <summary>
        /// The object under the pointer; it stays there until the host moves it.
        /// </summary>
        public static GameObject Pointer;
        public static bool Click, Scroll, Quit;
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

        public static void Register(System.Action<int> sceneBuilder)
        {
            builder = sceneBuilder;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return all.OfType<Transform>().Where(t => t && t.parent == null).Select(t => t.gameObject);
        }

        /// <summary>
        /// Starts from nothing: every object gone, the clock and the input cleared.
        /// </summary>
        public static void Reset()
        {
            foreach (Component component in all)
                component.destroyed = component.gameObject.destroyed = true;
            all.Clear();
            jobs.Clear();
            time = 0;
            nextScene = null;
            Pointer = null;
            Click = Scroll = Quit = false;
            Keys.Clear();
        }

        public static void Step(float deltaTime)
        {
            time += deltaTime;
            MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                if (Running(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in live.Where(Running))
                Call(behaviour, "Update");

            foreach (Job job in jobs.ToArray())
            {
                if (!job.owner || job.stopped)
                    jobs.Remove(job);
                else if (job.due <= time)
                {
                    jobs.Remove(job);
                    if (job.routine != null)
                        Resume(job.owner, job.routine);
                    else
                        Call(job.owner, job.method);
                }
            }

            if (nextScene != null)
                Load(nextScene.Value);
            foreach (Transform gone in all.OfType<Transform>().Where(t => t.destroyed))
                gone.parent = null;
            all.RemoveAll(c => c.destroyed);
            Click = Scroll = false;
            Keys.Clear();
        }

        static void Load(int index)
        {
            nextScene = null;
            foreach (GameObject root in Roots().Where(g => !g.kept).ToList())
                Object.Destroy(root);
            scene = index;
            building = true;
            builder(index);
            building = false;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.awake && Running(behaviour))
                    Wake(behaviour);
            }
        }

        static bool Running(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        internal static void Wake(GameObject g)
        {
            if (building || !g.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour)
                    Wake(behaviour);
            }
            foreach (Transform child in g.transform.children.ToArray())
                Wake(child.gameObject);
        }

        /// <summary>
        /// Runs a routine to its next yield; it goes on after WaitForSeconds's time, or on the next
        /// frame for anything else (a web request is done by then).
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext())
                    return;
            }
            catch (System.Exception e)
            {
                Report(e, owner.GetType().Name + " coroutine");
                return;
            }
            var wait = routine.Current as WaitForSeconds;
            jobs.Add(new Job { owner = owner, routine = routine, due = time + (wait != null ? wait.seconds : 1e-6) });
        }

        static void Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = null;
            for (System.Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            try
            {
                // The returned value is dropped, so an Awake, Start or Update written as an
                // IEnumerator never runs its body here, whereas Unity runs an IEnumerator Start as
                // a coroutine.
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e, behaviour.GetType().Name + "." + name);
            }
        }

        static void Report(System.Exception e, string where)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Debug.LogError(e.GetType().Name + " in " + where + ": " + e.Message);
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;

        public static Vector2 mouseScrollDelta
        {
            // Any scroll reads as exactly one step down (y = -1) for that frame, whereas Unity
            // reports the wheel's actual amount and sign, which is positive for scrolling up.
            get { return new Vector2(0f, Engine.Scroll ? -1f : 0f); }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can be pressed here, whereas Unity also reports the right and middle
            // buttons (1 and 2).
            return button == 0 && Engine.Click;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.Keys.Contains(key);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// There is no physics here: the ray hits the object under the host's pointer while that
        /// object is active and has a Collider.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // The ray and maxDistance are ignored here, whereas Unity casts against colliders
            // along the ray. A pointer object without a Collider gives a null collider and false.
            hitInfo = new RaycastHit();
            if (Engine.Pointer && Engine.Pointer.activeInHierarchy)
                hitInfo.collider = Engine.Pointer.GetComponent<Collider>();
            return hitInfo.collider;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            System.Console.WriteLine("error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// A folder named Data in the current directory, so that the game's files lie beside it.
        /// </summary>
        public static string dataPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Data");

        public static void OpenURL(string url)
        {
            System.Console.WriteLine("open: " + url);
        }

        public static void Quit()
        {
            System.Console.WriteLine("quit");
            // In Unity the player closes, but here only the flag the host reads is set, so the
            // current frame and later calls still run.
            Engine.Quit = true;
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        Windowed
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields that tests overwrite, whereas in Unity width and height are
        /// read-only and report the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.nextScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.scene };
        }
    }
}
