// Stand-in for the Unity engine: the frame loop, scene loading, script messages, coroutines, time,
// input, and the plain engine statics. The class Host is the part a host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static double clock;
        private static double fixedClock;
        private static int frameCount;
        private static bool loading;
        internal static int activeScene;
        internal static int pendingScene = -1;

        /// <summary>
        /// Scene builders in build order; a builder creates the scene's objects.
        /// </summary>
        public static readonly List<Action> scenes = new List<Action>();

        /// <summary>
        /// The name of each clip an AudioSource started, in order.
        /// </summary>
        public static readonly List<string> played = new List<string>();

        /// <summary>
        /// Destroys every object and clears the engine's state, so that a new game can start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.kept = false;
                toDestroy.Add(gameObject);
            }
            EndOfFrame();
            scenes.Clear();
            played.Clear();
            routines.Clear();
            Physics2D.touching.Clear();
            Input.held.Clear();
            Input.axes.Clear();
            Input.EndFrame();
            // Reseeded with 1 on every Reset, so runs repeat exactly; Unity seeds its Random
            // differently at each start.
            Random.generator = new System.Random(1);
            Cursor.visible = true;
            clock = fixedClock = 0;
            frameCount = 0;
            Time.time = 0;
            pendingScene = -1;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes its
        /// objects in creation order.
        /// </summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject gameObject in objects)
            {
                Transform root = gameObject.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                if (!root.gameObject.kept)
                {
                    toDestroy.Add(gameObject);
                }
            }
            EndOfFrame();
            activeScene = index;
            loading = true;
            scenes[index]();
            loading = false;
            AwakeActive();
        }

        /// <summary>
        /// Runs one frame: Start for new scripts, the fixed steps that fit (FixedUpdate, then the
        /// physics step), Update, coroutines, destroys and a pending scene load.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            clock += deltaTime;
            Time.time = (float)clock;
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Running())
            {
                if (!behaviour.started && behaviour.enabled)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            // Unlike Unity, there is no maximum timestep here, so one long frame runs every fixed
            // step that fits.
            while (fixedClock + Time.fixedDeltaTime <= clock + 1e-6)
            {
                fixedClock += Time.fixedDeltaTime;
                Time.time = (float)fixedClock;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics2D.Simulate();
            }
            Time.time = (float)clock;
            Time.deltaTime = deltaTime;
            SendAll("Update");
            foreach (Routine routine in routines.ToArray())
            {
                MonoBehaviour owner = routine.owner;
                if (owner == null || !owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (frameCount >= routine.frame && Time.time >= routine.until && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            Input.EndFrame();
            EndOfFrame();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                if (!loading && behaviour.gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
            if (component is BoxCollider2D collider)
            {
                colliders.Add(collider);
            }
            if (component is Rigidbody2D body)
            {
                bodies.Add(body);
            }
        }

        /// <summary>
        /// Awake for every script on an active object that has not had it yet.
        /// </summary>
        internal static void AwakeActive()
        {
            if (loading)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (Component component in target.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    Call(behaviour, message, argument);
                }
            }
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.started && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, message);
                }
            }
        }

        private static MonoBehaviour[] Running()
        {
            return behaviours.FindAll(b => !b.destroyed && b.awoken && b.gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// Finds a message by name, private ones included, as the engine does.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string message, object argument = null)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                // The return value is dropped, so an IEnumerator Start or other message does not
                // run as a coroutine as it would in Unity.
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield: WaitForSeconds waits in game time, anything else a
        /// frame.
        /// </summary>
        private static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds waits exactly one frame, so a nested IEnumerator
            // is not run as a sub-coroutine, unlike Unity.
            routine.until = wait == null ? 0 : Time.time + wait.seconds;
            routine.frame = frameCount + 1;
            return true;
        }

        private static void EndOfFrame()
        {
            foreach (Object target in toDestroy.ToArray())
            {
                Kill(target);
            }
            toDestroy.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        private static void Kill(Object target)
        {
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.destroyed = true;
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
            }
            else if (target is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
            public int frame;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame's length; fixedDeltaTime inside FixedUpdate.
        /// </summary>
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Virtual buttons and axes, held by the host.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<string> held = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> heldBefore = new HashSet<string>();

        public static bool GetButton(string name)
        {
            // A name never held just reads false; Unity throws for a button that is not set up in
            // its input settings.
            return held.Contains(name);
        }

        public static bool GetButtonDown(string name)
        {
            return held.Contains(name) && !heldBefore.Contains(name);
        }

        public static bool GetButtonUp(string name)
        {
            return !held.Contains(name) && heldBefore.Contains(name);
        }

        public static float GetAxisRaw(string name)
        {
            // An axis that is not set reads 0; Unity throws for an axis that is not set up.
            return axes.TryGetValue(name, out float value) ? value : 0;
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are ignored; Unity's attribute keeps them as min and max.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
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
        /// Loads at the end of the frame.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            Host.pendingScene = buildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }
    }
}
