using System.Collections.Generic;

public class FlurryManager : SingletonMonoBehaviour<FlurryManager, SingletonPolicyDontDestroy>
{
    private readonly List<KeyValuePair<string, Dictionary<string, string>>> m_loggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public List<KeyValuePair<string, Dictionary<string, string>>> LoggedEvents
    {
        get { return m_loggedEvents; }
    }

    public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        m_loggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(parameters)));
        if (m_loggedEvents.Count > 200)
        {
            m_loggedEvents.RemoveAt(0);
        }
    }
}
