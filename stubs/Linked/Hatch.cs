// Stand-in for the cloud SDK's Unity-side facade (SDK not available here). It is compiled into the game's
// assembly (src/Game.csproj links stubs/Linked/) because it hands out the SWIG service wrappers of src/Ralriro. Each service gets its
// own fake native handle; the stand-in SDK keeps no native state.
using System;
using System.Threading;
using Ralriro;

public static class Hatch
{
    private static long s_lastHandle = 0x1000;

    public static ServicePayment ServicePayment { get; private set; }
    public static ServiceAssets ServiceAssets { get; private set; }
    public static ServiceAds ServiceAds { get; private set; }
    public static ServiceAdjust ServiceAdjust { get; private set; }
    public static ServiceIdentity ServiceIdentity { get; private set; }
    public static ServiceLeaderboard ServiceLeaderboard { get; private set; }
    public static ServiceNotifications ServiceNotifications { get; private set; }

    // Fires when the identity login completes.
    public static event Action LoggedIn;

    static Hatch()
    {
        ServicePayment = new ServicePayment();
        ServiceAssets = new ServiceAssets();
        ServiceAds = new ServiceAds();
        ServiceAdjust = new ServiceAdjust();
        ServiceIdentity = new ServiceIdentity(NewHandle(), true);
        ServiceLeaderboard = new ServiceLeaderboard(NewHandle(), true);
    }

    // Plain sign-in (GameClient calls it on start): the identity signs in at once and LoggedIn fires.
    public static void Login()
    {
        ServiceIdentity.Login(() =>
        {
            if (LoggedIn != null)
            {
                LoggedIn();
            }
        });
    }

    public static void InitServiceNotifications(string gcmToken)
    {
        ServiceNotifications = new ServiceNotifications(NewHandle(), true);
    }

    internal static IntPtr NewHandle()
    {
        return new IntPtr(Interlocked.Increment(ref s_lastHandle));
    }
}
