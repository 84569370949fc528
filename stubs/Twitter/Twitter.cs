// Stand-in for the Twitter kit's tweet composer (not available here): a composed tweet is posted at once and kept.
using System;
using System.Collections.Generic;

namespace TwitterKit
{
    public static class Twitter
    {
        public static readonly List<string> Tweets = new List<string>();

        public static void Compose(string text, string imageName, Action<string> onSuccess, Action onCancel, Action<string> onFailure)
        {
            Tweets.Add(text + " [" + imageName + "]");
            onSuccess("tweet-" + Tweets.Count);
        }
    }
}
