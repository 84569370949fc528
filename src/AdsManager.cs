using System;
using Ralriro;

// Rewarded videos of the ads SDK (Hatch.ServiceAds).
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
        return Hatch.ServiceAds.IsVideoReady(placement);
    }

    // rewarded: only a confirmed reward counts as watched.
    public void ShowVideoAd(string placement, Action<Result> onResult, bool rewarded)
    {
        Hatch.ServiceAds.ShowVideo(placement, (Ads.RewardResult result) =>
        {
            onResult(result == Ads.RewardResult.RewardConfirmed || (!rewarded && result != Ads.RewardResult.RewardFailed) ? Result.Success : Result.Fail);
        });
    }

    // The SDK's news gives way to the popup that opens.
    public void HideNews()
    {
        PopupCytavikNews news = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupCytavikNews>();
        if (news.IsOpened())
        {
            news.Close();
        }
    }
}
