/*
 * Shows the level timer only when the level has a time limit, and pulses the timer icon when a
 * time bonus is collected.
 */
using UnityEngine;

public class TimePanel : MonoBehaviour {
	public GameObject m_timer;
    public GameObject m_timerIcon;

	// Use this for initialization
	void Start () {
		EventManager.Connect(Events.LevelReset, Reset);
        EventManager.Connect(Events.TimeBonusCollected, OnTimeBonusCollected);
		Reset();
	}

	void OnDestroy()
	{
        EventManager.Disconnect(Events.TimeBonusCollected, OnTimeBonusCollected);
		EventManager.Disconnect(Events.LevelReset, Reset);
	}

    void OnTimeBonusCollected()
    {
        // Cancelling and restoring the scale first makes a repeated bonus start from normal size;
        // the loop grows to 1.2 over 0.15 s and back.
        LeanTween.cancel(m_timerIcon);
        m_timerIcon.transform.localScale = Vector3.one;
        LeanTween.scale(m_timerIcon, Vector3.one * 1.2f, 0.15f).setLoopPingPong().setLoopCount(2);
    }

    void Reset()
    {
        LeanTween.cancel(m_timerIcon);
        m_timerIcon.transform.localScale = Vector3.one;
        // A negative limit hides the timer; zero or more shows it.
        m_timer.SetActive(LevelManager.Instance.TimeLimit >= 0);
    }
}
