using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ralriro;
using Messages = srv.Messages;
using srv;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The game's server calls through GameClient against the stand-in server on a free loopback port.
public class GameServerTests : IDisposable
{
    readonly GameServer m_server;

    public GameServerTests()
    {
        m_server = TestGame.StartServer();
        Identity.AccountId = "player-1";
    }

    public void Dispose()
    {
        TestGame.StopServer(m_server);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
        Identity.AccountId = "player-1";
    }

    // Boots the game; an asset may be served changed from a copy of data/.
    static void Boot(string asset = null, string content = null, string prefsFile = null)
    {
        if (asset != null)
        {
            string data = Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(data, Path.GetRelativePath(Application.dataPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(data, "assets", asset), content);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
        }
        TestGame.Boot(false, prefsFile);
        Engine.Frame();
    }

    static Tuple<GameRequestError, T> Call<T>(Action<Action<GameRequestError, T>> send)
    {
        Tuple<GameRequestError, T> result = null;
        send((err, data) => result = Tuple.Create(err, data));
        TestGame.Until(() => result != null);
        return result;
    }

    static PlayerStatusResponse Status(string account)
    {
        Identity.AccountId = account;
        var answer = Call<PlayerStatusResponse>(cb => GameClient.Instance.PlayerStatus(cb));
        Assert.Equal(GameRequestError.Ok, answer.Item1);
        return answer.Item2;
    }

    static PlayerStatusResponse NextStatusUpdate(Action call)
    {
        PlayerStatusResponse status = null;
        Action<PlayerStatusResponse> handler = s => status = s;
        GameClient.OnPlayerStatusUpdate += handler;
        call();
        TestGame.Until(() => status != null);
        GameClient.OnPlayerStatusUpdate -= handler;
        return status;
    }

    [Fact]
    public void PlayerStatusReachesInventoryProgressAndMailbox()
    {
        Boot();
        NextStatusUpdate(() => GameClient.Instance.DebugPlayerSetCoins(77));
        var update = new Dictionary<string, RequestStatusLevel.LevelProgressUpdate>();
        update["Level1"] = new RequestStatusLevel.LevelProgressUpdate { score = 900, stars = 2, bragMessageId = "0" };
        Call<PlayerStatusResponse>(cb => GameClient.Instance.SubmitLevelProgress(1, "", update, cb));
        Call<SpinDailyResponse>(cb => GameClient.Instance.SpinDailyReward(false, cb));

        var status = NextStatusUpdate(() => GameClient.Instance.PlayerStatus());
        Assert.Equal(status.coins, Inventory.Instance.HardCoinsCount);
        Assert.Equal(2, GameProgress.Instance.GetLevelStars("Level1"));
        Assert.Equal(status.dailyReward.nextTimeMillis, GameProgress.Instance.DailyRewardNextTimeMillis);
        Assert.Empty(MailboxManager.Instance.Inbox);
    }

    [Fact]
    public void HeartSentToAnotherPlayerReachesTheirMailboxAndIsAccepted()
    {
        Boot();
        string friendId = Status("player-2").rawCytavikAccountId;
        Status("player-1");
        var sent = Call<Messages>(cb => GameClient.Instance.MessageFriend(friendId, "SEND_HEART", 1, "", cb));
        Assert.Equal(GameRequestError.Ok, sent.Item1);
        Assert.Equal(friendId, sent.Item2.sent.Single().receiverId);

        Identity.AccountId = "player-2";
        NextStatusUpdate(() => GameClient.Instance.PlayerStatus());
        var heart = MailboxManager.Instance.Inbox.Single();
        Assert.Equal("SEND_HEART", heart.messageType);

        var accepted = Call<Messages>(cb => GameClient.Instance.AcceptMessage("" + heart.messageId, cb));
        Assert.Equal(GameRequestError.Ok, accepted.Item1);
        Assert.Empty(MailboxManager.Instance.Inbox);
        var again = Call<Messages>(cb => GameClient.Instance.DeleteMessage("" + heart.messageId, cb));
        Assert.Equal(GameRequestError.ServerError, again.Item1);
        Assert.Equal("MESSAGE_NOT_FOUND", again.Item2.errorMessage);
    }

    [Fact]
    public void LevelProgressKeepsBestScoreStarsAndLastLevel()
    {
        Boot();
        var update = new Dictionary<string, RequestStatusLevel.LevelProgressUpdate>();
        update["Level1"] = new RequestStatusLevel.LevelProgressUpdate { score = 900, stars = 2, bragMessageId = "0" };
        Assert.Equal(GameRequestError.Ok, Call<PlayerStatusResponse>(cb => GameClient.Instance.SubmitLevelProgress(3, "", update, cb)).Item1);
        update["Level1"] = new RequestStatusLevel.LevelProgressUpdate { score = 600, stars = 3, bragMessageId = "0" };
        var status = Call<PlayerStatusResponse>(cb => GameClient.Instance.SubmitLevelProgress(2, "", update, cb)).Item2;

        Assert.Equal(900, status.progress["Level1"].score);
        Assert.Equal(3, status.progress["Level1"].stars);
        Assert.Equal(3, status.lastLevelIndex);
        Assert.Empty(NextStatusUpdate(() => GameClient.Instance.PlayerResetLevelProgress()).progress);
    }

    [Fact]
    public void DailySpinPaysOncePerDayAndVideoSpinsMore()
    {
        Boot();
        int coins = Status("player-1").coins;
        var spin = Call<SpinDailyResponse>(cb => GameClient.Instance.SpinDailyReward(false, cb));
        Assert.Equal(GameRequestError.NoError, spin.Item1);
        Assert.InRange(spin.Item2.spinnerIndex, 0, 4);
        var status = Status("player-1");
        Assert.Equal(coins + spin.Item2.winAmount, status.coins);
        Assert.True(status.dailyReward.nextTimeMillis > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

        Assert.Equal(GameRequestError.ServerError, Call<SpinDailyResponse>(cb => GameClient.Instance.SpinDailyReward(false, cb)).Item1);
        Assert.Equal(GameRequestError.Ok, Call<SpinDailyResponse>(cb => GameClient.Instance.SpinDailyReward(true, cb)).Item1);
    }

    [Fact]
    public void CoinsBuyAndRefundItemsAtTheServedPrice()
    {
        Boot();
        Assert.Equal(100, NextStatusUpdate(() => GameClient.Instance.DebugPlayerSetCoins(100)).coins);
        // prismatic costs 15, discount level 1 is 25% off
        Assert.Equal(89, Call<PlayerStatusResponse>(cb => GameClient.Instance.BuyItem("prismatic", "u1", 1, cb)).Item2.coins);
        Assert.Equal(100, Call<PlayerStatusResponse>(cb => GameClient.Instance.CancelBuyItem("u1", cb)).Item2.coins);
        Assert.Equal(100, Call<PlayerStatusResponse>(cb => GameClient.Instance.CheckWallet(cb)).Item2.coins);

        NextStatusUpdate(() => GameClient.Instance.DebugPlayerSetCoins(3));
        Assert.Equal("NOT_ENOUGH_COINS", Call<PlayerStatusResponse>(cb => GameClient.Instance.BuyItem("prismatic", "u2", 0, cb)).Item2.errorMessage);
        GameClient.Instance.IsFailBuyItem = true;
        Assert.Equal(GameRequestError.ServerError, Call<PlayerStatusResponse>(cb => GameClient.Instance.BuyItem("undo", "u3", 0, cb)).Item1);
        Assert.Equal(1000, NextStatusUpdate(() => GameClient.Instance.PlayerReset()).coins);
    }

    [Fact]
    public void GiftCodeIsTheSameForOneInstall()
    {
        Boot();
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        var first = Call<GiftCodeResponse>(cb => GameClient.Instance.GiftCode(2, "install-1", now, cb));
        Assert.Equal(GameRequestError.Ok, first.Item1);
        Assert.Equal(2, first.Item2.type);
        Assert.Equal(first.Item2.code, Call<GiftCodeResponse>(cb => GameClient.Instance.GiftCode(2, "install-1", now + 5, cb)).Item2.code);
        Assert.NotEqual(first.Item2.code, Call<GiftCodeResponse>(cb => GameClient.Instance.GiftCode(2, "install-2", now, cb)).Item2.code);
    }

    [Fact]
    public void ServerDownReachesTheCallerAsNetworkErrorAfterRetries()
    {
        Boot();
        m_server.Stop();
        var answer = Call<PlayerStatusResponse>(cb => GameClient.Instance.PlayerStatus(cb));
        Assert.Equal(GameRequestError.NetworkError, answer.Item1);
        Assert.Null(answer.Item2);
    }

    [Fact]
    public void ServedConfigReplacesTheDefaultsAndOrdersTheLevels()
    {
        string file = "serverGameConfig_Ver" + BuildConfig.BuildVersion.Replace('.', '_') + ".json";
        var served = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "assets", file)));
        var order = (JArray)served["levelOrder"];
        served["levelOrder"] = new JArray(order.Reverse());
        int updates = 0;
        Action count = () => updates++;
        EventManager.Connect(Events.ServerGameConfigUpdate, count);
        Boot(file, served.ToString());
        EventManager.Disconnect(Events.ServerGameConfigUpdate, count);

