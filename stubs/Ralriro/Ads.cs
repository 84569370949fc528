// Stand-in for the cloud SDK's ads, app tracking (Adjust), analytics and age-gate dialog: they show,
// send and track nothing; the age dialog waits for Answer(age).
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

        public ServiceAds() { }

        public void SetRewardResultHandler(RewardResultHandler handler) { m_rewardResultHandler = handler; }
        public void TrackEvent(string placement, EventType type) { }
        public void HandleClick(string placement) { }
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
        public ServiceAdjust() { }

        public void TrackEvent(AppTrack.Event trackEvent) { }
    }

    public static class Analytics
    {
        public static void Log(string eventName, StringDict parameters) { }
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
