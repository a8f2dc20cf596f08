// Stand-in for UnityEngine.Object: names, Instantiate (deep copy of a GameObject hierarchy with
// references inside it re-pointed to the copies), Destroy at the end of the frame, Find*, and Unity's
// null rules (a destroyed object == null, and `if (obj)` is false).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }

        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj)
        {
            if (obj) PlayerLoop.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The flag goes on the root of the target's hierarchy, so a child or a component on a
            // child keeps its whole root alive; Unity only applies DontDestroyOnLoad to root
            // objects and logs a warning for any other.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (go is T t) found.Add(t);
                foreach (Component c in go.components)
                    if (c is T tc && !c.destroyed) found.Add(tc);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, position, rotation);
        }

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned in this stub; Unity's Instantiate also
            // copies other objects, such as a ScriptableObject.
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            PlayerLoop.suspend++;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, position.HasValue);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally
            {
                PlayerLoop.suspend--;
            }
            PlayerLoop.RefreshHierarchy(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            bool rect = source.transform is RectTransform;
            var copy = new GameObject(source.name, rect ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.activeSelfField = source.activeSelfField;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform from = source.transform, to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            // From a RectTransform only sizeDelta and pivot are copied here, while a Unity clone
            // keeps all of its RectTransform settings, such as anchors.
            if (rect)
            {
                ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
                ((RectTransform)to).pivot = ((RectTransform)from).pivot;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in from.children.ToList())
                CopyHierarchy(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        static readonly HashSet<Type> EngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour)
        };

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && !EngineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
        }

        /// <summary>What Unity copies: serialized fields (engine components keep their own state too).</summary>
        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetCustomAttribute<SerializeField>() != null;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is DateTime || value is TimeSpan || value is Type) return value;
            // Two fields that hold the same plain object get one shared copy here; Unity
            // serializes plain classes inline, so without SerializeReference each field gets its
            // own copy.
            if (map.TryGetValue(value, out object copied)) return copied;
            // Delegate fields are copied with their targets re-pointed to the clones; Unity does
            // not serialize delegates, so a Unity clone keeps what its own field initializer set.
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    object target = part.Target != null && map.TryGetValue(part.Target, out object m) ? m : part.Target;
                    result = Delegate.Combine(result, target == part.Target ? part : Delegate.CreateDelegate(part.GetType(), target, part.Method));
                }
                return result;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType || t.IsSerializable)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                if (!t.IsValueType) map[value] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsPrimitive) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            // A reference of any other type is shared by the original and the clone; Unity does
            // not serialize such a field, so its clone keeps its own initial value.
            return value;
        }
    }
}
