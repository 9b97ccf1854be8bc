// Stand-in for JsonFx's JsonDeserializationException (JsonFx.Json): text that does not read as the type asked for.
using System;

namespace JsonFx.Json
{
    public class JsonDeserializationException : Exception
    {
        internal JsonDeserializationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
