// Stand-in for the cloud SDK's Identity service base (of src/Ralriro/ServiceIdentity) and TestDevice.
// Sign-in is plain (Hatch.Login): the account signs in at once; its game server token follows its AccountId.
using System;

namespace Ralriro
{
    public class Identity : NativeObject
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork, ErrorNotLoggedIn }

        // The account signed in on this device; the other services keep their data under it.
        // A test may switch it to act as another player.
        public static string AccountId = "player-1";

        public Identity(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        private bool m_loggedIn;

        // The game server's session token of the signed-in account (null before sign-in).
        public string AccessToken
        {
            get { return m_loggedIn ? "token-" + AccountId : null; }
        }

        // Plain sign-in: the account signs in at once.
        public void Login(Action onLoggedIn)
        {
            m_loggedIn = true;
            onLoggedIn();
        }

        public User GetUserProfile()
        {
            return new User { AccountId = AccountId };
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
