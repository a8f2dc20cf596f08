// Stand-in for Unity's UnityEngine.JsonUtility (ToJson only): writes the fields Unity's serializer would
// write - public fields and [SerializeField] private ones of serializable types, nested [Serializable]
// classes/structs, arrays and List<T>, enums as numbers, null strings as "", null lists as [], null
// nested classes as default objects, UnityEngine.Object references as {"instanceID":N}. UnityEvent
// fields are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), prettyPrint, 0);
            return sb.ToString();
        }

        private static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int depth)
        {
            if (obj == null)
                obj = depth < MaxDepth ? CreateDefault(type) : null;
            var fields = new List<FieldInfo>();
            if (obj != null)
                fields = SerializedFields(type);
            if (fields.Count == 0)
            {
                sb.Append("{}");
                return;
            }
            sb.Append('{');
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, pretty, depth + 1);
            }
            NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, bool pretty, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                sb.Append('{');
                NewLine(sb, pretty, depth + 1);
                sb.Append(pretty ? "\"instanceID\": " : "\"instanceID\":").Append(ReferenceEquals(o, null) ? 0 : o.GetInstanceID());
                NewLine(sb, pretty, depth);
                sb.Append('}');
            }
            else if (type == typeof(string))
                WriteString(sb, (string)value ?? "");
            else if (type == typeof(bool))
                sb.Append((bool)value ? "true" : "false");
            else if (type.IsEnum)
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else if (type == typeof(float))
                WriteReal(sb, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double))
                WriteReal(sb, ((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(char))
                sb.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
            else if (type.IsPrimitive)
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (ElementType(type) is Type element)
                WriteList(sb, (IList)value, element, pretty, depth);
            else
                WriteObject(sb, value, type, pretty, depth);
        }

        private static void WriteList(StringBuilder sb, IList list, Type element, bool pretty, int depth)
        {
            if (list == null || list.Count == 0)
            {
                sb.Append("[]");
                return;
            }
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                NewLine(sb, pretty, depth + 1);
                WriteValue(sb, list[i], element, pretty, depth + 1);
            }
            NewLine(sb, pretty, depth);
            sb.Append(']');
        }

        private static void WriteReal(StringBuilder sb, string text)
        {
            sb.Append(text);
            if (text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
                sb.Append(".0");
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        private static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            if (pretty)
                sb.Append('\n').Append(' ', depth * 4);
        }

        // Fields in declaration order, base classes first; the engine's own base classes hold none.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly)
                    break;
                chain.Insert(0, t);
            }
            var result = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (IsSerializable(f.FieldType, true))
                        result.Add(f);
                }
            }
            return result;
        }

        private static bool IsSerializable(Type type, bool allowList)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.Namespace == "UnityEngine.Events")
                return false;
            if (ElementType(type) is Type element)
                return allowList && IsSerializable(element, false);
            if (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type) || type.IsPointer)
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        private static object CreateDefault(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor?.Invoke(null);
        }
    }
}
