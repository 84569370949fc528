using UnityEngine;

// The SDK samples' scene: the six SDK test screens behind the samples' menu, pressed by label.
public static class SdkSamplesScene
{
    public static void Build()
    {
        GameObject samples = new GameObject("SdkSamples");
        samples.AddComponent<TutorialMenu>();
        samples.AddComponent<FlowTutorial>();
        samples.AddComponent<FriendsTutorial>();
        samples.AddComponent<LeaderboardTutorial>();
        samples.AddComponent<MailboxTutorial>();
        samples.AddComponent<OfflineMatchmakerTutorial>();
        samples.AddComponent<OnlineMatchmaker>();
    }
}
