using System;
using System.Collections.Generic;
using System.Linq;
using Ralriro;
using srv;
using Messages = srv.Messages;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Friends, leaderboards, mailbox, hearts and brags; a second player acts on the stand-in server with its own token.
public class SocialTests : IDisposable
{
    readonly GameServer m_server;

    public SocialTests()
    {
        m_server = TestGame.StartServer();
        Identity.AccountId = "player-1";
        FB.Friends.Clear();
        FB.Logout();
    }

    public void Dispose()
    {
        TestGame.StopServer(m_server);
        Identity.AccountId = "player-1";
        FB.Friends.Clear();
    }

    // The first frame signs in (GameClient.Start), as the host's first frame does.
    static void Boot(bool firstStart = false, string prefs = null)
    {
        TestGame.Boot(firstStart, prefs);
        Engine.Frame();
    }

    // What the player with this account does on the server, through the game's client; returns its server id.
    static string As(string account, Action<Action<GameRequestError, Messages>> act = null)
    {
        Identity.AccountId = account;
        string id = null;
        GameClient.Instance.PlayerStatus((e, s) => id = s.rawCytavikAccountId);
        TestGame.Until(() => id != null);
        if (act != null)
        {
            bool done = false;
            act((e, m) => done = e == GameRequestError.Ok);
            TestGame.Until(() => done);
        }
        Identity.AccountId = "player-1";
        return id;
    }

    static List<T> Record<T>() where T : class
    {
        var list = new List<T>();
        EventManager.Connect<T>(list.Add);
        return list;
    }

    static void ConnectWithFriend(string id, string name)
    {
        FB.Friends[id] = name;
        var refreshed = Record<SocialFriendsRefreshed>();
        SocialFriends.Instance.Connect();
        TestGame.Until(() => refreshed.Count > 0);
    }

    static PopupMessages OpenMessages(PopupMessages.MessagesMode mode)
    {
        PopupMessages popup = PopupManager.Instance.GetPopup<PopupMessages>();
        popup.UpdateModel(mode, "test");
        popup.Open();
        Engine.Run(1f);
        return popup;
    }

