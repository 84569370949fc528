// Stand-in for the Fabric audio middleware (Tazman-Audio, not available here): keeps what it is told, plays nothing.
using System.Collections.Generic;

namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        StopSound,
        AdvanceSequence,
        ResetSequence,
    }

    public class EventManager
    {
        static EventManager s_instance;

        public static EventManager Instance
        {
            get { return s_instance ?? (s_instance = new EventManager()); }
        }

        public readonly List<string> PostedEvents = new List<string>();
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();

        public bool PostEvent(string eventName)
        {
            return PostEvent(eventName, EventAction.PlaySound);
        }

        public bool PostEvent(string eventName, EventAction action)
        {
            PostedEvents.Add(action + " " + eventName);
            if (PostedEvents.Count > 200)
            {
                PostedEvents.RemoveAt(0);
            }
            return true;
        }

        public bool SetParameter(string eventName, string parameter, float value)
        {
            Parameters[eventName + "/" + parameter] = value;
            return true;
        }
    }

    public class Component
    {
        public string Name;
        public bool Mute;
    }

    public class FabricManager
    {
        static FabricManager s_instance;
        readonly Dictionary<string, Component> m_components = new Dictionary<string, Component>();

        public static FabricManager Instance
        {
            get { return s_instance ?? (s_instance = new FabricManager()); }
        }

        public Component GetComponentByName(string name)
        {
            Component c;
            if (!m_components.TryGetValue(name, out c))
            {
                c = m_components[name] = new Component { Name = name };
            }
            return c;
        }
    }
}
