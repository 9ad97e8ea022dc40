// Stand-in for Jayrock.Json (https://github.com/atifaziz/Jayrock), which no registry here serves.
// Only the members that the back end calls; parsing and writing are handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jayrock.Json
{
    /// <summary>A JSON object: member name to value (JsonObject, JsonArray, string, number, bool or null).</summary>
    public class JsonObject : Dictionary<string, object>
    {
        public bool Contains(string key) { return ContainsKey(key); }

        public new object this[string key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        public override string ToString() { return Conversion.JsonConvert.ExportToString(this); }
    }

    /// <summary>A JSON array.</summary>
    public class JsonArray : List<object>
    {
        public int Length { get { return Count; } }

        public override string ToString() { return Conversion.JsonConvert.ExportToString(this); }
    }
}

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        /// <summary>JSON text of a value: dictionaries as objects, lists as arrays, a DataTable as an array of row objects.</summary>
        public static string ExportToString(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        /// <summary>Reads JSON text into JsonObject, JsonArray or a plain value.</summary>
        public static object Import(string text)
        {
            JsonTextReader reader = new JsonTextReader(new StringReader(text));
            reader.DateParseHandling = DateParseHandling.None;
            reader.FloatParseHandling = FloatParseHandling.Decimal;
            return FromToken(JToken.ReadFrom(reader));
        }

        /// <summary>
        /// This only casts what Import returns, so T must be the type that comes back. Jayrock's
        /// Import&lt;T&gt; converts the JSON into T.
        /// </summary>
        public static T Import<T>(string text)
        {
            return (T)Import(text);
        }

        private static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JProperty property in token.Children<JProperty>())
                        obj[property.Name] = FromToken(property.Value);
                    return obj;
                case JTokenType.Array:
                    JsonArray array = new JsonArray();
                    array.AddRange(token.Children().Select(FromToken));
                    return array;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
