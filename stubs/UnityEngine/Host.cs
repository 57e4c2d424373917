// Stand-in for the Unity player loop, Time and Input (Unity is not on these machines). Host is what
// the editor and the player do: it empties the scene, makes prefab assets, sets input and advances
// one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static int frame;

        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Starts from an empty scene with time running.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToList()) Remove(gameObject);
            destroying.Clear();
            frame = 0;
            Time.timeScale = 1;
            Time.elapsed = 0;
            Input.Clear();
            SceneManagement.SceneManager.loadedScene = null;
        }

        /// <summary>
        /// A prefab asset: outside the scene, its components get no messages until it is instantiated.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { asset = true };
        }

        /// <summary>
        /// One frame: pending Starts, Rigidbody2D motion, Update, coroutines, then destroyed objects
        /// leave.
        /// </summary>
        public static void Step(float unscaledDelta)
        {
            frame++;
            Time.deltaTime = unscaledDelta * Time.timeScale;
            Time.elapsed += Time.deltaTime;
            Input.NextFrame();

            List<MonoBehaviour> starting;
            while ((starting = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in starting)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            foreach (Rigidbody2D body in SceneObjects().SelectMany(o => o.components).OfType<Rigidbody2D>().ToList())
            {
                // Each body moves by its velocity times the scaled frame time, once per Step,
                // unlike Unity, which moves bodies in fixed physics steps and applies gravity.
                body.position += body.velocity * Time.deltaTime;
            }

            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started).ToList()) Send(behaviour, "Update");

            foreach (MonoBehaviour behaviour in Behaviours().ToList())
            {
                foreach (Routine routine in behaviour.routines.Where(r => r.Ready).ToList())
                {
                    if (routine.Advance()) behaviour.routines.Remove(routine);
                }
            }

            foreach (Object obj in destroying.ToList())
            {
                if (obj is GameObject gameObject) Remove(gameObject);
                else if (obj is Component component && component.gameObject.components.Remove(component)) component.destroyed = true;
            }

            destroying.Clear();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => o.InScene);
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(o => o.components).OfType<MonoBehaviour>();
        }

        /// <summary>
        /// Calls a message method at any access level, the most derived one.
        /// </summary>
        internal static void Send(Component target, string methodName, params object[] args)
        {
            (Type, string) key = (target.GetType(), methodName);
            if (!Methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = target.GetType(); method == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                }

                Methods[key] = method;
            }

            // An exception thrown by a message method passes straight out of Send and so out of
            // Step, unlike Unity, which logs it and goes on calling the other scripts.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList()) Remove(child.gameObject);
            gameObject.transform.Attach(null);
            gameObject.destroyed = true;
            // Destroyed behaviours get no OnDisable or OnDestroy message here, unlike Unity, which
            // sends both to behaviours that were active.
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                (component as MonoBehaviour)?.routines.Clear();
            }

            objects.Remove(gameObject);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        internal static double elapsed;

        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static HashSet<string> _pressed = new HashSet<string>();
        private static HashSet<string> _down = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            // An axis that was never set gives 0 here, unlike Unity, which throws for an axis
            // missing from the input settings.
            return Axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        /// <summary>
        /// True during the one frame after the host pressed the button.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return _down.Contains(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            Axes[axisName] = value;
        }

        public static void Press(string buttonName)
        {
            _pressed.Add(buttonName);
        }

        internal static void NextFrame()
        {
            _down = _pressed;
            _pressed = new HashSet<string>();
        }

        internal static void Clear()
        {
            Axes.Clear();
            _pressed.Clear();
            _down.Clear();
        }
    }
}
