// Stand-in for JSONObject, the JSON value class (global namespace) that the Teen Patti code builds socket
// payloads with and reads replies from: objects keep their keys in order, ToString gives compact JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    enum Kind { Null, Object, Array, String, Number, Bool }

    Kind kind;
    string text;
    readonly List<JSONObject> list = new List<JSONObject>();

    /// <summary>An object's keys, in the order of its values.</summary>
    public List<string> keys = new List<string>();

    /// <summary>A null value that becomes an object on the first AddField.</summary>
    public JSONObject() { }

    /// <summary>Parses JSON text; text that is not JSON gives a null value.</summary>
    public JSONObject(string json)
    {
        try
        {
            using (var doc = JsonDocument.Parse(json ?? "")) Load(doc.RootElement);
        }
        catch (JsonException)
        {
        }
    }

    JSONObject(Kind kind, string text) { this.kind = kind; this.text = text; }

    internal static JSONObject StringValue(string s) { return new JSONObject(Kind.String, s); }

    void Load(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                kind = Kind.Object;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    var value = new JSONObject();
                    value.Load(p.Value);
                    keys.Add(p.Name);
                    list.Add(value);
                }
                break;
            case JsonValueKind.Array:
                kind = Kind.Array;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    var value = new JSONObject();
                    value.Load(item);
                    list.Add(value);
                }
                break;
            case JsonValueKind.String: kind = Kind.String; text = e.GetString(); break;
            case JsonValueKind.Number: kind = Kind.Number; text = e.GetRawText(); break;
            case JsonValueKind.True: kind = Kind.Bool; text = "true"; break;
            case JsonValueKind.False: kind = Kind.Bool; text = "false"; break;
            default: kind = Kind.Null; break;
        }
    }

    /// <summary>The number of an array's items or an object's fields.</summary>
    public int Count { get { return list.Count; } }

    public JSONObject this[int index] { get { return list[index]; } }

    /// <summary>A string value's text, without quotes (null for other values).</summary>
    public string str { get { return kind == Kind.String ? text : null; } }

    /// <summary>A bool value (false for other values).</summary>
    public bool b { get { return kind == Kind.Bool && text == "true"; } }

    /// <summary>The field's value, or null when the object has no such field.</summary>
    public JSONObject GetField(string name)
    {
        int i = kind == Kind.Object ? keys.IndexOf(name) : -1;
        return i < 0 ? null : list[i];
    }

    public void AddField(string name, string value) { AddField(name, value == null ? new JSONObject() : new JSONObject(Kind.String, value)); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject(Kind.Bool, value ? "true" : "false")); }
    public void AddField(string name, int value) { AddField(name, new JSONObject(Kind.Number, value.ToString(CultureInfo.InvariantCulture))); }
    public void AddField(string name, float value) { AddField(name, new JSONObject(Kind.Number, float.IsFinite(value) ? value.ToString("R", CultureInfo.InvariantCulture) : "0")); }

    public void AddField(string name, JSONObject value)
    {
        if (kind == Kind.Null) kind = Kind.Object;
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    /// <summary>True for any value that is there (a field that exists, even one holding false).</summary>
    public static implicit operator bool(JSONObject o) { return (object)o != null; }

    /// <summary>Compact JSON; a string value keeps its quotes.</summary>
    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (kind)
        {
            case Kind.Object:
            case Kind.Array:
                sb.Append(kind == Kind.Object ? '{' : '[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (kind == Kind.Object) sb.Append(JsonSerializer.Serialize(keys[i], Relaxed)).Append(':');
                    list[i].Write(sb);
                }
                sb.Append(kind == Kind.Object ? '}' : ']');
                break;
            case Kind.String: sb.Append(JsonSerializer.Serialize(text, Relaxed)); break;
            case Kind.Number:
            case Kind.Bool: sb.Append(text); break;
            default: sb.Append("null"); break;
        }
    }

    static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
}
