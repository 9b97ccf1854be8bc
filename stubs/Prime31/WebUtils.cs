// Stand-in for Prime31's WebUtils helper: reads the parameters of a URL's query string.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class WebUtils
    {
        // The decoded key/value pairs after the '?' (the whole text when it has none); pairs without '=' are skipped.
        public static Dictionary<string, string> ParseParametersFromQueryString(string queryString)
        {
            var parameters = new Dictionary<string, string>();
            foreach (string pair in queryString.Substring(queryString.IndexOf('?') + 1).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    parameters[Decode(pair.Substring(0, equals))] = Decode(pair.Substring(equals + 1));
                }
            }
            return parameters;
        }

        private static string Decode(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }
}
