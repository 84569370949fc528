using System;
using TwitterKit;

public class TwitterManager : SingletonMonoBehaviour<TwitterManager, SingletonPolicyDontDestroy>
{
    public void TweetIfAllowed(string text, string imageName, Action onFinished, Action onCanceled, Action onError)
    {
        if (!GameConfig.Instance.IsTwitterEnabled)
        {
            onError();
            return;
        }
        Twitter.Compose(text, imageName, tweetId => onFinished(), onCanceled, error => onError());
    }
}
