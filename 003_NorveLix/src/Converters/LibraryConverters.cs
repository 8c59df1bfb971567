using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NorveLix.Converters
{
    /// <summary>
    /// Reads a T whose JsonProperty names are slash-separated paths ("Lecture/Specialty/Name")
    /// into the nested JSON object: each path is followed key by key (case-insensitive). ArrayList
    /// properties get their items as IDictionary (objects), ArrayList (arrays) or plain values.
    /// Writing uses the default serializer.
    /// </summary>
    public class FlattenNestedJSONConverter<T> : JsonConverter where T : new()
    {
        /// <summary>
        /// Only T is read this way.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(T);

        /// <summary>
        /// Writing is left to the default serializer.
        /// </summary>
        public override bool CanWrite => false;

        /// <summary>
        /// Builds a T from the nested object, property by property.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var source = JObject.Load(reader);
            var target = existingValue ?? new T();
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                var path = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
                JToken token = source;
                foreach (var key in path.Split('/'))
                {
                    token = (token as JObject)?.GetValue(key, StringComparison.OrdinalIgnoreCase);
                }
                if (token == null || token.Type == JTokenType.Null)
                {
                    continue;
                }
                property.SetValue(target, typeof(ArrayList).IsAssignableFrom(property.PropertyType) ? ToPlain(token) : token.ToObject(property.PropertyType, serializer));
            }
            return target;
        }

        /// <summary>
        /// Not used: CanWrite is false.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var item in obj.Properties())
                    {
                        dictionary[item.Name] = ToPlain(item.Value);
                    }
                    return dictionary;
                case JArray array:
                    return new ArrayList(array.Select(ToPlain).ToList());
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
