// Stand-in for the Facebook Unity SDK (old v6 API: FB, FBResult, Facebook.MiniJSON, namespace IFacebook).
// No network: login succeeds at once with one fixed fake user, and only when FB.Login is called; the friend
// list is what FB_FRIENDS or a test puts in FB.Friends; app requests are answered as sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FBResult
{
    public string Error { get; set; }
    public string Text { get; set; }
}

public delegate void FacebookDelegate(FBResult result);

public static class FB
{
    public const string FakeUserId = "100000000000001";
    public const string FakeUserName = "Test User";

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get { return IsLoggedIn ? FakeUserId : string.Empty; } }

    public static void Login(string scope, FacebookDelegate callback)
    {
        IsLoggedIn = true;
        if (callback != null)
        {
            callback(new FBResult { Text = "{\"id\":\"" + FakeUserId + "\",\"name\":\"" + FakeUserName + "\"}" });
        }
    }

    public static void Logout()
    {
        IsLoggedIn = false;
    }

    // The signed-in user's friends, id -> name: FB_FRIENDS ("id=Name;id=Name") at start, or what a test adds.
    public static readonly Dictionary<string, string> Friends = (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? "")
        .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split('=')).ToDictionary(f => f[0], f => f[1]);

    // Any Graph query answers the friend list as {"data":[{"id","name"}]}, on the next frame as the SDK's answers come.
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        FBResult result = IsLoggedIn ? new FBResult { Text = JsonConvert.SerializeObject(new { data = Friends.Select(f => new { id = f.Key, name = f.Value }) }) }
            : new FBResult { Error = "not logged in" };
        LeanTween.delayedCall(0f, () => callback(result)).setUseEstimatedTime(true);
    }

    public static void AppRequest(string message, string[] to, FacebookDelegate callback)
    {
        callback(IsLoggedIn ? new FBResult { Text = JsonConvert.SerializeObject(new { request = "1", to }) } : new FBResult { Error = "not logged in" });
    }
}

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

namespace IFacebook
{
    // Only here so that `using IFacebook;` (PopupSettings.cs:3) names an existing namespace.
    internal static class NamespaceAnchor
    {
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // JSON text to Dictionary<string, object> / List<object> / string / long / double / bool / null; null if invalid.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            if (token is JObject obj)
            {
                return obj.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
            }
            if (token is JArray array)
            {
                return array.Select(ToPlain).ToList();
            }
            return ((JValue)token).Value;
        }
    }
}
