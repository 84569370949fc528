// Stand-in for the cloud SDK's Identity service base (of src/Ralriro/ServiceIdentity) and TestDevice.
using System;

namespace Ralriro
{
    public class Identity : NativeObject
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork, ErrorNotLoggedIn }

        public Identity(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public User GetUserProfile()
        {
            throw new NotImplementedException();
        }
    }

    // QA helper that registers this device as a test device: always succeeds here.
    public class TestDevice
    {
        public TestDevice(Identity identity) { }

        public void RegisterDevice(string name, Action<bool> onDone)
        {
            if (onDone != null)
            {
                onDone(true);
            }
        }
    }
}
