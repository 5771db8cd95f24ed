// Stand-in for the SimpleJSON library's text side: JSONNode.Parse and FormatJson (the library is not available here).
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public partial class JSONNode
    {
        // Gives null for empty or malformed text. Beside strict JSON it takes bare words as strings
        // and text whose quotes were escaped as a whole ({\"a\":1}), as the PvP payloads carry it.
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) return null;
            var p = new Parser { s = aJSON };
            // Malformed text, such as unbalanced brackets or an unclosed quote, gives null in this
            // stub because the FormatException is caught here, whereas the library's Parse throws
            // an exception for those cases.
            try
            {
                p.Ws();
                if (p.i >= p.s.Length) return null;
                JSONNode n = p.ReadValue();
                p.Ws();
                return p.i == p.s.Length ? n : null;
            }
            catch (FormatException) { return null; }
        }

        private sealed class Parser
        {
            public string s;
            public int i;

            public void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            private char Peek() { if (i >= s.Length) throw new FormatException(); return s[i]; }
            private static FormatException Bad() { return new FormatException(); }

            // True at a quote, plain ("), or escaped (\") in text whose quotes were escaped.
            private bool AtQuote(out bool escaped)
            {
                escaped = s[i] == '\\' && i + 1 < s.Length && s[i + 1] == '"';
                return escaped || s[i] == '"';
            }

            public JSONNode ReadValue()
            {
                Ws();
                char c = Peek();
                bool esc;
                if (c == '{') return ReadObject();
                if (c == '[') return ReadArray();
                if (AtQuote(out esc)) return new JSONData(ReadString(), JSONData.Kind.String);
                string w = ReadWord();
                if (w == "true" || w == "false") return new JSONData(w, JSONData.Kind.Bool);
                if (w == "null") return new JSONData(null, JSONData.Kind.Null);
                double d;
                bool num = w.Trim("0123456789+-.eE".ToCharArray()).Length == 0 && double.TryParse(w, NumberStyles.Float, Inv, out d);
                return new JSONData(w, num ? JSONData.Kind.Number : JSONData.Kind.String);
            }

            private string ReadWord()
            {
                int st = i;
                while (i < s.Length && ",:]}{[\"\\".IndexOf(s[i]) < 0 && !char.IsWhiteSpace(s[i])) i++;
                if (i == st) throw Bad();
                return s.Substring(st, i - st);
            }

            private JSONClass ReadObject()
            {
                var o = new JSONClass();
                i++;
                Ws();
                if (Peek() == '}') { i++; return o; }
                while (true)
                {
                    Ws();
                    bool esc;
                    string key = AtQuote(out esc) ? ReadString() : ReadWord();
                    Ws();
                    if (Peek() != ':') throw Bad();
                    i++;
                    o.Add(key, ReadValue());
                    Ws();
                    char c = Peek();
                    i++;
                    if (c == '}') return o;
                    if (c != ',') throw Bad();
                }
            }

            private JSONArray ReadArray()
            {
                var a = new JSONArray();
                i++;
                Ws();
                if (Peek() == ']') { i++; return a; }
                while (true)
                {
                    a.Add(ReadValue());
                    Ws();
                    char c = Peek();
                    i++;
                    if (c == ']') return a;
                    if (c != ',') throw Bad();
                }
            }

            private string ReadString()
            {
                bool esc;
                AtQuote(out esc);
                i += esc ? 2 : 1;
                var sb = new StringBuilder();
                while (true)
                {
                    char c = Peek();
                    i++;
                    if (c == '"' && !esc) return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    char e = Peek();
                    i++;
                    if (esc && e == '"') return sb.ToString();
                    if (esc && e == '\\' && i < s.Length && s[i] == '"') { i++; sb.Append('"'); continue; }
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            int code;
                            if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, Inv, out code)) throw Bad();
                            sb.Append((char)code);
                            i += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
            }
        }

        // Pretty-prints JSON text: one member or element a line, nested levels indented by aIndent.
        public static string FormatJson(string json, string aIndent)
        {
            if (json == null) return null;
            var sb = new StringBuilder();
            int level = 0;
            bool inStr = false;
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (inStr)
                {
                    sb.Append(c);
                    if (c == '\\' && i + 1 < json.Length) sb.Append(json[++i]);
                    else if (c == '"') inStr = false;
                    continue;
                }
                switch (c)
                {
                    case '"': inStr = true; sb.Append(c); break;
                    case '{':
                    case '[':
                        sb.Append(c);
                        int j = i + 1;
                        while (j < json.Length && char.IsWhiteSpace(json[j])) j++;
                        if (j < json.Length && (json[j] == '}' || json[j] == ']')) { sb.Append(json[j]); i = j; break; }
                        NewLine(sb, ++level, aIndent);
                        break;
                    case '}':
                    case ']': NewLine(sb, --level, aIndent); sb.Append(c); break;
                    case ',': sb.Append(c); NewLine(sb, level, aIndent); break;
                    case ':': sb.Append(": "); break;
                    default: if (!char.IsWhiteSpace(c)) sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static void NewLine(StringBuilder sb, int level, string indent)
        {
            sb.Append('\n');
            for (int k = 0; k < level; k++) sb.Append(indent);
        }
    }
}
