// Stand-in for the cloud SDK's small service bases: Notifications, NetworkTime, Storage and Time
// (of src/Ralriro/ServiceNotifications, ServiceNetworkTime, ServiceStorage, ServiceTime).
using System;

namespace Ralriro
{
    public class Notifications : NativeObject
    {
        public Notifications(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        // No push service here: registering always succeeds.
        public void RegisterDevice(Action onSuccess, Action<int, string> onError)
        {
            if (onSuccess != null)
            {
                onSuccess();
            }
        }
    }

    public class NetworkTime : NativeObject
    {
        public NetworkTime(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class Storage : NativeObject
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork, ErrorConflict }

        public Storage(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class Time : NativeObject
    {
        public Time(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}
