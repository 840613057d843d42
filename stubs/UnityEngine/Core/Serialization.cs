// Stand-in for the Unity engine's serializer: which fields are serialized, their defaults, Instantiate's deep copy and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        internal static readonly Assembly StubsAssembly = typeof(Object).Assembly;
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A new object as the serializer makes it: through its parameterless constructor, or uninitialized where it has none.</summary>
        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static bool IsUnityObject(Type t) { return typeof(Object).IsAssignableFrom(t); }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool IsOwnAssembly(Type t) { return t.Assembly == StubsAssembly || !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly != typeof(object).Assembly; }

        internal static bool IsSerializableType(Type t, bool inList = false)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (IsUnityObject(t)) return true;
            Type e = ElementType(t);
            if (e != null) return !inList && ElementType(e) == null && IsSerializableType(e, true);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
            if (!IsOwnAssembly(t)) return false;
            if (t.Assembly == StubsAssembly && t.IsValueType) return true;
            for (Type b = t; b != null; b = b.BaseType) if (b.Name == "UnityEventBase" || b.Name == "AnimationCurve" || b.Name == "Gradient" || b.Name == "RectOffset") return true;
            return t.IsSerializable;
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        /// <summary>Serialized fields, base class first, in declaration order.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            return s_Fields[type] = chain.SelectMany(t => t.GetFields(Inst)).Where(IsSerializedField).ToArray();
        }

        /// <summary>What Unity's serializer gives a new object: strings "", lists empty, serializable classes constructed.</summary>
        internal static void ApplyDefaults(object o, int depth = 0)
        {
            if (o == null || depth > 7) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (t == typeof(string)) { if (v == null) f.SetValue(o, ""); }
                else if (t.IsArray) { if (v == null) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0)); }
                else if (ElementType(t) != null) { if (v == null) f.SetValue(o, Activator.CreateInstance(t)); }
                else if (!IsUnityObject(t) && !t.IsPrimitive && !t.IsEnum && !t.IsValueType)
                {
                    if (v == null) { v = New(t); f.SetValue(o, v); }
                    ApplyDefaults(v, depth + 1);
                }
            }
        }

        // ---- Instantiate ----
        internal static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth = 0)
        {
            if (v == null) return null;
            if (v is Object uo) return map != null && map.TryGetValue(uo, out Object m) ? m : uo;
            Type t = v.GetType();
            // A game's serializable struct is copied field by field, so references inside it are remapped too.
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || t.IsValueType && (t.Assembly == StubsAssembly || !IsSerializableType(t))) return v;
            if (depth > 10) return null;
            if (t.IsArray)
            {
                var src = (Array)v;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(Copy(src.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return dst;
            }
            if (v is IList list && t.IsGenericType)
            {
                var dst = (IList)Activator.CreateInstance(t);
                foreach (object e in list) dst.Add(Copy(e, null, map, depth + 1));
                return dst;
            }
            if (!IsSerializableType(t) && t.Assembly != StubsAssembly) return v;
            object copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        /// <summary>Copies what Unity would serialize: the serialized fields of game types, and every data field of the stand-ins' own types.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Transform) || t == typeof(RectTransform)) continue;
                bool stub = t.Assembly == StubsAssembly;
                foreach (FieldInfo f in t.GetFields(Inst))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!stub && !IsSerializedField(f)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
                }
            }
        }

        // ---- JSON reading, shared by JsonUtility and the asset loader ----
        internal static readonly JsonDocumentOptions JsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        internal static readonly Dictionary<Type, string[]> ArrayForms = new Dictionary<Type, string[]>
        {
            { typeof(Vector2), new[] { "x", "y" } }, { typeof(Vector3), new[] { "x", "y", "z" } }, { typeof(Vector4), new[] { "x", "y", "z", "w" } },
            { typeof(Quaternion), new[] { "x", "y", "z", "w" } }, { typeof(Color), new[] { "r", "g", "b", "a" } }, { typeof(Rect), new[] { "x", "y", "width", "height" } },
        };

        /// <summary>Reads a JSON value into a value of type t. refs resolves references to engine objects (null: they are left alone).</summary>
        internal static object Read(JsonElement v, Type t, object current, Func<string, Type, Object> refs)
        {
            if (IsUnityObject(t))
            {
                if (refs == null) return current;
                if (v.ValueKind == JsonValueKind.Null) return null;
                if (v.ValueKind == JsonValueKind.String) return refs(v.GetString(), t);
                if (v.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    var so = ScriptableObject.CreateInstance(t);
                    Fill(so, v, refs);
                    ApplyDefaults(so);
                    return so;
                }
                return current;
            }
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? "" : null);
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
                return Enum.ToObject(t, v.GetInt64());
            }
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0 || v.ValueKind == JsonValueKind.String && bool.Parse(v.GetString());
            if (t.IsPrimitive)
            {
                if (v.ValueKind == JsonValueKind.String) return Convert.ChangeType(double.Parse(v.GetString(), CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                if (t == typeof(long) && v.TryGetInt64(out long l)) return l;
                if (t == typeof(ulong) && v.TryGetUInt64(out ulong ul)) return ul;
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
                if (t == typeof(char)) return (char)v.GetInt32();
                return Convert.ChangeType(Math.Truncate(v.GetDouble()), t, CultureInfo.InvariantCulture);
            }
            Type e = ElementType(t);
            if (e != null)
            {
                if (v.ValueKind != JsonValueKind.Array) return current;
                var items = v.EnumerateArray().Select(x => Read(x, e, null, refs)).ToList();
                if (t.IsArray) { Array a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object x in items) list.Add(x);
                return list;
            }
            // Unity's JsonUtility reads vectors, quaternions, colors and rects only from objects
            // such as {"x":1,"y":2}. This stub also takes an array in member order, so [1,2] sets
            // x and y, and a Color given three entries gets an alpha of 1.
            if (v.ValueKind == JsonValueKind.Array && ArrayForms.TryGetValue(t, out string[] names))
            {
                object boxed = Activator.CreateInstance(t);
                int i = 0;
                foreach (JsonElement x in v.EnumerateArray()) if (i < names.Length) SetMember(boxed, names[i++], x, refs);
                if (t == typeof(Color) && i == 3) SetMember(boxed, "a", JsonDocument.Parse("1").RootElement, refs);
                return boxed;
            }
            if (v.ValueKind != JsonValueKind.Object) return current;
            object target = current ?? New(t);
            Fill(target, v, refs);
            return target;
        }

        /// <summary>Sets each member named in the JSON object: serialized field, else a settable property or field of the same name.</summary>
        internal static void Fill(object target, JsonElement obj, Func<string, Type, Object> refs)
        {
            foreach (JsonProperty p in obj.EnumerateObject())
                if (!p.Name.StartsWith("$")) SetMember(target, p.Name, p.Value, refs);
        }

        static void SetMember(object target, string name, JsonElement value, Func<string, Type, Object> refs)
        {
            Type type = target.GetType();
            FieldInfo f = Fields(type).FirstOrDefault(x => x.Name == name);
            if (f == null && refs != null)
            {
                for (Type t = type; t != null && f == null; t = t.BaseType)
                    f = t.GetField(name, Inst) ?? t.GetField("m_" + name, Inst) ?? t.GetField("<" + name + ">k__BackingField", Inst);
                if (f != null && f.IsStatic) f = null;
            }
            PropertyInfo prop = null;
            if (f == null && refs != null) prop = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (f == null && (prop == null || !prop.CanWrite))
            {
                if (refs != null) Debug.LogWarning("Asset field " + type.Name + "." + name + " does not exist");
                return;
            }
            try
            {
                if (f != null) f.SetValue(target, Read(value, f.FieldType, f.GetValue(target), refs));
                else prop.SetValue(target, Read(value, prop.PropertyType, prop.CanRead ? prop.GetValue(target) : null, refs));
            }
            catch (Exception ex) when (!(ex is TargetInvocationException)) { Debug.LogWarning("Could not read " + type.Name + "." + name + ": " + ex.Message); }
        }

        // ---- JSON writing (JsonUtility) ----
        internal static void Write(StringBuilder sb, object v, Type t, bool pretty, int indent, int depth)
        {
            if (IsUnityObject(t)) { sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}'); return; }
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append((int)(char)v); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            Type e = ElementType(t);
            if (e != null)
            {
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (object x in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Newline(sb, pretty, indent + 1);
                        Write(sb, x, e, pretty, indent + 1, depth + 1);
                    }
                if (!first) Newline(sb, pretty, indent);
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? New(t), pretty, indent, depth);
        }

        internal static void WriteObject(StringBuilder sb, object o, bool pretty, int indent, int depth)
        {
            sb.Append('{');
            bool first = true;
            if (depth <= 10)
                foreach (FieldInfo f in Fields(o.GetType()))
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Newline(sb, pretty, indent + 1);
                    WriteString(sb, f.Name);
                    sb.Append(pretty ? ": " : ":");
                    Write(sb, f.GetValue(o), f.FieldType, pretty, indent + 1, depth + 1);
                }
            if (!first) Newline(sb, pretty, indent);
            sb.Append('}');
        }

        static void Newline(StringBuilder sb, bool pretty, int indent) { if (pretty) sb.Append('\n').Append(' ', indent * 4); }

        internal static void WriteString(StringBuilder sb, string s)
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
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || obj is string) return "{}";
            var sb = new StringBuilder();
            Serializer.WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || Serializer.ElementType(type) != null)
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object o = Serializer.New(type);
            FromJsonOverwrite(json, o);
            // As Unity's serializer does, fields the JSON leaves out hold no null: nested serializable classes constructed, lists empty.
            Serializer.ApplyDefaults(o);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, Serializer.JsonOptions))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                    Serializer.Fill(objectToOverwrite, doc.RootElement, null);
                }
            }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message); }
        }
    }
}
