// Stand-in for Prime31's Facebook class (Prime31.Facebook): Graph API calls made with the open session, answered by the
// social graph stand-in on a later frame.
using System;
using System.Collections.Generic;
using MiniJson = Facebook.MiniJSON.Json;

namespace Prime31
{
    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();
        private const string NoSession = "OAuthException: An active access token must be used to query information about the current user.";

        public string accessToken
        {
            get { return FacebookAndroid.sessionUserId == null ? null : "local-token-" + FacebookAndroid.sessionUserId; }
        }

        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            string userId = FacebookAndroid.sessionUserId;
            object result = null;
            string error = userId == null ? NoSession : SocialGraph.Request(userId, path, verb.ToString(), out result);
            PluginCallbacks.Later(() => completionHandler(error, result));
        }

        // Answers a list of { code, body } with each body as JSON text.
        public void graphRequestBatch(List<FacebookBatchRequest> requests, Action<string, object> completionHandler)
        {
            string userId = FacebookAndroid.sessionUserId;
            var results = new List<object>();
            foreach (var request in userId == null ? new List<FacebookBatchRequest>() : requests)
            {
                object result;
                string error = SocialGraph.Request(userId, request.relativeUrl, request.method, out result);
                object body = error == null ? result : new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error }, { "type", "OAuthException" } } } };
                results.Add(new Dictionary<string, object> { { "code", error == null ? 200L : 400L }, { "body", MiniJson.Serialize(body) } });
            }
            PluginCallbacks.Later(() => completionHandler(userId == null ? NoSession : null, userId == null ? null : results));
        }
    }
}
