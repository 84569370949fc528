using System;
using UnityEngine;

public class AchievementManager : SingletonMonoBehaviour<AchievementManager, SingletonPolicyDontDestroy>
{
    private bool m_signedIn = false;

    private void Start()
    {
        SignIn(null);
    }

    private void Update()
    {
        if (m_signedIn && !Social.localUser.authenticated)
        {
            m_signedIn = false;
            EventManager.SendSimpleEvent(Events.AchievementServiceDisconnected);
        }
    }

    private void SignIn(Action onSignedIn)
    {
        Social.localUser.Authenticate(success =>
        {
            m_signedIn = success;
            if (success && onSignedIn != null)
            {
                onSignedIn();
            }
        });
    }

    public void ShowAchievementUI()
    {
        SignIn(Social.ShowAchievementsUI);
    }

    public void ShowLeaderboardUI()
    {
        SignIn(Social.ShowLeaderboardUI);
    }

    public void ReportUnlocked(string achievementId)
    {
        Social.ReportProgress(achievementId, 100.0, success => { });
    }

    public void ResetAchievements()
    {
        Social.ResetAllAchievements(success => Debug.Log("Achievements reset: " + success));
    }
}
