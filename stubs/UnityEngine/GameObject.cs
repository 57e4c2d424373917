// Stand-in for UnityEngine.GameObject (Unity is not on these machines): a scene object, or part of a
// prefab asset, with its Transform, its components, a tag and Unity's Find and SendMessage calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool keptOnLoad;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Transform())
        {
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = (Transform)Attach(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// In the scene: neither destroyed nor part of a prefab asset.
        /// </summary>
        internal bool InScene => !destroyed && !transform.root.gameObject.asset;

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            if (component is Transform replacement)
            {
                // As in Unity, a RectTransform takes the place of the Transform.
                transform.MoveTo(replacement);
                components[0] = replacement;
                replacement.gameObject = this;
                transform = replacement;
            }
            else
            {
                Attach(component);
            }

            Serializer.FillNulls(component);
            if (InScene) Host.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>
        /// Calls the method of that name on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) Host.Send(behaviour, methodName, value);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.SceneObjects().Where(o => o.tag == tag).ToArray();
        }
    }
}
