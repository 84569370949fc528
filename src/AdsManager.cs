using System;

public class AdsManager : SingletonMonoBehaviour<AdsManager, SingletonPolicyDontDestroy>
{
    public enum Result
    {
        Success,
        Fail
    }

    public static readonly string PlacementVideoSpin = "VideoSpin";
    public static readonly string PlacementVideoHeart = "VideoHeart";

    public bool IsVideoRewardReady(string placement)
    {
        throw new NotImplementedException();
    }

    public void ShowVideoAd(string placement, Action<Result> onResult, bool rewarded)
    {
        throw new NotImplementedException();
    }

    public void HideNews()
    {
        throw new NotImplementedException();
    }
}