        Assert.True(updates > 0);
        Assert.Equal((string)served["configId"], GameConfig.Instance.ConfigId);
        Assert.Equal(order.Reverse().Select(l => (string)l["levelDataName"]), GameManager.Instance.Levels.Select(l => l.Name));
    }

    [Fact]
    public void BrokenServedConfigKeepsTheDefaults()
    {
        Boot("serverGameConfig_Ver" + BuildConfig.BuildVersion.Replace('.', '_') + ".json", "{\"configId\": ");
        Assert.Equal("local", GameConfig.Instance.ConfigId);
    }

    [Fact]
    public void CoppaSegmentBlocksUnder13AndSavesAnAdult()
    {
        string prefs = TestGame.NewPrefsFile();
        Boot("COPPA", "true", prefs);
        bool passed = false, blocked = false;
        new CoppaCheck().Present(() => passed = true, () => blocked = true);
        AgeGenderQuery.Open.Answer(10);
        Assert.True(blocked && !passed);

        new CoppaCheck().Present(() => passed = true);
        AgeGenderQuery.Open.Answer(30);
        Assert.True(passed);

        Boot("COPPA", "true", prefs);
        passed = false;
        new CoppaCheck().Present(() => passed = true);
        Assert.True(passed && AgeGenderQuery.Open == null);
    }
}
