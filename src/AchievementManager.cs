using System;

public class AchievementManager : SingletonMonoBehaviour<AchievementManager, SingletonPolicyDontDestroy>
{
    public void ShowAchievementUI()
    {
        throw new NotImplementedException();
    }

    public void ShowLeaderboardUI()
    {
        throw new NotImplementedException();
    }

    public void ReportUnlocked(string achievementId)
    {
        throw new NotImplementedException();
    }

    public void ResetAchievements()
    {
        throw new NotImplementedException();
    }
}
