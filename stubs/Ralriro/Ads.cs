// Stand-in for the cloud SDK's ads, app tracking (Adjust), analytics and age-gate dialog: they show and send
// nothing; ads, Adjust and analytics record what they are told; a house ad is delivered by Deliver(placement) (and at
// registration for the placement named in the environment variable HOUSE_AD); a rewarded video is always watched
// to the end; the age dialog waits for Answer(age).
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Ads
    {
        public enum EventType { Impression, Click }
        public enum RewardResult { RewardUnknown, RewardConfirmed, RewardFailed }
    }

    public class ServiceAds : Ads
    {
        public delegate void RewardResultHandler(string placement, RewardResult result, string voucherId);

        internal RewardResultHandler m_rewardResultHandler;

        public delegate bool RenderableReadyHandler(string placement, string contentType, ByteList data);

        private RenderableReadyHandler m_renderableReadyHandler;

        public readonly List<string> Tracked = new List<string>();

        public ServiceAds() { }

        public void SetRewardResultHandler(RewardResultHandler handler) { m_rewardResultHandler = handler; }
        public void TrackEvent(string placement, EventType type) { Tracked.Add(placement + " " + type); }
        public void HandleClick(string placement) { Tracked.Add(placement + " " + EventType.Click); }

        public void SetRenderableReadyHandler(RenderableReadyHandler handler)
        {
            m_renderableReadyHandler = handler;
            string placement = Environment.GetEnvironmentVariable("HOUSE_AD");
            if (!string.IsNullOrEmpty(placement))
            {
                Deliver(placement);
            }
        }

        // A house-ad image (a PNG header of 320x480) for the placement reaches the game.
        public bool Deliver(string placement)
        {
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 64, 0, 0, 1, 224 };
            return m_renderableReadyHandler != null && m_renderableReadyHandler(placement, "image/png", new ByteList(png));
        }

        public bool IsVideoReady(string placement) { return true; }

        // Plays a rewarded video: the reward handler (if any) hears RewardConfirmed, then onDone gets the same result.
        public void ShowVideo(string placement, Action<RewardResult> onDone)
        {
            if (m_rewardResultHandler != null)
            {
                m_rewardResultHandler(placement, RewardResult.RewardConfirmed, "voucher-" + placement);
            }
            onDone(RewardResult.RewardConfirmed);
        }
    }

    public static class AppTrack
    {
        public enum Event
        {
            Signup,
            AdjustPlayed5GameCounter,
            AdjustPlayed10GameCounter,
            AdjustPlayed15GameCounter,
            AdjustPlayed20GameCounter,
            AdjustPlayed25GameCounter
        }
    }

    public class ServiceAdjust
    {
        public readonly List<AppTrack.Event> Tracked = new List<AppTrack.Event>();

        public ServiceAdjust() { }

        public void TrackEvent(AppTrack.Event trackEvent) { Tracked.Add(trackEvent); }
    }

    public static class Analytics
    {
        public static readonly List<string> Logged = new List<string>();

        public static void Log(string eventName, StringDict parameters)
        {
            Logged.Add(eventName);
            if (Logged.Count > 200)
            {
                Logged.RemoveAt(0);
            }
        }
    }

    // The SDK's native age/gender dialog (COPPA check): stays open until the player (host or test) answers.
    public class AgeGenderQuery
    {
        private Action<int, string, string> m_onAnswered;

        public static AgeGenderQuery Open { get; private set; }

        public AgeGenderQuery(bool askGender, string title) { }

        public void Show(Action<int, string, string> onAnswered, Action onCancelled)
        {
            m_onAnswered = onAnswered;
            Open = this;
        }

        public void Answer(int age)
        {
            Open = null;
            m_onAnswered(age, DateTime.Today.AddYears(-age).ToString("yyyy-MM-dd"), "");
        }
    }
}
