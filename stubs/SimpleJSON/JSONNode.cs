// Stand-in for the SimpleJSON library's JSONNode and JSON types (the library is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }

    // Base of every node. A plain JSONNode holds nothing: reading a key from it gives a missing-key node.
    public partial class JSONNode
    {
        internal static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// SimpleJSON's base indexers return null; these return a missing-key node, which still
        /// equals null but can be written through.
        /// </summary>
        public virtual JSONNode this[string aKey] { get { return new JSONLazy(this, aKey); } set { } }
        public virtual JSONNode this[int aIndex] { get { return new JSONLazy(this, null); } set { } }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public virtual int AsInt
        {
            get
            {
                int i; double d;
                // SimpleJSON gives 0 for text that is not an integer; this falls back to a double
                // and truncates, so "2.7" gives 2.
                if (int.TryParse(Value, NumberStyles.Integer, Inv, out i)) return i;
                return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? (int)d : 0;
            }
        }
        public virtual float AsFloat { get { return (float)AsDouble; } }
        public virtual double AsDouble
        {
            get { double d; return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? d : 0.0; }
        }
        public virtual bool AsBool
        {
            get
            {
                bool b; double d;
                string v = Value;
                // SimpleJSON counts any non-empty text other than true or false as true; here
                // numbers count by value and "null" is false, so "0" gives false.
                if (bool.TryParse(v, out b)) return b;
                if (double.TryParse(v, NumberStyles.Float, Inv, out d)) return d != 0;
                return !string.IsNullOrEmpty(v) && v != "null";
            }
        }

        internal virtual void Write(StringBuilder sb) { sb.Append("null"); }
        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        // A missing key (or a C# null) counts as null for == and !=.
        internal static bool IsNullish(object o) { return o is null || o is JSONLazy; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            return IsNullish(a) && IsNullish(b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator JSONNode(int n) { return new JSONData(n); }
        public static implicit operator JSONNode(long n) { return new JSONData(n); }
        public static implicit operator JSONNode(float n) { return new JSONData(n); }
        public static implicit operator JSONNode(double n) { return new JSONData(n); }
        public static implicit operator JSONNode(bool b) { return new JSONData(b); }

        public static implicit operator string(JSONNode d)
        {
            if (IsNullish(d) || (d is JSONData jd && jd.IsNull)) return null;
            return d is JSONClass || d is JSONArray ? d.ToString() : d.Value;
        }
        public static implicit operator int(JSONNode d) { return IsNullish(d) ? 0 : d.AsInt; }
        public static implicit operator float(JSONNode d) { return IsNullish(d) ? 0f : d.AsFloat; }
        public static implicit operator double(JSONNode d) { return IsNullish(d) ? 0.0 : d.AsDouble; }
        public static implicit operator bool(JSONNode d) { return !IsNullish(d) && d.AsBool; }
    }

    // What a missing key gives: equal to null, Value "", numbers 0. Writing into it creates it in its
    // owner (an object for a key, an array for Add without key), so node["a"]["b"] = x builds the path.
    internal sealed class JSONLazy : JSONNode
    {
        private readonly JSONNode owner;
        private readonly string key;
        private JSONNode made;

        internal JSONLazy(JSONNode owner, string key) { this.owner = owner; this.key = key; }

        private JSONNode Make(JSONNode n)
        {
            if (made != null) return made;
            made = n;
            if (owner is JSONArray || (owner is JSONLazy && key == null)) owner.Add(n);
            else if (owner is JSONClass || owner is JSONLazy) owner[key] = n;
            return made;
        }

        public override JSONNode this[string aKey]
        {
            get { return made != null ? made[aKey] : new JSONLazy(this, aKey); }
            set { Make(new JSONClass())[aKey] = value; }
        }
        public override JSONNode this[int aIndex]
        {
            get { return made != null ? made[aIndex] : new JSONLazy(this, null); }
            set { Make(new JSONArray())[aIndex] = value; }
        }
        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey)) Make(new JSONArray()).Add(aItem);
            else Make(new JSONClass()).Add(aKey, aItem);
        }
        /// <summary>
        /// SimpleJSON's missing-key node creates and attaches an empty array or object when read
        /// through these; this one returns null.
        /// </summary>
        public override JSONArray AsArray { get { return null; } }
        public override JSONClass AsObject { get { return null; } }
    }
}
