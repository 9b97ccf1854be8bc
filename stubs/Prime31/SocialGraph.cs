// Stand-in for Facebook's servers behind Prime31's Facebook plug-in: a small social graph (users who are all friends of
// each other, the app requests sent between them, posts, unlocked achievements, page likes) kept in one JSON
// file, so that what one run sends a later run logged in as the friend receives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;
using MiniJson = Facebook.MiniJSON.Json;

namespace Prime31
{
    public static class SocialGraph
    {
        private static readonly object _lock = new object();
        private static string _filePath;
        private static string _userId;

        // The graph file, made with a few users when missing.
        public static string FilePath
        {
            get { return _filePath ?? Path.Combine(Application.persistentDataPath, "..", "facebook-graph.json"); }
            set { _filePath = value; }
        }

        // The user who logs in: FACEBOOK_USER when set, else the graph's first user.
        public static string UserId
        {
            get
            {
                if (_userId != null) return _userId;
                string fromEnvironment = Environment.GetEnvironmentVariable("FACEBOOK_USER");
                if (!string.IsNullOrEmpty(fromEnvironment)) return fromEnvironment;
                lock (_lock) return (string)List(Load()["users"]).ConvertAll(Dict)[0]["id"];
            }
            set { _userId = value; }
        }

        // Answers one Graph API call made as the given user ("me" names that user): null and the parsed result
        // (Dictionary<string, object>, List<object>, string, long, double or bool), or the error. A "method" query
        // parameter overrides the verb.
        internal static string Request(string asUserId, string path, string method, out object result)
        {
            result = null;
            string[] parts = path.Split(new[] { '?' }, 2);
            var query = parts.Length > 1 ? WebUtils.ParseParametersFromQueryString(parts[1]) : new Dictionary<string, string>();
            string verb = (query.ContainsKey("method") ? query["method"] : method).ToUpperInvariant();
            string[] segments = parts[0].Trim('/').Split('/');
            string id = segments[0] == "me" ? asUserId : segments[0];
            string edge = segments.Length > 1 ? segments[1] : null;
            lock (_lock)
            {
                var graph = Load();
                var user = FindUser(graph, id);
                string error;
                if (user != null)
                    error = Answer(graph, user, edge, verb, query, out result);
                else if (edge == null)
                    error = AnswerRequestObject(graph, id, verb, out result);
                else
                    error = NotFound(id);
                if (error == null && verb != "GET")
                    Save(graph);
                return error;
            }
        }

        internal static bool HasUser(string id)
        {
            lock (_lock) return FindUser(Load(), id) != null;
        }

        // The "apprequests" and "stream.publish" dialogs, sent by the given user: null and the URL the dialog completes
        // with, or the error.
        internal static string Dialog(string fromId, string dialog, Dictionary<string, string> parameters, out string url)
        {
            url = null;
            lock (_lock)
            {
                var graph = Load();
                var from = FindUser(graph, fromId);
                if (from == null)
                    return NotFound(fromId);
                string to;
                parameters.TryGetValue("to", out to);
                if (dialog == "apprequests")
                {
                    // The real dialog lets the user pick among the friends; all of them are picked.
                    var recipients = Friends(graph, from);
                    if (!string.IsNullOrEmpty(to))
                    {
                        recipients = new List<Dictionary<string, object>>();
                        foreach (string toId in to.Split(','))
                        {
                            var friend = Friends(graph, from).Find(f => (string)f["id"] == toId.Trim());
                            if (friend == null)
                                return "(#100) Not a friend of " + fromId + ": " + toId;
                            recipients.Add(friend);
                        }
                    }
                    string requestId = NextId(graph);
                    url = "fbconnect://success?request=" + requestId;
                    for (int i = 0; i < recipients.Count; i++)
                    {
                        List(graph["requests"]).Add(new Dictionary<string, object>
                        {
                            { "id", requestId + "_" + recipients[i]["id"] }, { "from", Ref(from) }, { "to", Ref(recipients[i]) },
                            { "message", Get(parameters, "message") }, { "data", Get(parameters, "data") }, { "created_time", Now() }
                        });
                        url += "&to%5B" + i + "%5D=" + recipients[i]["id"];
                    }
                }
                else if (dialog == "stream.publish")
                {
                    var post = new Dictionary<string, object>();
                    foreach (var parameter in parameters)
                        post[parameter.Key] = parameter.Value;
                    if (!string.IsNullOrEmpty(to))
                    {
                        var target = FindUser(graph, to);
                        if (target == null)
                            return NotFound(to);
                        post["to"] = Ref(target);
                    }
                    post["id"] = from["id"] + "_" + NextId(graph);
                    post["from"] = Ref(from);
                    post["created_time"] = Now();
                    List(graph["posts"]).Add(post);
                    url = "fbconnect://success?post_id=" + post["id"];
                }
                else
                {
                    return "Unknown dialog: " + dialog;
                }
                Save(graph);
                return null;
            }
        }

