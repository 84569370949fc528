// Stand-in for JsonFx.Json (JsonReader, JsonWriter, CoerceType; not available here), handed on to Newtonsoft.Json.
// Untyped values come back as JsonFx gave them: objects as Dictionary<string, object>, arrays as typed arrays
// when all items share one type (else object[]), integers as int (long when too big), other numbers as double.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public class JsonReader
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new PlainConverter(), new StringEnumConverter() },
        };

        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, Settings);
        }

        public static object Deserialize(string value)
        {
            return Deserialize<object>(value);
        }

        public static T CoerceType<T>(object value)
        {
            if (value == null || value is T)
            {
                return value == null ? default(T) : (T)value;
            }
            string s = value as string;
            if (s != null && typeof(T) == typeof(DateTime))
            {
                return (T)(object)DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return JToken.FromObject(value, JsonSerializer.Create(Settings)).ToObject<T>(JsonSerializer.Create(Settings));
        }

        internal static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    object[] items = token.Select(Plain).ToArray();
                    Type type = items.Length > 0 && items[0] != null ? items[0].GetType() : null;
                    if (type == null || items.Any(i => i == null || i.GetType() != type))
                    {
                        return items;
                    }
                    Array typed = Array.CreateInstance(type, items.Length);
                    Array.Copy(items, typed, items.Length);
                    return typed;
                case JTokenType.Integer:
                    object n = ((JValue)token).Value;
                    if (n is long l && l >= int.MinValue && l <= int.MaxValue)
                    {
                        return (int)l;
                    }
                    return n;
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    class PlainConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object) || objectType == typeof(Dictionary<string, object>);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return JsonReader.Plain(JToken.Load(reader));
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public class JsonWriterSettings
    {
        public bool PrettyPrint { get; set; }
        public string NewLine { get; set; }
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonReader.Settings);
        }

        public static string Serialize(object value, JsonWriterSettings settings)
        {
            string json = JsonConvert.SerializeObject(value, settings.PrettyPrint ? Formatting.Indented : Formatting.None, JsonReader.Settings);
            return settings.NewLine == null ? json : json.Replace(Environment.NewLine, settings.NewLine);
        }
    }
}
