using System;
using System.Collections.Generic;

public class FlurryManager : SingletonMonoBehaviour<FlurryManager, SingletonPolicyDontDestroy>
{
    public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        throw new NotImplementedException();
    }
}