        private static string Answer(Dictionary<string, object> graph, Dictionary<string, object> user, string edge, string verb,
                                     Dictionary<string, string> query, out object result)
        {
            result = true;
            string achievement = Get(query, "achievement");
            switch (edge + " " + verb)
            {
                case " GET":
                    result = new Dictionary<string, object>
                    {
                        { "id", user["id"] }, { "first_name", user["first_name"] }, { "last_name", user["last_name"] },
                        { "username", user["username"] }, { "name", user["name"] }
                    };
                    return null;
                case "friends GET":
                    result = Data(Friends(graph, user).ConvertAll(f => (object)Ref(f)));
                    return null;
                case "apprequests GET":
                    result = Data(List(graph["requests"]).FindAll(r => (string)Dict(Dict(r)["to"])["id"] == (string)user["id"]));
                    return null;
                case "achievements GET":
                    result = Data(List(user["achievements"]));
                    return null;
                case "achievements POST":
                    if (string.IsNullOrEmpty(achievement))
                        return "(#100) Param achievement must be a valid URL";
                    if (List(user["achievements"]).Exists(a => (string)Dict(Dict(a)["achievement"])["url"] == achievement))
                        return "(#3501) User is already associated to the game.achievement object " + achievement;
                    string title = Path.GetFileNameWithoutExtension(achievement);
                    List(user["achievements"]).Add(new Dictionary<string, object>
                    {
                        { "id", NextId(graph) }, { "publish_time", Now() }, { "application", graph["app"] },
                        { "achievement", new Dictionary<string, object> { { "id", NextId(graph) }, { "url", achievement }, { "title", title }, { "type", "game.achievement" } } }
                    });
                    return null;
                case "achievements DELETE":
                    if (string.IsNullOrEmpty(achievement))
                        return "(#100) Param achievement must be a valid URL";
                    List(user["achievements"]).RemoveAll(a => (string)Dict(Dict(a)["achievement"])["url"] == achievement);
                    return null;
                case "likes GET":
                    string target = Get(query, "target_id");
                    result = Data(List(user["likes"]).FindAll(l => target == null || (string)Dict(l)["id"] == target));
                    return null;
                default:
                    result = null;
                    return Array.IndexOf(new[] { null, "friends", "apprequests", "achievements", "likes" }, edge) >= 0
                        ? "(#100) Unsupported " + verb + " request" : "(#2500) Unknown path components: /" + edge;
            }
        }

        // An app request by its id ("<request>_<recipient>") or by the request's own id (all its recipients).
        private static string AnswerRequestObject(Dictionary<string, object> graph, string id, string verb, out object result)
        {
            result = null;
            var requests = List(graph["requests"]);
            Predicate<object> matches = r => (string)Dict(r)["id"] == id || ((string)Dict(r)["id"]).StartsWith(id + "_");
            if (!requests.Exists(matches))
                return NotFound(id);
            if (verb == "GET")
                result = requests.Find(matches);
            else if (verb == "DELETE")
                result = requests.RemoveAll(matches) > 0;
            else
                return "(#100) Unsupported " + verb + " request";
            return null;
        }

        private static Dictionary<string, object> Load()
        {
            if (!File.Exists(FilePath))
            {
                var users = new List<object>();
                foreach (string[] u in new[] { new[] { "100001", "Anna", "Berg" }, new[] { "100002", "Ben", "Carter" },
                                               new[] { "100003", "Clara", "Diaz" }, new[] { "100004", "David", "Evans" } })
                {
                    users.Add(new Dictionary<string, object>
                    {
                        { "id", u[0] }, { "first_name", u[1] }, { "last_name", u[2] }, { "username", (u[1] + "." + u[2]).ToLowerInvariant() },
                        { "name", u[1] + " " + u[2] }, { "likes", new List<object>() }, { "achievements", new List<object>() }
                    });
                }
                Save(new Dictionary<string, object>
                {
                    { "app", new Dictionary<string, object> { { "id", GameServer.GameServerHost.AppId }, { "name", "Game" } } },
                    { "next_id", 500000001L }, { "users", users }, { "requests", new List<object>() }, { "posts", new List<object>() }
                });
            }
            var graph = MiniJson.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object>;
            if (graph == null)
                throw new InvalidDataException("Not a social graph: " + FilePath);
            return graph;
        }

        private static void Save(Dictionary<string, object> graph)
        {
            string path = Path.GetFullPath(FilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(graph, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            File.Move(path + ".tmp", path, true);
        }

        private static Dictionary<string, object> FindUser(Dictionary<string, object> graph, string id)
        {
            return List(graph["users"]).ConvertAll(Dict).Find(u => (string)u["id"] == id);
        }

        // Everyone in the graph is a friend of everyone else.
        private static List<Dictionary<string, object>> Friends(Dictionary<string, object> graph, Dictionary<string, object> user)
        {
            return List(graph["users"]).ConvertAll(Dict).FindAll(u => (string)u["id"] != (string)user["id"]);
        }

        private static string NextId(Dictionary<string, object> graph)
        {
            long next = Convert.ToInt64(graph["next_id"]);
            graph["next_id"] = next + 1;
            return next.ToString(CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, object> Ref(Dictionary<string, object> user)
        {
            return new Dictionary<string, object> { { "id", user["id"] }, { "name", user["name"] } };
        }

        private static Dictionary<string, object> Data(List<object> items)
        {
            return new Dictionary<string, object> { { "data", items } };
        }

        private static string NotFound(string id)
        {
            return "(#803) Some of the aliases you requested do not exist: " + id;
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        private static Dictionary<string, object> Dict(object value) { return (Dictionary<string, object>)value; }

        private static List<object> List(object value) { return (List<object>)value; }
    }
}
