// Stand-in for the game's own HTTP game server (not rebuilt): players by token in memory, answering the paths
// of src/Request*.cs with the shapes of src/srv/*.cs, from what it was sent. Prices and wheel rewards come from
// the served config (data/assets/serverGameConfig_<ver>.json).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    public const string DefaultUrl = "http://127.0.0.1:8787";
    const string GiftKey = "GIFT_CODE_KEY_PLACEHOLDER";
    const long DayMillis = 24L * 3600 * 1000;

    class Level { public int score; public int stars; }

    class Player
    {
        public string id;
        public int coins;
        public Dictionary<string, Level> progress = new Dictionary<string, Level>();
        public int lastLevelIndex;
        public long nextSpin;
        public int spins;
        public List<string> flags = new List<string>();
        public List<string> feedback = new List<string>();
    }

    class Message
    {
        public long messageId;
        public string senderId, receiverId, idType, messageType, level;
        public int amount, score;
        public DateTime lastUpdateDate;
        internal bool open = true;
    }

    class Purchase { public Player player; public int price; public bool cancelable; }

    class Fail : Exception
    {
        public readonly int Status;
        public Fail(int status, string message) : base(message) { Status = status; }
    }

    static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };
    readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();
    readonly List<Message> m_messages = new List<Message>();
    readonly Dictionary<string, Purchase> m_purchases = new Dictionary<string, Purchase>();
    HttpListener m_listener;

    public static void Main(string[] args)
    {
        string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? DefaultUrl;
        new GameServer().Start(url);
        Console.WriteLine("game server stand-in on " + url);
        Thread.Sleep(Timeout.Infinite);
    }

    // Starts a server at url unless something already answers there; returns the new server or null.
    public static GameServer StartIfNotRunning(string url)
    {
        var uri = new Uri(url);
        using (var probe = new TcpClient())
        {
            try
            {
                if (probe.ConnectAsync(uri.Host, uri.Port).Wait(500))
                {
                    return null;
                }
            }
            catch (Exception) { }
        }
        var server = new GameServer();
        server.Start(url);
        return server;
    }

    public void Start(string url)
    {
        m_listener = new HttpListener();
        m_listener.Prefixes.Add(url.TrimEnd('/') + "/");
        m_listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        m_listener.Close();
    }

    void Serve()
    {
        var listener = m_listener;
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; }
            var request = ctx.Request;
            int status = 200;
            string answer;
            lock (m_players)
            {
                object data;
                string message = "ok";
                try
                {
                    string body = new StreamReader(request.InputStream).ReadToEnd();
                    data = Answer(request.HttpMethod + " " + request.Url.AbsolutePath, request.QueryString, body.Length > 0 ? JsonNode.Parse(body) : null);
                }
                catch (Exception e)
                {
                    status = e is Fail f ? f.Status : 400;
                    message = e.Message;
                    data = new { errorMessage = e.Message };
                }
                answer = JsonSerializer.Serialize(new { message, data }, s_json);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
                // the client went away or the server was stopped meanwhile
            }
        }
    }

    object Answer(string route, NameValueCollection query, JsonNode body)
    {
        string token = query["token"];
        if (string.IsNullOrEmpty(token))
        {
            throw new Fail(401, "NO_TOKEN");
        }
        if (!m_players.TryGetValue(token, out Player p))
        {
            m_players[token] = p = NewPlayer((1001 + m_players.Count).ToString(), query["ver"]);
        }
        string last = route.Substring(route.LastIndexOf('/') + 1);
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        if (route.StartsWith("GET /currency/refresh/"))
        {
            // the store's paid receipts of this player, credited and consumed
            JsonArray products = Config(query["ver"])["iapProducts"].AsArray();
            lock (Ralriro.ServicePayment.Receipts)
            {
                foreach (string[] receipt in Ralriro.ServicePayment.Receipts.Where(r => r[0] == token).ToList())
                {
                    JsonNode product = products.FirstOrDefault(x => (string)x["productId"] == receipt[1]);
                    p.coins += product != null ? (int)product["coins"] : 0;
                    Ralriro.ServicePayment.Receipts.Remove(receipt);
                }
            }
        }
        if (route == "GET /status/player" || route.StartsWith("GET /currency/refresh/"))
        {
            return Status(p);
        }
        if (route == "POST /status/level")
        {
            foreach (var kv in body["progress"].AsObject())
            {
                if (!p.progress.TryGetValue(kv.Key, out Level level))
                {
                    p.progress[kv.Key] = level = new Level();
                }
                level.score = Math.Max(level.score, (int)kv.Value["score"]);
                level.stars = Math.Max(level.stars, (int)kv.Value["stars"]);
            }
            p.lastLevelIndex = Math.Max(p.lastLevelIndex, (int)body["lastLevelIndex"]);
            string flag = (string)body["flag"];
            if (!string.IsNullOrEmpty(flag) && !p.flags.Contains(flag))
            {
                p.flags.Add(flag);
            }
            return Status(p);
        }
        if (route.StartsWith("POST /currency/buy/"))
        {
            string uuid = (string)body["uuid"];
            if (!m_purchases.ContainsKey(uuid))
            {
                JsonNode config = Config(query["ver"]);
                JsonNode product = config["shopProducts"].AsArray().FirstOrDefault(x => (string)x["itemProductId"] == last) ?? throw new Fail(404, "UNKNOWN_ITEM");
                var discounts = config["discountLevels"].AsArray();
                float discount = (float)discounts[Math.Clamp(int.Parse((string)body["discountLevel"]), 0, discounts.Count - 1)];
                int price = (int)((int)product["priceHardCoins"] * (1f - discount));
                if (p.coins < price)
                {
                    throw new Fail(400, "NOT_ENOUGH_COINS");
                }
                p.coins -= price;
                m_purchases[uuid] = new Purchase { player = p, price = price, cancelable = (bool?)product["cancelable"] == true };
            }
            return Status(p);
        }
        if (route.StartsWith("POST /currency/cancel/"))
        {
            if (!m_purchases.TryGetValue(last, out Purchase purchase) || purchase.player != p)
            {
                throw new Fail(404, "UNKNOWN_PURCHASE");
            }
            if (!purchase.cancelable)
            {
                throw new Fail(400, "NOT_CANCELABLE");
            }
            p.coins += purchase.price;
            m_purchases.Remove(last);
            return Status(p);
        }
        if (route.StartsWith("POST /reward/spinner/spin/"))
        {
            if (last == "DAILYREWARD")
            {
                if (now < p.nextSpin)
                {
                    throw new Fail(400, "SPIN_NOT_AVAILABLE");
                }
                p.nextSpin = now + DayMillis;
            }
            else if (last != "VIDEO")
            {
                throw new Fail(404, "NOT_FOUND");
            }
            var rewards = Config(query["ver"])["dailyWheelRewards"].AsArray();
            string weight = p.spins++ == 0 ? "firstTimeProbability" : "probability";
            double r = Random.Shared.NextDouble() * rewards.Sum(x => (double)x[weight]);
            int i = 0;
            while (i < rewards.Count - 1 && (r -= (double)rewards[i][weight]) >= 0)
            {
                i++;
            }
            int win = Random.Shared.Next((int)rewards[i]["coins"]["min"], (int)rewards[i]["coins"]["max"] + 1);
            p.coins += win;
            return new { spinnerIndex = i, winAmount = win, winType = "COINS" };
        }
        if (route == "POST /message/send")
        {
            string levelName = (string)body["levelDataName"] ?? "";
            foreach (var to in body["userId"].AsArray())
            {
                m_messages.Add(new Message
                {
                    messageId = m_messages.Count + 1, senderId = p.id, receiverId = (string)to, idType = (string)body["idType"],
                    messageType = (string)body["messageType"], amount = int.Parse((string)body["amount"]), level = levelName,
                    score = p.progress.TryGetValue(levelName, out Level l) ? l.score : 0, lastUpdateDate = DateTime.UtcNow
                });
            }
            return Mailbox(p);
        }
        if (route.StartsWith("POST /message/accept/") || route.StartsWith("POST /message/delete/"))
        {
            Message m = m_messages.FirstOrDefault(x => x.open && x.receiverId == p.id && x.messageId.ToString() == last) ?? throw new Fail(404, "MESSAGE_NOT_FOUND");
            m.open = false;
            return Mailbox(p);
        }
        if (route == "POST /support")
        {
            p.feedback.Add((string)body["feedback"]);
            return new { };
        }
        if (route.StartsWith("GET /gift/"))
        {
            string type = route.Split('/')[2];
            byte[] sealedBytes = Convert.FromHexString(last);
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(GiftKey));
                string installId = Encoding.UTF8.GetString(aes.DecryptCbc(sealedBytes.AsSpan(16), sealedBytes.AsSpan(0, 16))).Split('\n')[0];
                return new { type = int.Parse(type), code = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(installId + "/" + type)), 0, 4) };
            }
        }
        if (route.StartsWith("GET /internal/player/set/coins/"))
        {
            p.coins = int.Parse(last);
            return Status(p);
        }
        if (route == "GET /internal/player/delete/all")
        {
            m_players[token] = p = NewPlayer(p.id, query["ver"]);
            return Status(p);
        }
        if (route == "GET /internal/player/delete/progress")
        {
            p.progress.Clear();
            p.lastLevelIndex = 0;
            return Status(p);
        }
        throw new Fail(404, "NOT_FOUND");
    }

    static Player NewPlayer(string id, string ver)
    {
        return new Player { id = id, coins = (int)Config(ver)["initialHardCoinsCount"] };
    }

    object Status(Player p)
    {
        return new
        {
            rawCytavikAccountId = p.id, coins = p.coins, progress = p.progress, lastLevelIndex = p.lastLevelIndex,
            messages = Mailbox(p), dailyReward = new { nextTimeMillis = p.nextSpin }, flags = p.flags, extraLives = 0, supportId = p.id
        };
    }

    object Mailbox(Player p)
    {
        return new { inbox = m_messages.Where(m => m.open && m.receiverId == p.id).ToArray(), sent = m_messages.Where(m => m.senderId == p.id).ToArray() };
    }

    static JsonNode Config(string ver)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "data", "assets", "serverGameConfig_" + Path.GetFileName(ver) + ".json");
        return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : throw new Fail(500, "NO_CONFIG");
    }
}
