// Stand-in for JsonFx's JsonWriter (JsonFx.Json): hands on to System.Text.Json, public fields included.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonReader.Options);
        }
    }
}
