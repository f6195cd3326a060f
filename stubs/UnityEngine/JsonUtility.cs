// Stand-in for Unity's JsonUtility, with Unity's rules: public fields and [SerializeField] fields
// of [Serializable] types (nested objects, arrays, List<T>); a null string is written as "", a null
// nested object as its default, a null array as []; properties, dictionaries and other types are
// left out. Parsing is done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            if (!prettyPrint) return sb.ToString();
            using (JsonDocument doc = JsonDocument.Parse(sb.ToString()))
                return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // For a MonoBehaviour type this stub makes a new instance through Activator, whereas
            // Unity's FromJson throws an ArgumentException and only lets FromJsonOverwrite fill
            // such objects.
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj, type);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            FromJsonOverwrite(json, objectToOverwrite, objectToOverwrite.GetType());
        }

        static void FromJsonOverwrite(string json, object obj, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadFields(doc.RootElement, obj, type);
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType, 0)) yield return f;
                }
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        }

        static bool IsCollection(Type t) { return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)); }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        static bool Supported(Type t, int depth)
        {
            if (IsPlain(t)) return true;
            if (IsCollection(t)) { Type e = ElementType(t); return t.IsArray && t.GetArrayRank() != 1 ? false : !IsCollection(e) && Supported(e, depth); }
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t == typeof(object)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsValueType || !t.IsGenericType || t.Namespace == "UnityEngine");
        }

        // ---- writing ----

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (depth >= 10 && !IsPlain(f.FieldType)) continue;
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, int depth)
        {
            if (type == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (type == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (type.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (type == typeof(char)) { sb.Append((int)(char)v); return; }
            if (type == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive || type == typeof(decimal)) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (IsCollection(type))
            {
                sb.Append('[');
                if (v != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, ElementType(type), depth + 1);
                    }
                }
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? Activator.CreateInstance(type, true), depth + 1);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append(JsonSerializer.Serialize(s, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        // ---- reading ----

        static void ReadFields(JsonElement e, object obj, Type type)
        {
            foreach (FieldInfo f in Fields(type))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                object current = f.GetValue(obj);
                f.SetValue(obj, Read(v, f.FieldType, current));
            }
        }

        static object Read(JsonElement v, Type type, object current)
        {
            if (type == typeof(string))
            {
                if (v.ValueKind == JsonValueKind.String) return v.GetString();
                if (v.ValueKind == JsonValueKind.Null) return current;
                return v.GetRawText();
            }
            if (type == typeof(bool))
            {
                if (v.ValueKind == JsonValueKind.True) return true;
                if (v.ValueKind == JsonValueKind.False) return false;
                if (v.ValueKind == JsonValueKind.Number) return v.GetDouble() != 0;
                if (v.ValueKind == JsonValueKind.String) { bool b; return bool.TryParse(v.GetString(), out b) ? b : current; }
                return current;
            }
            if (type.IsEnum || type.IsPrimitive || type == typeof(decimal))
            {
                double d;
                if (v.ValueKind == JsonValueKind.Number) d = v.GetDouble();
                else if (v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { }
                else if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) d = v.ValueKind == JsonValueKind.True ? 1 : 0;
                else return current;
                if (type.IsEnum) return Enum.ToObject(type, (long)d);
                if (type == typeof(float)) return (float)d;
                if (type == typeof(double)) return d;
                if (type == typeof(long) && v.ValueKind == JsonValueKind.Number && v.TryGetInt64(out long l)) return l;
                if (type == typeof(char)) return (char)(int)d;
                return Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
            }
            if (IsCollection(type))
            {
                Type et = ElementType(type);
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in v.EnumerateArray()) items.Add(Read(item, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (v.ValueKind != JsonValueKind.Object) return current ?? Activator.CreateInstance(type, true);
            object obj = Activator.CreateInstance(type, true);
            ReadFields(v, obj, type);
            return obj;
        }
    }
}
