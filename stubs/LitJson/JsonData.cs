// Stand-in for LitJson (JsonData, JsonMapper.ToObject): the config tables are read with JsonMapper.ToObject and
// walked with this[int] (positional, also on objects), this[string], Count and ToString(). Parsing is handed to
// System.Text.Json; objects keep their keys in file order. ToString() gives the raw scalar text: strings without
// quotes, numbers exactly as written in the file, true/false; containers give "JsonData object"/"JsonData array".
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        private enum Kind { Object, Array, String, Number, Boolean }

        private readonly Kind _kind;
        private readonly string _text;                                    // scalar text
        private readonly List<JsonData> _items;     // array items, or object values in file order
        private readonly Dictionary<string, int> _index;  // object key -> position in _items

        private JsonData(Kind kind, string text)
        {
            _kind = kind;
            _text = text;
            if (kind == Kind.Object || kind == Kind.Array) _items = new List<JsonData>();
            if (kind == Kind.Object) _index = new Dictionary<string, int>();
        }

        /// <summary>Element of an array, or the value at that position of an object (file order).</summary>
        public JsonData this[int index]
        {
            get
            {
                if (_items == null) throw new InvalidOperationException("JsonData: a " + _kind + " has no elements");
                return _items[index];
            }
        }

        /// <summary>Value of an object's key; a missing key throws KeyNotFoundException.</summary>
        public JsonData this[string key]
        {
            get
            {
                if (_kind != Kind.Object) throw new InvalidOperationException("JsonData: a " + _kind + " has no keys (\"" + key + "\")");
                if (!_index.TryGetValue(key, out int i)) throw new KeyNotFoundException("JsonData: no key \"" + key + "\"");
                return _items[i];
            }
        }

        /// <summary>Number of elements of an array or of keys of an object.</summary>
        public int Count
        {
            get
            {
                if (_items == null) throw new InvalidOperationException("JsonData: a " + _kind + " has no Count");
                return _items.Count;
            }
        }

        public override string ToString()
        {
            switch (_kind)
            {
                case Kind.Object: return "JsonData object";
                case Kind.Array: return "JsonData array";
                default: return _text;
            }
        }

        internal static JsonData From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                {
                    var d = new JsonData(Kind.Object, null);
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        JsonData v = From(p.Value);
                        if (d._index.TryGetValue(p.Name, out int i)) { d._items[i] = v; continue; } // repeated key: last wins
                        d._index[p.Name] = d._items.Count;
                        d._items.Add(v);
                    }
                    return d;
                }
                case JsonValueKind.Array:
                {
                    var d = new JsonData(Kind.Array, null);
                    foreach (JsonElement item in e.EnumerateArray()) d._items.Add(From(item));
                    return d;
                }
                case JsonValueKind.String: return new JsonData(Kind.String, e.GetString());
                case JsonValueKind.Number: return new JsonData(Kind.Number, e.GetRawText());
                case JsonValueKind.True: return new JsonData(Kind.Boolean, "true");
                case JsonValueKind.False: return new JsonData(Kind.Boolean, "false");
                default: return null; // JSON null reads as a null reference, as in LitJson
            }
        }
    }

    public static class JsonMapper
    {
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>Parses JSON text (a leading BOM is ignored); throws JsonException on malformed text.</summary>
        public static JsonData ToObject(string json)
        {
            if (json == null) throw new ArgumentNullException(nameof(json));
            json = json.TrimStart('\uFEFF');
            using (JsonDocument doc = JsonDocument.Parse(json, Options))
                return JsonData.From(doc.RootElement);
        }
    }
}
