using System;
using System.Collections;

public class StarTrackManager : SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>
{
    public enum StarTrackElementType
    {
        PLAYER,
        COMING_SOON,
        FRIEND,
        RANK
    }

    public class StarTrackElement
    {
        public StarTrackItem UIItem;
    }

    public bool HasPassedRank(int starsBefore, int starsNow)
    {
        throw new NotImplementedException();
    }

    public bool IsStartrackOpen()
    {
        throw new NotImplementedException();
    }

    public IEnumerator OpenIfClosed()
    {
        throw new NotImplementedException();
    }

    public IEnumerator HighlightPlayerElement()
    {
        throw new NotImplementedException();
    }

    public IEnumerator UnHighlightPlayerElement()
    {
        throw new NotImplementedException();
    }

    public IEnumerator AddStarsAndAnimate(int addedStars)
    {
        throw new NotImplementedException();
    }

    public IEnumerator ShowRankRewardPopup(bool isInternetConnection)
    {
        throw new NotImplementedException();
    }

    public void DebugAddStars(int stars)
    {
        throw new NotImplementedException();
    }
}
