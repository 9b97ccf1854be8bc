// Stand-in for Prime31's Utils: logObject writes an object to the log as JSON.
using UnityEngine;
using MiniJson = Facebook.MiniJSON.Json;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(MiniJson.Serialize(obj));
        }
    }
}
