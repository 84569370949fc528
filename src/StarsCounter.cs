/*
 * Shows the player's total star count in a Text, reloading it from game progress on leaderboard or
 * update events and adding one on each star-added event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class StarsCounter : MonoBehaviour
{
    private Text m_text;
    private int m_numStars;

    void Awake()
    {
        m_text = GetComponent<Text>();
        m_text.text = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.CountAllStars(false).ToString();

        EventManager.Connect<MapLeaderboardFetched>(this.OnMapLeaderboardFetched);
        EventManager.Connect(Events.StarTrackUpdateStarCounter, OnStarsUpdated);
        EventManager.Connect(Events.StarTrackStarAdded, OnStarAdded);
    }

    void OnDestroy()
    {
        EventManager.Disconnect<MapLeaderboardFetched>(this.OnMapLeaderboardFetched);
        EventManager.Disconnect(Events.StarTrackUpdateStarCounter, OnStarsUpdated);
        EventManager.Disconnect(Events.StarTrackStarAdded, OnStarAdded);
    }

    private void OnMapLeaderboardFetched(MapLeaderboardFetched obj)
    {
        OnStarsUpdated();
    }
    
    private void OnStarAdded()
    {
        // Counts up locally without asking game progress again.
        m_numStars++;
        m_text.text = m_numStars.ToString();
    }

    private void OnStarsUpdated()
    {
        // Replaces any local count with the stored total.
        m_numStars = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.CountAllStars(false);
        m_text.text = m_numStars.ToString();
    }
}
