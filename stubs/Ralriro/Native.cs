// Stand-in for the cloud SDK's native SWIG layer (RCSSDKPINVOKE, RCSSDK.SWIGPendingException, the SWIG
// object base): there is no native library here, handles are plain numbers and no native state is kept.
using System;

namespace RCSSDK
{
    public static class SWIGPendingException
    {
        public static bool Pending { get { return false; } }
        public static Exception Retrieve() { return null; }
    }
}

namespace Ralriro
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    public class NativeObject : IDisposable
    {
        internal IntPtr m_cPtr;
        internal bool m_cMemoryOwn;

        public NativeObject(IntPtr cPtr, bool cMemoryOwn)
        {
            m_cPtr = cPtr;
            m_cMemoryOwn = cMemoryOwn;
        }

        public virtual void Dispose()
        {
            m_cPtr = IntPtr.Zero;
        }
    }

    // Public, not internal: the InternalsVisibleTo items of Stubs.csproj are not generated (GenerateAssemblyInfo=false).
    // Upcast hands the handle back, AddRef and director_connect do nothing (callbacks are called from C#).
    public static class RCSSDKPINVOKE
    {
        public static IntPtr ServiceFriends_Upcast(IntPtr p) { return p; }
        public static void ServiceFriends_AddRef(IntPtr p) { }
        public static void ServiceFriends_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceFriendsCache_Upcast(IntPtr p) { return p; }
        public static void ServiceFriendsCache_AddRef(IntPtr p) { }
        public static void ServiceFriendsCache_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceIdentity_Upcast(IntPtr p) { return p; }
        public static void ServiceIdentity_AddRef(IntPtr p) { }
        public static void ServiceIdentity_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceLeaderboard_Upcast(IntPtr p) { return p; }
        public static void ServiceLeaderboard_AddRef(IntPtr p) { }
        public static void ServiceLeaderboard_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceMessaging_Upcast(IntPtr p) { return p; }
        public static void ServiceMessaging_AddRef(IntPtr p) { }
        public static void ServiceMessaging_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceNetworkTime_Upcast(IntPtr p) { return p; }
        public static void ServiceNetworkTime_AddRef(IntPtr p) { }
        public static void ServiceNetworkTime_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceNotifications_Upcast(IntPtr p) { return p; }
        public static void ServiceNotifications_AddRef(IntPtr p) { }
        public static void ServiceNotifications_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceOfflineMatchmaker_Upcast(IntPtr p) { return p; }
        public static void ServiceOfflineMatchmaker_AddRef(IntPtr p) { }
        public static void ServiceOfflineMatchmaker_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceOnlineMatchmaker_Upcast(IntPtr p) { return p; }
        public static void ServiceOnlineMatchmaker_AddRef(IntPtr p) { }
        public static void ServiceOnlineMatchmaker_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceStorage_Upcast(IntPtr p) { return p; }
        public static void ServiceStorage_AddRef(IntPtr p) { }
        public static void ServiceStorage_director_connect(IntPtr p, params IntPtr[] cbs) { }
        public static IntPtr ServiceTime_Upcast(IntPtr p) { return p; }
        public static void ServiceTime_AddRef(IntPtr p) { }
        public static void ServiceTime_director_connect(IntPtr p, params IntPtr[] cbs) { }
    }
}
