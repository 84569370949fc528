using Ralriro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The SDK test screens as the host reaches them (--scene SdkSamples): buttons pressed by label, frame by frame.
public class SdkScreenTests
{
    static void Open(string screen)
    {
        Engine.Reset();
        Identity.AccountId = "player-1";
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.SdkSamples);
        Engine.Frame();
        Press(screen);
    }

    static void Press(string label)
    {
        GUI.PressButton(label);
        Engine.Frame();
        Engine.Frame();
    }

    static void PressAs(string account, string label)
    {
        Identity.AccountId = account;
        Press(label);
        Identity.AccountId = "player-1";
    }

    // The text drawn right after a caption (a screen's text field beside its label).
    static string After(string caption)
    {
        return GUI.drawnLabels[GUI.drawnLabels.IndexOf(caption) + 1];
    }

    static string Shown()
    {
        return string.Join("\n", GUI.drawnLabels);
    }

    [Fact]
    public void LeaderboardScreenFetchesBackTheScoreItSubmitted()
    {
        Open("Leaderboard");
        Press("Fetch score");
        Assert.Contains("FetchScore() error: ErrorNotFound", Shown());

        Press("Submit");
        Assert.Contains("SubmitScore() success", Shown());
        Press("Fetch scores");
        Assert.Contains("FetchScores() success: count = 1", Shown());
        Press("Fetch score");
        Assert.Contains("FetchScore() success", Shown());
    }

    [Fact]
    public void FriendsScreenConnectsAndListsAnotherConnectedPlayer()
    {
        Open("Friends");
        Press("IsConnected ?");
        Assert.Contains("ISCONNECTED ERROR (ErrorNotConnected", Shown());

        PressAs("player-2", "Connect Facebook");
        Press("Connect Facebook");
        Assert.Contains("Connected to facebook!", Shown());
        Press("IsConnected ?");
        Assert.Contains("is connected to facebook with facebook id " + FB.FakeUserId, Shown());
        Press("Get friends");
        Assert.Contains("Got #1 social friends!", Shown());
    }

    [Fact]
    public void MailboxScreenReceivesTheMessageItSentWhileMonitoring()
    {
        Open("Mailbox");
        Press("Start Monitoring");
        Press("Send");
        Assert.Contains("Message sent successfully!", Shown());
        Assert.Contains(" = A placeholder message", Shown());

        Press("Sync");
        Press("Get Messages");
        Assert.Contains("1. A placeholder message", Shown());
    }

    [Fact]
    public void OfflineMatchmakerScreenKeepsAttributesAndMatchesAnotherPlayer()
    {
        Open("OfflineMatchmaker");
        PressAs("player-2", "SetAttributes");
        Press("MatchUsers");
        Assert.Contains("accountIds count = 1\n\nplayer-2", Shown());

        Press("SetAttributes");
        Press("GetAttributes");
        Assert.Contains("Attributes : col1 : 10, ", Shown());
    }

    [Fact]
    public void OnlineMatchmakerScreenJoinsALobbyWithAnotherPlayer()
    {
        Open("OnlineMatchmaker");
        PressAs("player-2", "JoinLobby");
        Press("JoinLobby");
        Assert.Equal("flow-TestLobbyWithFlow", After("Flow Id:"));
        Assert.Equal("player-2", After("Matching Account Ids:"));
        Press("FetchLobbies");
        Assert.Equal("TestLobbyWithFlow", After("Fetched Lobbies:"));

        Press("LeaveLobby");
        PressAs("player-2", "LeaveLobby");
        Press("FetchLobbies");
        Assert.Equal("", After("Fetched Lobbies:"));
    }

    [Fact]
    public void FlowScreenCreatesAFlowAndReportsItsIdAndParticipants()
    {
        Open("Flow");
        Press("Create");
        Assert.Equal("Connected", After("Connection State:"));
        string flowId = After("Flow ID:");
        Assert.StartsWith("flow-", flowId);

        Press("Get Flow ID");
        Press("Get");
        Assert.Contains("Flow Id retrieved: " + flowId + ".", After("Incoming:"));
        Assert.Equal("player-1|Connected", After("Participants (comma separated):"));
    }
}
