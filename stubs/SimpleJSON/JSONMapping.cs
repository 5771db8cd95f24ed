// Stand-in for the object <-> node mapping that the game's copy of SimpleJSON adds (the library is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SimpleJSON
{
    public partial class JSONNode
    {
        // Fields that are written and read: every instance field, public or private, of the class and
        // its bases, except [NonSerialized] ones, compiler-made backing fields and delegates.
        private static IEnumerable<FieldInfo> MappedFields(Type t)
        {
            for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.StartsWith("<") && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        private static bool IsNumber(Type t) { return t.IsPrimitive && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr) || t == typeof(decimal); }

        // Numbers, bools and enums (as their number) become JSON numbers/bools; strings, chars and dates
        // strings; dictionaries objects keyed by the key's text; other collections arrays; any other
        // object an object of its fields.
        public static JSONNode SerializeObjectToJSONNode(object obj)
        {
            if (obj == null) return new JSONData((string)null);
            Type t = obj.GetType();
            if (obj is JSONNode) return (JSONNode)obj;
            if (obj is string || obj is char) return new JSONData(obj.ToString());
            if (obj is bool) return new JSONData((bool)obj);
            if (t.IsEnum) return new JSONData(Convert.ToInt64(obj, Inv));
            if (obj is float) return new JSONData((float)obj);
            if (obj is double) return new JSONData((double)obj);
            if (IsNumber(t)) return new JSONData(Convert.ToString(obj, Inv), JSONData.Kind.Number);
            if (obj is DateTime) return new JSONData(((DateTime)obj).ToString("o", Inv));
            if (obj is IDictionary)
            {
                var c = new JSONClass();
                foreach (DictionaryEntry e in (IDictionary)obj) c.Add(Convert.ToString(e.Key, Inv), SerializeObjectToJSONNode(e.Value));
                return c;
            }
            if (obj is IEnumerable)
            {
                var a = new JSONArray();
                foreach (object o in (IEnumerable)obj) a.Add(SerializeObjectToJSONNode(o));
                return a;
            }
            var n = new JSONClass();
            foreach (FieldInfo f in MappedFields(t)) n.Add(f.Name, SerializeObjectToJSONNode(f.GetValue(obj)));
            return n;
        }

        // The reverse of SerializeObjectToJSONNode. An object is made with its parameterless constructor
        // (or blank where it has none), so fields missing from the node keep their initial values.
        public static object DeserializeObjectFromJSONNode(JSONNode node, Type type)
        {
            Type u = Nullable.GetUnderlyingType(type);
            if (IsNullish(node) || (node is JSONData && ((JSONData)node).IsNull))
                return type.IsValueType && u == null ? Activator.CreateInstance(type) : null;
            if (u != null) type = u;
            if (typeof(JSONNode).IsAssignableFrom(type)) return node;
            string v = node.Value;
            if (type == typeof(string) || type == typeof(object)) return node is JSONData ? v : node.ToString();
            if (type == typeof(bool)) return node.AsBool;
            if (type == typeof(char)) return v.Length > 0 ? v[0] : '\0';
            if (type.IsEnum)
            {
                long l;
                return long.TryParse(v, NumberStyles.Integer, Inv, out l) ? Enum.ToObject(type, l) : Enum.Parse(type, v, true);
            }
            if (IsNumber(type))
            {
                try { return Convert.ChangeType(v, type, Inv); }
                catch (FormatException) { return Convert.ChangeType(double.Parse(v, NumberStyles.Float, Inv), type, Inv); }
            }
            if (type == typeof(DateTime)) return DateTime.Parse(v, Inv, DateTimeStyles.RoundtripKind);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array arr = Array.CreateInstance(et, node.Count);
                int k = 0;
                foreach (JSONNode c in node.Childs) arr.SetValue(DeserializeObjectFromJSONNode(c, et), k++);
                return arr;
            }
            if (type.IsInterface || type.IsAbstract) return null;
            object obj = Create(type);
            if (obj is IDictionary)
            {
                Type[] kv = ElementTypes(type, typeof(IDictionary<,>)) ?? new[] { typeof(string), typeof(object) };
                if (node is JSONClass)
                    foreach (KeyValuePair<string, JSONNode> e in (JSONClass)node)
                        ((IDictionary)obj)[DeserializeObjectFromJSONNode(new JSONData(e.Key), kv[0])] = DeserializeObjectFromJSONNode(e.Value, kv[1]);
                return obj;
            }
            if (obj is IList)
            {
                Type et = (ElementTypes(type, typeof(IList<>)) ?? new[] { typeof(object) })[0];
                foreach (JSONNode c in node.Childs) ((IList)obj).Add(DeserializeObjectFromJSONNode(c, et));
                return obj;
            }
            if (!(node is JSONClass)) return obj;
            foreach (FieldInfo f in MappedFields(type))
            {
                JSONNode c = node[f.Name];
                if (IsNullish(c)) continue;
                try { f.SetValue(obj, DeserializeObjectFromJSONNode(c, f.FieldType)); }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException) { }
            }
            return obj;
        }

        private static object Create(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static Type[] ElementTypes(Type type, Type generic)
        {
            foreach (Type i in type.GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == generic) return i.GetGenericArguments();
            return null;
        }
    }
}