    static T Row<T>(string name) where T : Component
    {
        T row = null;
        TestGame.Until(() => (row = Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>())
            .FirstOrDefault(r => r != null && r.GetComponentsInChildren<Text>().Any(t => t.text == name))) != null);
        return row;
    }

    static bool Shows(Component row, string label)
    {
        return row.GetComponentsInChildren<Text>().Any(t => t.text == label);
    }

    [Fact]
    public void ConnectingThroughFacebookBringsFriendsAndTellsListeners()
    {
        string prefs = TestGame.NewPrefsFile();
        Boot(false, prefs);
        var connected = Record<SocialNetworkConnected>();
        ConnectWithFriend("1002", "Bob Smith");

        Assert.True(connected.Single().IsSuccess);
        Assert.Equal(SocialEnums.NetworkStatus.Connected, SocialFriends.Instance.CurrentSocialNetworkStatus);
        Assert.True(SocialFriends.Instance.IsAvailable);
        Assert.Equal("player-1", SocialFriends.Instance.CurrentUserId());
        SocialFriend bob = SocialFriends.Instance.AllFriends.Single();
        Assert.Equal("1002", bob.SocialId);
        Assert.Equal("Bob Smith", bob.Name);

        var restored = Record<SocialNetworkIsConnected>();
        Boot(false, prefs);
        TestGame.Until(() => SocialFriends.Instance.AllFriends != null && SocialFriends.Instance.AllFriends.Count > 0);
        Assert.True(restored.Single().IsSuccess);

        var disconnected = Record<SocialNetworkDisconnected>();
        SocialFriends.Instance.Disconnect();
        Assert.True(disconnected.Single().IsSuccess);
        Assert.Empty(SocialFriends.Instance.AllFriends);
        Assert.False(SocialFriends.Instance.IsAvailable);
    }

    [Fact]
    public void DummyNetworkConnectsOnlyWhenSetConnectedAndGivesDummyFriends()
    {
        Boot();
        SocialFriends.Instance.NextNetwork();
        Assert.Equal(SocialEnums.Network.Dummy, SocialFriends.Instance.CurrentSocialNetwork);
        var connected = Record<SocialNetworkConnected>();
        SocialFriends.Instance.Connect();
        Assert.False(connected.Single().IsSuccess);
        Assert.Empty(SocialFriends.Instance.AllFriends);

        var fetched = Record<MapLeaderboardFetched>();
        SocialFriends.Instance.IsDummyConnected = true;
        SocialFriends.Instance.Connect();
        Assert.Equal(6, SocialFriends.Instance.AllFriends.Count);
        Assert.Contains(fetched.Single().Leaderboard.Scores, s => s.IsPlayer && s.Name == "Me");
    }

    [Fact]
    public void LeaderboardsComeFromSubmittedScoresAndACompletedLevelAddsThePlayers()
    {
        Boot(true);
        TestGame.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.CurrentStateName == "PlayerMove");
        Identity.AccountId = "player-2";
        LeaderboardManager.Instance.SubmitScore(LeaderboardManager.MAP_LEADERBOARD_NAME, 7);
        LeaderboardManager.Instance.SubmitScore(LeaderboardManager.STARS_LEADERBOARD_NAME, 40);
        Identity.AccountId = "player-1";
        var map = Record<MapLeaderboardFetched>();
        var ranks = Record<RanksLeaderboardFetched>();
        var level = Record<LeaderboardFetched>();
        ConnectWithFriend("player-2", "Bob Smith");

        var bob = map.Last().Leaderboard.Scores.Single();
        Assert.Equal(7, bob.Score);
        Assert.Equal("Bob Smith", bob.Name);
        Assert.Equal(40, ranks.Last().Leaderboard.Scores.Single().Score);

        LevelManager.Instance.DebugLevelComplete(2, 0);
        TestGame.Until(() => GameProgress.Instance.LastLevelIndex == 1);
        int score = LevelManager.Instance.Score;
        var mine = LeaderboardManager.Instance.GetLeaderboard("Level001").Scores.Single();
        Assert.True(mine.IsPlayer && mine.Score == score);
        LeaderboardManager.Instance.FetchScores(LeaderboardManager.MAP_LEADERBOARD_NAME);
        Assert.Equal(new[] { "Bob Smith", "Me" }, map.Last().Leaderboard.Scores.Select(s => s.Name));
        Assert.Equal(1, map.Last().Leaderboard.Scores.Single(s => s.IsPlayer).Score);
        LeaderboardManager.Instance.FetchScores("Level001");
        Assert.Equal("Level001", level.Single().Leaderboard.LevelDataName);
    }

    [Fact]
    public void TheInboxListsHeartsAndBragsAndTheFriendListOffersFriends()
    {
        Boot();
        string me = As("player-1");
        string bobId = As("player-2", cb => GameClient.Instance.MessageFriend(me, "SEND_HEART", 1, "", cb));
        As("player-2", cb => GameClient.Instance.MessageFriend(me, "LEVEL_BRAGGING", 1, "Level001", cb));
        var refreshed = 0;
        Action count = () => refreshed++;
        EventManager.Connect(Events.MailboxRefreshed, count);
        ConnectWithFriend(bobId, "Bob Smith");

        OpenMessages(PopupMessages.MessagesMode.Inbox);
        Assert.True(refreshed > 0);
        Assert.Equal(2, MailboxManager.Instance.Inbox.Count);
        Assert.True(Shows(Row<MessageItem>("Bob"), "sent you a heart!"));
        Assert.True(Shows(Row<MessageBragItem>("Bob"), "beat your score on level 1. Take the challenge!"));

        PopupManager.Instance.GetPopup<PopupMessages>().Close();
        Engine.Run(1f);
        OpenMessages(PopupMessages.MessagesMode.RequestHearts);
        Assert.Equal(bobId, Row<HeartRequestItem>("Bob Smith").GetSocialId());
        Assert.DoesNotContain(Engine.AllObjects, o => o.activeInHierarchy && o.GetComponent<MessageItem>() != null);
    }

    [Fact]
    public void HeartsGoBetweenTwoPlayers()
    {
        Boot();
        string me = As("player-1");
        string bobId = As("player-2", cb => GameClient.Instance.MessageFriend(me, "SEND_HEART", 1, "", cb));
        As("player-2", cb => GameClient.Instance.MessageFriend(me, "REQUEST_HEART", 1, "", cb));
        ConnectWithFriend(bobId, "Bob Smith");
        Inventory.Instance.SpendLives(2);
        int lives = Inventory.Instance.LivesCount;

        // While Bob asks for a heart, his row is the way to give one: no gift back.
        OpenMessages(PopupMessages.MessagesMode.Inbox);
        MessageItem heart = Row<MessageItem>("sent you a heart!");
        heart.AcceptHeart();
        TestGame.Until(() => Inventory.Instance.LivesCount == lives + 1);
        Assert.False(Shows(heart, "Gift back"));
        Row<MessageItem>("asks you for a heart.").AcceptHeartRequest();
        TestGame.Until(() => MailboxManager.Instance.Inbox.Count == 0);
        PopupManager.Instance.GetPopup<PopupMessages>().Close();
        Engine.Run(1f);

        As("player-2", cb => GameClient.Instance.MessageFriend(me, "SEND_HEART", 1, "", cb));
        OpenMessages(PopupMessages.MessagesMode.Inbox);
        heart = Row<MessageItem>("sent you a heart!");
        heart.AcceptHeart();
        TestGame.Until(() => Shows(heart, "Gift back"));
        Assert.Equal(lives + 2, Inventory.Instance.LivesCount);
        heart.GiftBackHeart();
        TestGame.Until(() => MailboxManager.Instance.Sent.Count == 1);
        PopupManager.Instance.GetPopup<PopupMessages>().Close();
        Engine.Run(1f);

        PopupMessages popup = OpenMessages(PopupMessages.MessagesMode.SendHearts);
        Row<HeartRequestItem>("Bob Smith");
        popup.OnSelectAll();
        popup.OnSend();
        Assert.True(popup.IsOpened());
        popup.OnSelectAll();
        popup.OnSend();
        Engine.Run(1f);
        OpenMessages(PopupMessages.MessagesMode.RequestHearts).OnSend();
        TestGame.Until(() => MailboxManager.Instance.Sent.Count == 3);

        Identity.AccountId = "player-2";
        GameClient.Instance.PlayerStatus();
        TestGame.Until(() => MailboxManager.Instance.Inbox.Count == 3);
        Assert.Equal(new[] { "SEND_HEART", "SEND_HEART", "REQUEST_HEART" }, MailboxManager.Instance.Inbox.Select(m => m.messageType));
        Assert.All(MailboxManager.Instance.Inbox, m => Assert.Equal(me, m.senderId));
    }

    // Bob scores on Level001 and challenges the player; returns Bob's server id.
    static string BragFromBob(string me, int bragCount)
    {
        var progress = new Dictionary<string, RequestStatusLevel.LevelProgressUpdate>();
        progress["Level001"] = new RequestStatusLevel.LevelProgressUpdate { score = 5000, stars = 3, bragMessageId = "0" };
        Identity.AccountId = "player-2";
        bool done = false;
        GameClient.Instance.SubmitLevelProgress(1, "", progress, (e, s) => done = true);
        TestGame.Until(() => done);
        string bobId = null;
        for (int i = 0; i < bragCount; i++)
        {
            bobId = As("player-2", cb => GameClient.Instance.MessageFriend(me, "LEVEL_BRAGGING", 1, "Level001", cb));
        }
        ConnectWithFriend(bobId, "Bob Smith");
        return bobId;
    }

    [Fact]
    public void AnAcceptedBragStartsTheLevelAgainstTheFriendsScore()
    {
        Boot();
        string bobId = BragFromBob(As("player-1"), 1);
        OpenMessages(PopupMessages.MessagesMode.Inbox);

        Row<MessageBragItem>("Bob").AcceptBrag();
        TestGame.Until(() => PopupManager.Instance.GetPopup<PopupLevelBrief>().IsOpened());
        Assert.Equal(5000, GameManager.Instance.CurrentBrag.opponentScore);
        Assert.Equal(bobId, GameManager.Instance.CurrentBrag.opponentId);
        TestGame.Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentStateName == "PlayerMove");
        Assert.Equal("Level001", GameManager.Instance.CurrentLevelDataName);
        Assert.Equal("5000", UnityEngine.Object.FindObjectOfType<ChallengeCounter>().GetComponentInChildren<SpriteFontText>().Text);
        Assert.Empty(MailboxManager.Instance.Inbox);
    }

    [Fact]
    public void ADeclinedBragIsDeletedAndWithoutLivesTheBragAsksForHearts()
    {
        Boot();
        BragFromBob(As("player-1"), 2);
        OpenMessages(PopupMessages.MessagesMode.Inbox);

        Row<MessageBragItem>("Bob").DeclineBrag();
        TestGame.Until(() => MailboxManager.Instance.Inbox.Count == 1);
        Inventory.Instance.SpendLives(Inventory.Instance.LivesCount);
        Row<MessageBragItem>("Bob").AcceptBrag();
        Engine.Run(1f);
        Assert.True(PopupManager.Instance.GetPopup<PopupOutOfHearts>().IsOpened());
        Assert.Null(GameManager.Instance.CurrentBrag);
        Assert.Single(MailboxManager.Instance.Inbox);
    }
}
