// Stand-in for JsonFx's JsonReader (JsonFx.Json): hands on to System.Text.Json, public fields included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonReader
    {
        // Lenient as JsonFx: public fields, names as declared, numbers given as strings, strings given as numbers.
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Converters = { new LenientStringConverter() }
        };

        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            try
            {
                if (type != typeof(Hashtable))
                {
                    return JsonSerializer.Deserialize(value, type, Options);
                }
                using (var document = JsonDocument.Parse(value, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new JsonException("Expected an object for " + type.Name);
                    }
                    return new Hashtable((IDictionary)ToObject(document.RootElement));
                }
            }
            catch (Exception ex) when (ex is JsonException || ex is ArgumentException || ex is NotSupportedException || ex is InvalidCastException)
            {
                throw new JsonDeserializationException(ex.Message, ex);
            }
        }

        // Untyped values as JsonFx gave them: objects as Dictionary<string, object>, arrays typed by their common element
        // type (object[] when mixed), whole numbers as int (long when larger), others as double.
        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = ToObject(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    var items = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        items.Add(ToObject(item));
                    }
                    Type elementType = items.Count > 0 && items.TrueForAll(i => i != null && i.GetType() == items[0].GetType()) ? items[0].GetType() : typeof(object);
                    var array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int intValue;
                    long longValue;
                    if (element.TryGetInt32(out intValue)) return intValue;
                    if (element.TryGetInt64(out longValue)) return longValue;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private class LenientStringConverter : JsonConverter<string>
        {
            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                switch (reader.TokenType)
                {
                    case JsonTokenType.String: return reader.GetString();
                    case JsonTokenType.Number: return Encoding.UTF8.GetString(reader.ValueSpan);
                    case JsonTokenType.True: return "true";
                    case JsonTokenType.False: return "false";
                    case JsonTokenType.Null: return null;
                    default: throw new JsonException("Expected a string, found " + reader.TokenType);
                }
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value);
            }
        }
    }
}
