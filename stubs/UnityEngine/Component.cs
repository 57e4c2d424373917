// Stand-in for UnityEngine.Component, Transform, RectTransform, MonoBehaviour and WaitForSeconds
// (Unity is not on these machines). Positions add up along the parents; rotation and scale are not
// propagated. Coroutines are driven by Host.Step.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }

            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 world = position;
                Attach(value);
                position = world;
            }
        }

        internal Transform root => _parent == null ? this : _parent.root;

        /// <summary>
        /// Sets the parent and keeps the local position.
        /// </summary>
        internal void Attach(Transform parent)
        {
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
        }

        internal void MoveTo(Transform replacement)
        {
            replacement.localPosition = localPosition;
            replacement.rotation = rotation;
            replacement.Attach(_parent);
            Attach(null);
            foreach (Transform child in children.ToList()) child.Attach(replacement);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMax;
    }

    public class MonoBehaviour : Component
    {
        internal readonly List<Routine> routines = new List<Routine>();
        internal bool started;

        /// <summary>
        /// Runs the routine at once up to its first yield; Host.Step resumes it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine running = new Routine(routine);
            if (!running.Advance()) routines.Add(running);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a yielded IEnumerator runs nested, null waits a frame, WaitForSeconds
    /// waits for that much scaled time.
    /// </summary>
    internal sealed class Routine
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private int _frame;
        private double _time;

        internal Routine(IEnumerator routine)
        {
            _stack.Push(routine);
        }

        internal bool Ready => Host.frame >= _frame && Time.elapsed >= _time;

        /// <summary>
        /// Returns true when the routine has ended.
        /// </summary>
        internal bool Advance()
        {
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                _frame = Host.frame + 1;
                _time = Time.elapsed + (top.Current is WaitForSeconds wait ? wait.seconds : 0);
                return false;
            }

            return true;
        }
    }
}
