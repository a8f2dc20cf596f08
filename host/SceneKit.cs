// Helpers the scene builders use to lay out objects as a scene file would hold them: GameObjects,
// UI objects on the screen-space canvas, serialized fields set by reflection (as Unity's loader
// does) and, at the end, the empty values Unity's loader gives serialized fields left null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class SceneKit
    {
        /// <summary>
        /// Records every GameObject made through Make, so that FinishScene can fill the fields of
        /// all their components; a scene builder must call FinishScene after building, or the
        /// objects stay listed for the next scene.
        /// </summary>
        static readonly List<GameObject> created = new List<GameObject>();
        /// <summary>
        /// Combined with DeclaredOnly when each type in the chain is searched on its own, because
        /// GetFields on a derived type does not return the private fields of its base classes.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            // Passing false keeps the local values, so positions set afterwards are relative to
            // the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            created.Add(go);
            return go;
        }

        public static GameObject World(string name, Transform parent, float x, float y, params Type[] components)
        {
            GameObject go = Make(name, parent, components);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A UI object: local position in pixels from its parent's centre, and its size.</summary>
        public static GameObject UI(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
        {
            // RectTransform is put first in the component list so the object gets a RectTransform,
            // which the cast on the next line relies on.
            GameObject go = Make(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return go;
        }

        public static Text Label(string name, Transform parent, float x, float y, string text = "", float w = 400, float h = 60)
        {
            // Raycasts are turned off so a label does not catch clicks; Button places a label of
            // its own full size over itself.
            Text t = UI(name, parent, x, y, w, h, typeof(Text)).GetComponent<Text>();
            t.text = text;
            t.raycastTarget = false;
            return t;
        }

        public static Image Picture(string name, Transform parent, float x, float y, float w = 100, float h = 100, bool raycast = false)
        {
            Image i = UI(name, parent, x, y, w, h, typeof(Image)).GetComponent<Image>();
            i.raycastTarget = raycast;
            return i;
        }

        public static Button Button(string name, Transform parent, float x, float y, UnityAction onClick, string label = null, float w = 200, float h = 100)
        {
            // Image comes before Button in the list, and the next lines link them explicitly
            // through b.image.
            GameObject go = UI(name, parent, x, y, w, h, typeof(Image), typeof(Button));
            var b = go.GetComponent<Button>();
            b.image = go.GetComponent<Image>();
            if (onClick != null) b.onClick.AddListener(onClick);
            // The optional caption is a child named "Text" of the same size, centred on the
            // button.
            if (label != null) Label("Text", go.transform, 0, 0, label, w, h);
            return b;
        }

        public static Sprite Sprite(string name) { return new Sprite { name = name }; }

        public static Sprite[] Sprites(string prefix, int count)
        {
            // Names are the prefix plus the index, e.g. Sprites("coin", 3) gives coin0, coin1 and
            // coin2.
            return Enumerable.Range(0, count).Select(i => Sprite(prefix + i)).ToArray();
        }

        public static AnimationCurve Curve(params float[] timeValue)
        {
            // Values are read as time/value pairs: Curve(0, 0, 1, 2) gives keys (0,0) and (1,2);
            // with five values, 5 / 2 = 2 keys and the last value is ignored.
            var keys = new Keyframe[timeValue.Length / 2];
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
            return new AnimationCurve(keys);
        }

        /// <summary>Sets a serialized field (public or private), as the scene loader does.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo f = null;
            // Walks from the runtime type up through its base types and stops at the first match,
            // so a field declared in a subclass wins over a base field of the same name; Set
            // returns the target so calls can be chained.
            for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
                f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
            if (f == null) throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, value);
            return target;
        }

        /// <summary>Gives every serialized field left null its empty value, as Unity's loader does.</summary>
        public static void FinishScene()
        {
            foreach (GameObject go in created)
                foreach (Component c in go.GetComponents<Component>())
                    FillEmpty(c, 0);
            // Cleared so the next scene's FinishScene does not revisit this scene's objects.
            created.Clear();
        }

        static bool Serialized(FieldInfo f)
        {
            // A field counts when it is an instance field, not readonly, and either public or
            // marked SerializeField, without NonSerialized.
            return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                   && f.GetCustomAttribute<NonSerializedAttribute>() == null;
        }

        public static void FillEmpty(object target, int depth)
        {
            // Depths 0 to 6 are handled, so nested or self-referencing serializable types stop
            // after seven levels.
            if (depth > 6) return;
            // Stops at types from Unity's own assembly, so only fields of user-defined classes are
            // touched.
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly).Where(Serialized))
                {
                    object value = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (value == null)
                    {
                        // Null strings become "", arrays zero-length, Lists new and empty;
                        // UnityEvents and serializable plain classes with a parameterless
                        // constructor get a new instance, and any other type stays null.
                        if (ft == typeof(string)) value = "";
                        else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                        else if (typeof(UnityEventBase).IsAssignableFrom(ft) || (ft.IsClass && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null))
                            value = Activator.CreateInstance(ft);
                        if (value != null) f.SetValue(target, value);
                    }
                    // Nulls, Unity object references, strings, primitives and enums have no fields
                    // to fill.
                    if (value == null || value is UnityEngine.Object || value is string || ft.IsPrimitive || ft.IsEnum) continue;
                    if (value is IList list)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            object item = list[i];
                            if (item == null || item is UnityEngine.Object || item is string || item.GetType().IsPrimitive || item.GetType().IsEnum) continue;
                            FillEmpty(item, depth + 1);
                            // A struct item was boxed when read, so the filled copy must be
                            // written back into the list.
                            if (item.GetType().IsValueType) list[i] = item;
                        }
                    }
                    else if (ft.IsSerializable && !(value is UnityEventBase) && !(value is Delegate) && value.GetType().Namespace != "System")
                    {
                        FillEmpty(value, depth + 1);
                        // The same write-back, for a struct field read as a boxed copy.
                        if (ft.IsValueType) f.SetValue(target, value);
                    }
                }
            }
        }
    }
}
