// Stand-in for the Facebook Unity SDK (old v6 API: FB, FBResult, Facebook.MiniJSON, namespace IFacebook).
// No network: login succeeds at once with one fixed fake user, and only when FB.Login is called.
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
