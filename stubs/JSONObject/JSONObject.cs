// Stand-in for the JSONObject library (global JSONObject class): a JSON parser and builder with the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    // Values of an object or array, in document order; for an object, keys[i] names list[i].
    public List<JSONObject> list;
    public string str;
    public double n;
    public bool b;

    private Type type = Type.NULL;
    private List<string> keys;
    private long integer;
    private bool isInteger;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY) { list = new List<JSONObject>(); keys = t == Type.OBJECT ? new List<string>() : null; }
    }

    public JSONObject(string json)
    {
        JSONObject parsed = Parse(json);
        type = parsed.type; list = parsed.list; keys = parsed.keys; str = parsed.str;
        n = parsed.n; b = parsed.b; integer = parsed.integer; isInteger = parsed.isInteger;
    }

    private JSONObject(long value) { type = Type.NUMBER; n = value; integer = value; isInteger = true; }

    public static JSONObject Create(string json) { return new JSONObject(json); }

    public JSONObject this[string key] { get { return GetField(key); } }

    public bool HasField(string name) { return type == Type.OBJECT && keys.Contains(name); }

    public JSONObject GetField(string name)
    {
        int at = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return at < 0 ? null : list[at];
    }

    public void Add(JSONObject value)
    {
        // A null value is stored here as a JSON null element, whereas the JSONObject library skips
        // a null argument and adds nothing.
        if (type != Type.ARRAY) { type = Type.ARRAY; list = new List<JSONObject>(); keys = null; }
        list.Add(value ?? new JSONObject());
    }

    public void Add(int value) { Add(new JSONObject((long)value)); }

    public void Add(string value) { Add(new JSONObject(Type.STRING) { str = value }); }

    public void AddField(string name, JSONObject value)
    {
        // When the value was not an object, any array elements it held are dropped here, whereas
        // the library keeps them under the keys "0", "1" and so on. A null value is stored as a
        // JSON null, where the library skips it.
        if (type != Type.OBJECT) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    private void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, str); break;
            case Type.NUMBER:
                if (isInteger) sb.Append(integer.ToString(CultureInfo.InvariantCulture));
                else if (double.IsNaN(n) || double.IsInfinity(n)) sb.Append("null");
                else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.NULL: sb.Append("null"); break;
            case Type.ARRAY:
            case Type.OBJECT:
                sb.Append(type == Type.ARRAY ? '[' : '{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (type == Type.OBJECT) { WriteString(sb, keys[i]); sb.Append(':'); }
                    list[i].Write(sb);
                }
                sb.Append(type == Type.ARRAY ? ']' : '}');
                break;
        }
    }

    private static void WriteString(StringBuilder sb, string s) { UnityEngine.Serializer.WriteString(sb, s ?? ""); }

    // Malformed text is logged and gives a null value (HasField false), so a caller reading it carries on.
    private static JSONObject Parse(string json)
    {
        json = json ?? "";
        try
        {
            int pos = 0;
            JSONObject value = ParseValue(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos != json.Length) throw new FormatException("unexpected text at " + pos);
            return value;
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
        {
            UnityEngine.Debug.LogError("JSONObject: cannot parse JSON: " + e.Message);
            return new JSONObject();
        }
    }

    private static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
    }

    private static JSONObject ParseValue(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length) throw new FormatException("unexpected end");
        char c = s[pos];
        if (c == '{' || c == '[')
        {
            bool isObject = c == '{';
            char close = isObject ? '}' : ']';
            JSONObject container = new JSONObject(isObject ? Type.OBJECT : Type.ARRAY);
            pos++;
            SkipSpace(s, ref pos);
            if (s[pos] == close) { pos++; return container; }
            while (true)
            {
                SkipSpace(s, ref pos);
                if (isObject)
                {
                    if (s[pos] != '"') throw new FormatException("expected a key at " + pos);
                    container.keys.Add(ParseString(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (s[pos++] != ':') throw new FormatException("expected ':' at " + (pos - 1));
                }
                container.list.Add(ParseValue(s, ref pos));
                SkipSpace(s, ref pos);
                char next = s[pos++];
                if (next == close) return container;
                if (next != ',') throw new FormatException("expected ',' or '" + close + "' at " + (pos - 1));
            }
        }
        if (c == '"') return new JSONObject(Type.STRING) { str = ParseString(s, ref pos) };
        if (Literal(s, ref pos, "true")) return new JSONObject(Type.BOOL) { b = true };
        if (Literal(s, ref pos, "false")) return new JSONObject(Type.BOOL);
        if (Literal(s, ref pos, "null")) return new JSONObject();
        return ParseNumber(s, ref pos);
    }

    private static bool Literal(string s, ref int pos, string word)
    {
        if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
        pos += word.Length;
        return true;
    }

    private static JSONObject ParseNumber(string s, ref int pos)
    {
        int start = pos;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
        string text = s.Substring(start, pos - start);
        long whole;
        if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole)) return new JSONObject(whole);
        double d;
        if (text.Length == 0 || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            throw new FormatException("bad value at " + start);
        return new JSONObject(Type.NUMBER) { n = d };
    }

    private static string ParseString(string s, ref int pos)
    {
        StringBuilder sb = new StringBuilder();
        pos++;
        while (true)
        {
            char c = s[pos++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            char e = s[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    pos += 4;
                    break;
                default: sb.Append(e); break;
            }
        }
    }
}
