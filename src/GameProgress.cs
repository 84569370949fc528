using System;

public class GameProgress : SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>
{
    public enum PromoPrecondition
    {
        Map,
        LevelFail,
        LevelComplete
    }

    public int LastLevelIndex
    {
        get { throw new NotImplementedException(); }
    }

    public bool IsDailyRewardSpinAvailable
    {
        get { throw new NotImplementedException(); }
    }

    public void SetLastLevelIndex(int levelIndex)
    {
        throw new NotImplementedException();
    }

    public int GetLastPlayedLevel(string branchKey)
    {
        throw new NotImplementedException();
    }

    public int GetLevelScore(string levelDataName)
    {
        throw new NotImplementedException();
    }

    public void SetLevelScore(string levelDataName, int score, bool force)
    {
        throw new NotImplementedException();
    }

    public int GetLevelStars(string levelDataName)
    {
        throw new NotImplementedException();
    }

    public void SetLevelStars(string levelDataName, int stars)
    {
        throw new NotImplementedException();
    }

    public int CountAllStars(bool recount = false)
    {
        throw new NotImplementedException();
    }

    public bool IsHeroChallengeCompleted(int levelIndex)
    {
        throw new NotImplementedException();
    }

    public int GetExtraLivesCount()
    {
        throw new NotImplementedException();
    }

    public void AddExtraLivesCount(int count)
    {
        throw new NotImplementedException();
    }

    public void AddCollectedDiamond(int count)
    {
        throw new NotImplementedException();
    }

    public void AddBrokenMirror(int colorIndex, int count)
    {
        throw new NotImplementedException();
    }

    public int GetAllBrokenMirrorsCount()
    {
        throw new NotImplementedException();
    }

    public int GetAllCollectedDiamondsCount()
    {
        throw new NotImplementedException();
    }

    public int GetAllCollectedTreasureboxesCount()
    {
        throw new NotImplementedException();
    }

    public int GetLoadingScreenRotation(int screensCount)
    {
        throw new NotImplementedException();
    }

    public int GetSessionsCount()
    {
        throw new NotImplementedException();
    }

    public int GetLevelStartsCount(string levelDataName)
    {
        throw new NotImplementedException();
    }

    public bool IsFirstTime(string key)
    {
        throw new NotImplementedException();
    }

    public bool IsAdultUser()
    {
        throw new NotImplementedException();
    }

    public void SetIsAdultUser(bool isAdult)
    {
        throw new NotImplementedException();
    }

    public void SetNotificationRegistered()
    {
        throw new NotImplementedException();
    }

    public bool HasToShowNotificationDialog()
    {
        throw new NotImplementedException();
    }

    public bool HasToShowPromoPackPopupAfter(int levelIndex, PromoPrecondition precondition)
    {
        throw new NotImplementedException();
    }

    public bool HasToShowSendLivesDialog()
    {
        throw new NotImplementedException();
    }

    public void RegisterSendLivesDialogOpened()
    {
        throw new NotImplementedException();
    }

    public bool HasToShowTreasureHuntPopup()
    {
        throw new NotImplementedException();
    }

    public bool HasToShowFacebookPromoDialog(int levelIndex)
    {
        throw new NotImplementedException();
    }

    public void PostponeFacebookPromoDialog()
    {
        throw new NotImplementedException();
    }

    public bool HasToShowAppRater()
    {
        throw new NotImplementedException();
    }

    public void SetAppRaterShown()
    {
        throw new NotImplementedException();
    }

    public void PostponeAppRater()
    {
        throw new NotImplementedException();
    }

    public void Save()
    {
        throw new NotImplementedException();
    }

    public void Reset()
    {
        throw new NotImplementedException();
    }
}
