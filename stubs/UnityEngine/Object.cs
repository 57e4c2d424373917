// Stand-in for UnityEngine.Object and ScriptableObject (Unity is not on these machines):
// Instantiate copies a whole hierarchy the way Unity's serializer does, Destroy takes effect at the
// end of the frame, and a destroyed object compares equal to null afterwards.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copy(original, null, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Copy(original, parent, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Host.destroying.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Host.SceneObjects().SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static T Copy<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyObject(source, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component) Serializer.CopyFields(pair.Key, pair.Value, copies);
            }

            if (parent != null) root.transform.Attach(parent);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation;
            }

            if (root.InScene)
            {
                // Only Awake is sent, unlike Unity, which sends OnEnable right after Awake to each
                // active behaviour.
                foreach (Component component in root.GetComponentsInChildren<Component>()) Host.Send(component, "Awake");
            }

            return (T)copies[original];
        }

        private static GameObject CopyObject(GameObject original, Dictionary<Object, Object> copies)
        {
            Transform transform = (Transform)Activator.CreateInstance(original.transform.GetType());
            // The copy keeps the original's name, unlike Unity, which appends (Clone) to the name
            // of the root of an instantiated hierarchy.
            GameObject copy = new GameObject(original.name, transform) { tag = original.tag };
            copies[original] = copy;
            foreach (Component component in original.components)
            {
                copies[component] = component is Transform ? transform : copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }

            foreach (Transform child in original.transform.children)
            {
                CopyObject(child.gameObject, copies).transform.Attach(transform);
            }

            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = Activator.CreateInstance<T>();
            Serializer.FillNulls(asset);
            return asset;
        }
    }

    /// <summary>
    /// What Unity's serializer keeps of an object: its public fields of serializable types.
    /// </summary>
    internal static class Serializer
    {
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Only public fields are kept, unlike Unity, which also serializes non-public fields
            // marked SerializeField and skips public ones marked NonSerialized; neither attribute
            // is checked here.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly && IsSerializable(f.FieldType));
        }

        private static bool IsSerializable(Type type)
        {
            // Any value type counts as serializable here, while Unity serializes a custom struct
            // only when it is marked Serializable.
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return IsSerializable(type.GetElementType());
            if (IsList(type)) return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// Serialized fields of class, list or array type are never null.
        /// </summary>
        internal static void FillNulls(object target)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) != null || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) continue;
                field.SetValue(target, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true));
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo field in Fields(from.GetType())) field.SetValue(to, CopyValue(field.GetValue(from), copies));
        }

        /// <summary>
        /// References into the copied hierarchy point at the copies, other objects stay, and
        /// serializable values are copied, never shared.
        /// </summary>
        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return copies.TryGetValue(obj, out Object copy) ? copy : obj;
                case string or ValueType:
                    return value;
                case Array array:
                    Array newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), copies), i);
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, copies));
                    return newList;
                default:
                    object newValue = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, newValue, copies);
                    return newValue;
            }
        }
    }
}
