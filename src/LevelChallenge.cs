using UnityEngine;

// A level goal of collecting items (on the LevelManager object): its target comes with the level; the challenge
// counter shows how many are left. A collected item flies to the challenge icon and the turn waits for it.
public abstract class LevelChallenge : MonoBehaviour
{
    [SerializeField]
    private ChallengeCounter m_counter;
    [SerializeField]
    private float m_flightTime = 1.7f;

    public int Left { get; private set; }
    public bool IsCompleted { get { return Left <= 0; } }

    protected abstract int Target { get; }

    // The event an item sends when it is collected, if it sends one.
    protected virtual Events? CollectedEvent { get { return null; } }

    private void Awake()
    {
        EventManager.Connect(Events.LevelDataLoaded, OnLevelDataLoaded);
        if (CollectedEvent.HasValue)
        {
            EventManager.Connect(CollectedEvent.Value, Collected);
        }
    }

    private void OnDestroy()
    {
        EventManager.Disconnect(Events.LevelDataLoaded, OnLevelDataLoaded);
        if (CollectedEvent.HasValue)
        {
            EventManager.Disconnect(CollectedEvent.Value, Collected);
        }
    }

    private void OnLevelDataLoaded()
    {
        Left = Target;
        if (Left > 0)
        {
            m_counter.SetText(Left.ToString());
            m_counter.Show();
        }
    }

    public void Collected()
    {
        if (Left > 0)
        {
            Left--;
            m_counter.SetText(Left.ToString());
            if (Left == 0)
            {
                m_counter.SetComplete();
            }
        }
        LevelManager level = LevelManager.Instance;
        level.AddToWaitList(this);
        LeanTween.delayedCall(gameObject, m_flightTime, () => level.RemoveFromWaitList(this));
    }

    // True when every challenge of the level is done, and the level has one (or whenNone).
    public static bool AreCompleted(GameObject level, bool whenNone)
    {
        foreach (LevelChallenge challenge in level.GetComponents<LevelChallenge>())
        {
            if (!challenge.IsCompleted)
            {
                return false;
            }
            whenNone |= challenge.Target > 0;
        }
        return whenNone;
    }
}
