// Stand-in for the SimpleJSON library's JSONClass, JSONArray and JSONData (the library is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    // A JSON object; keys keep their insertion order. Add with an existing key replaces its value.
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        private int IndexOf(string aKey)
        {
            for (int i = 0; i < items.Count; i++) if (items[i].Key == aKey) return i;
            return -1;
        }

        public override JSONNode this[string aKey]
        {
            get { int i = IndexOf(aKey); return i < 0 ? new JSONLazy(this, aKey) : items[i].Value; }
            set { Add(aKey, value); }
        }
        public override JSONNode this[int aIndex]
        {
            // An index out of range gives a lazy missing node in this stub, while the library's
            // JSONClass gives null there.
            get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex].Value : new JSONLazy(this, null); }
            // An index out of range adds the value under a new Guid key in this stub, while the
            // library's JSONClass ignores that assignment and stores nothing.
            set { if (aIndex >= 0 && aIndex < items.Count) items[aIndex] = new KeyValuePair<string, JSONNode>(items[aIndex].Key, Real(value)); else Add("", value); }
        }
        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Childs { get { foreach (var kv in items.ToArray()) yield return kv.Value; } }
        public override IEnumerable<string> Keys { get { foreach (var kv in items.ToArray()) yield return kv.Key; } }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) aKey = Guid.NewGuid().ToString();
            var kv = new KeyValuePair<string, JSONNode>(aKey, Real(aItem));
            int i = IndexOf(aKey);
            if (i < 0) items.Add(kv); else items[i] = kv;
        }
        public override JSONNode Remove(string aKey)
        {
            int i = IndexOf(aKey);
            if (i < 0) return null;
            JSONNode n = items[i].Value;
            items.RemoveAt(i);
            return n;
        }
        public override JSONNode Remove(JSONNode aNode)
        {
            int i = items.FindIndex(kv => ReferenceEquals(kv.Value, aNode));
            if (i >= 0) items.RemoveAt(i);
            return aNode;
        }

        // A C# null or a missing-key node stored in a container is written as JSON null.
        internal static JSONNode Real(JSONNode n) { return IsNullish(n) ? new JSONData((string)null) : n; }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return ((IEnumerable<KeyValuePair<string, JSONNode>>)items.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                JSONData.Quote(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONLazy(this, null); }
            set { if (aIndex >= 0 && aIndex < items.Count) items[aIndex] = JSONClass.Real(value); else Add(value); }
        }
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazy(this, null); }
            set { Add(value); }
        }
        public override int Count { get { return items.Count; } }
        public override IEnumerable<JSONNode> Childs { get { foreach (var n in items.ToArray()) yield return n; } }

        public override void Add(string aKey, JSONNode aItem) { items.Add(JSONClass.Real(aItem)); }
        public override JSONNode Remove(JSONNode aNode) { items.Remove(aNode); return aNode; }

        public IEnumerator<JSONNode> GetEnumerator() { return ((IEnumerable<JSONNode>)items.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    // A JSON value: string, number, true/false or null. Value gives its text ("null" for null).
    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }
        private string data;
        private Kind kind;

        public JSONData(string aData) { data = aData; kind = aData == null ? Kind.Null : Kind.String; }
        public JSONData(int aData) { data = aData.ToString(Inv); kind = Kind.Number; }
        public JSONData(long aData) { data = aData.ToString(Inv); kind = Kind.Number; }
        public JSONData(float aData) : this((double)aData, aData.ToString("R", Inv)) { }
        public JSONData(double aData) : this(aData, aData.ToString("R", Inv)) { }
        public JSONData(bool aData) { data = aData ? "true" : "false"; kind = Kind.Bool; }
        private JSONData(double d, string text)
        {
            data = text;
            kind = double.IsNaN(d) || double.IsInfinity(d) ? Kind.String : Kind.Number;
        }
        internal JSONData(string text, Kind k) { data = text; kind = k; }

        internal bool IsNull { get { return kind == Kind.Null; } }

        public override string Value
        {
            get { return kind == Kind.Null ? "null" : data; }
            set { data = value; kind = value == null ? Kind.Null : Kind.String; }
        }

        internal override void Write(StringBuilder sb)
        {
            if (kind == Kind.String) Quote(sb, data);
            else sb.Append(kind == Kind.Null ? "null" : data);
        }

        internal static void Quote(StringBuilder sb, string s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", Inv));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
