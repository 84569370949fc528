using System;

public class TwitterManager : SingletonMonoBehaviour<TwitterManager, SingletonPolicyDontDestroy>
{
    public void TweetIfAllowed(string text, string imageName, Action onFinished, Action onCanceled, Action onError)
    {
        throw new NotImplementedException();
    }
}
