/*
 * Lets native code report the results of connect, is-connected, get-friends and disconnect
 * requests back to managed delegates. The constructor stores the native pointer, registers eight
 * static trampolines with native code through SwigDirectorConnect, then calls AddRef. When a
 * result fires, native code passes a GCHandle pointer to the caller's delegate plus raw ints and
 * pointers. The matching SwigDirector method recovers the delegate, turns ints into enums and
 * pointers into non-owning wrappers, and passes them to the public On* method, which rejects a
 * null delegate and invokes it.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;

public class ServiceFriends : Friends {
  /// <summary>
  /// Native pointer to the ServiceFriends object, kept apart from the upcast pointer given to the
  /// base class; it is zero after Dispose, and getCPtr returns zero for a null wrapper.
  /// </summary>
  private IntPtr swigCPtr;
  /// <summary>
  /// These eight fields keep the trampoline delegates reachable for the life of this object; a
  /// delegate passed to Marshal.GetFunctionPointerForDelegate must not be collected while native
  /// code still holds its function pointer, or that pointer dangles.
  /// </summary>
  private SwigDelegateServiceFriends_0 swigDelegate0;
  private SwigDelegateServiceFriends_1 swigDelegate1;
  private SwigDelegateServiceFriends_2 swigDelegate2;
  private SwigDelegateServiceFriends_3 swigDelegate3;
  private SwigDelegateServiceFriends_4 swigDelegate4;
  private SwigDelegateServiceFriends_5 swigDelegate5;
  private SwigDelegateServiceFriends_6 swigDelegate6;
  private SwigDelegateServiceFriends_7 swigDelegate7;

  /// <summary>
  /// swigCPtr is set before SwigDirectorConnect because that method hands it to native code along
  /// with the trampolines; AddRef runs last, on the same pointer.
  /// </summary>
  internal ServiceFriends(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceFriends_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceFriends obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer routes through Dispose, which suppresses any further finalization.
  /// </summary>
  ~ServiceFriends() {
    Dispose();
  }

  /// <summary>
  /// Under a lock on this object, clears the native pointer, suppresses the finalizer and lets the
  /// base class dispose its own state; a second call finds swigCPtr already zero but still reaches
  /// base.Dispose.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        swigCPtr = IntPtr.Zero;
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  internal void AddRef() {
    RCSSDKPINVOKE.ServiceFriends_AddRef(swigCPtr);
  }

  /// <summary>
  /// Throws any exception SWIG has queued from native code before running the callback, so the
  /// exception reaches the caller instead of being lost. A null delegate throws
  /// ArgumentNullException. The IsConnected and GetFriendsSuccess variants make the same pending
  /// check; the other variants only check for null.
  /// </summary>
  public static void OnConnectSuccessCallback(ServiceFriends.ConnectSuccessCallback cb, User.SocialNetwork socialNetwork, User.SocialNetworkProfile profile) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(socialNetwork, profile);
  }

  public static void OnIsConnectedSuccessCallback(ServiceFriends.IsConnectedSuccessCallback cb, User.SocialNetwork socialNetwork, User.SocialNetworkProfile profileInIdentity, User.SocialNetworkProfile profileInDevice) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(socialNetwork, profileInIdentity, profileInDevice);
  }

  public static void OnIsConnectedErrorCallback(ServiceFriends.IsConnectedErrorCallback cb, User.SocialNetwork socialNetwork, User.SocialNetworkProfile profileInIdentity, User.SocialNetworkProfile profileInDevice, Friends.IsConnectedError error) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(socialNetwork, profileInIdentity, profileInDevice, error);
  }

  public static void OnGetFriendsErrorCallback(ServiceFriends.GetFriendsErrorCallback cb, Friends.GetFriendsError error) {
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(error);
  }

  public static void OnDisconnectSuccessCallback(ServiceFriends.DisconnectSuccessCallback cb, User.SocialNetwork socialNetwork) {
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(socialNetwork);
  }

  public static void OnGetFriendsSuccessCallback(ServiceFriends.GetFriendsSuccessCallback cb, Users users) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(users);
  }

  public static void OnDisconnectErrorCallback(ServiceFriends.DisconnectErrorCallback cb, User.SocialNetwork socialNetwork) {
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(socialNetwork);
  }

  public static void OnConnectErrorCallback(ServiceFriends.ConnectErrorCallback cb, User.SocialNetwork socialNetwork, Friends.ConnectError error) {
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb(socialNetwork, error);
  }

  /// <summary>
  /// Delegate types that callers supply; native code sees them only as GCHandle pointers and
  /// returns them through the trampolines below.
  /// </summary>
  public delegate void ConnectSuccessCallback(User.SocialNetwork socialNetwork, User.SocialNetworkProfile profile);
  public delegate void IsConnectedSuccessCallback(User.SocialNetwork socialNetwork, User.SocialNetworkProfile profileInIdentity, User.SocialNetworkProfile profileInDevice);
  public delegate void IsConnectedErrorCallback(User.SocialNetwork socialNetwork, User.SocialNetworkProfile profileInIdentity, User.SocialNetworkProfile profileInDevice, Friends.IsConnectedError error);
  public delegate void GetFriendsErrorCallback(Friends.GetFriendsError error);
  public delegate void DisconnectSuccessCallback(User.SocialNetwork socialNetwork);
  public delegate void GetFriendsSuccessCallback(Users users);
  public delegate void DisconnectErrorCallback(User.SocialNetwork socialNetwork);
  public delegate void ConnectErrorCallback(User.SocialNetwork socialNetwork, Friends.ConnectError error);

  /// <summary>
  /// Builds one trampoline per result kind and passes their function pointers as positional
  /// arguments, 0 through 7, so the argument order decides which native slot receives which
  /// trampoline.
  /// </summary>
  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceFriends_0(SwigDirectorOnConnectSuccessCallback);
    swigDelegate1 = new SwigDelegateServiceFriends_1(SwigDirectorOnIsConnectedSuccessCallback);
    swigDelegate2 = new SwigDelegateServiceFriends_2(SwigDirectorOnIsConnectedErrorCallback);
    swigDelegate3 = new SwigDelegateServiceFriends_3(SwigDirectorOnGetFriendsErrorCallback);
    swigDelegate4 = new SwigDelegateServiceFriends_4(SwigDirectorOnDisconnectSuccessCallback);
    swigDelegate5 = new SwigDelegateServiceFriends_5(SwigDirectorOnGetFriendsSuccessCallback);
    swigDelegate6 = new SwigDelegateServiceFriends_6(SwigDirectorOnDisconnectErrorCallback);
    swigDelegate7 = new SwigDelegateServiceFriends_7(SwigDirectorOnConnectErrorCallback);
    RCSSDKPINVOKE.ServiceFriends_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2), Marshal.GetFunctionPointerForDelegate(swigDelegate3), Marshal.GetFunctionPointerForDelegate(swigDelegate4), Marshal.GetFunctionPointerForDelegate(swigDelegate5), Marshal.GetFunctionPointerForDelegate(swigDelegate6), Marshal.GetFunctionPointerForDelegate(swigDelegate7));
  }

  private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceFriends));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Native code calls this static method with cb as a GCHandle pointer to a
  /// ConnectSuccessCallback. FromIntPtr throws if the handle is zero, and the cast throws
  /// InvalidCastException if the handle holds another delegate type. The profile wrapper is created
  /// with cMemoryOwn false, so it is not marked as owning the native profile. The
  /// MonoPInvokeCallback attribute lets ahead-of-time Mono builds expose this static method to
  /// native code.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_0))]
  private static void SwigDirectorOnConnectSuccessCallback(IntPtr cb, int socialNetwork, IntPtr profile) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ConnectSuccessCallback cbDelegate = (ConnectSuccessCallback)(gch.Target);
    ServiceFriends.OnConnectSuccessCallback(cbDelegate, (User.SocialNetwork)socialNetwork, new User.SocialNetworkProfile(profile, false));
  }

  /// <summary>
  /// Both profiles arrive as separate native pointers and each is wrapped without ownership before
  /// the success callback runs.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_1))]
  private static void SwigDirectorOnIsConnectedSuccessCallback(IntPtr cb, int socialNetwork, IntPtr profileInIdentity, IntPtr profileInDevice) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    IsConnectedSuccessCallback cbDelegate = (IsConnectedSuccessCallback)(gch.Target);
    ServiceFriends.OnIsConnectedSuccessCallback(cbDelegate, (User.SocialNetwork)socialNetwork, new User.SocialNetworkProfile(profileInIdentity, false), new User.SocialNetworkProfile(profileInDevice, false));
  }

  /// <summary>
  /// The int arguments are cast straight to enums without range checks, so an error of 7 becomes
  /// (Friends.IsConnectedError)7 whether or not a member has that value.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_2))]
  private static void SwigDirectorOnIsConnectedErrorCallback(IntPtr cb, int socialNetwork, IntPtr profileInIdentity, IntPtr profileInDevice, int error) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    IsConnectedErrorCallback cbDelegate = (IsConnectedErrorCallback)(gch.Target);
    ServiceFriends.OnIsConnectedErrorCallback(cbDelegate, (User.SocialNetwork)socialNetwork, new User.SocialNetworkProfile(profileInIdentity, false), new User.SocialNetworkProfile(profileInDevice, false), (Friends.IsConnectedError)error);
  }

  /// <summary>
  /// Error results carry no social network, only the cast error code.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_3))]
  private static void SwigDirectorOnGetFriendsErrorCallback(IntPtr cb, int error) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    GetFriendsErrorCallback cbDelegate = (GetFriendsErrorCallback)(gch.Target);
    ServiceFriends.OnGetFriendsErrorCallback(cbDelegate, (Friends.GetFriendsError)error);
  }

  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_4))]
  private static void SwigDirectorOnDisconnectSuccessCallback(IntPtr cb, int socialNetwork) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DisconnectSuccessCallback cbDelegate = (DisconnectSuccessCallback)(gch.Target);
    ServiceFriends.OnDisconnectSuccessCallback(cbDelegate, (User.SocialNetwork)socialNetwork);
  }

  /// <summary>
  /// The user list arrives as a raw pointer and is wrapped without ownership, like the profiles
  /// above.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_5))]
  private static void SwigDirectorOnGetFriendsSuccessCallback(IntPtr cb, IntPtr users) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    GetFriendsSuccessCallback cbDelegate = (GetFriendsSuccessCallback)(gch.Target);
    ServiceFriends.OnGetFriendsSuccessCallback(cbDelegate, new Users(users, false));
  }

  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_6))]
  private static void SwigDirectorOnDisconnectErrorCallback(IntPtr cb, int socialNetwork) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DisconnectErrorCallback cbDelegate = (DisconnectErrorCallback)(gch.Target);
    ServiceFriends.OnDisconnectErrorCallback(cbDelegate, (User.SocialNetwork)socialNetwork);
  }

  /// <summary>
  /// Both ints are cast to their enums before OnConnectErrorCallback does its null check.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriends_7))]
  private static void SwigDirectorOnConnectErrorCallback(IntPtr cb, int socialNetwork, int error) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ConnectErrorCallback cbDelegate = (ConnectErrorCallback)(gch.Target);
    ServiceFriends.OnConnectErrorCallback(cbDelegate, (User.SocialNetwork)socialNetwork, (Friends.ConnectError)error);
  }

  /// <summary>
  /// Signatures of the native-facing trampolines: every one takes the GCHandle pointer first, then
  /// ints for enum values and IntPtrs for native objects.
  /// </summary>
  public delegate void SwigDelegateServiceFriends_0(IntPtr cb, int socialNetwork, IntPtr profile);
  public delegate void SwigDelegateServiceFriends_1(IntPtr cb, int socialNetwork, IntPtr profileInIdentity, IntPtr profileInDevice);
  public delegate void SwigDelegateServiceFriends_2(IntPtr cb, int socialNetwork, IntPtr profileInIdentity, IntPtr profileInDevice, int error);
  public delegate void SwigDelegateServiceFriends_3(IntPtr cb, int error);
  public delegate void SwigDelegateServiceFriends_4(IntPtr cb, int socialNetwork);
  public delegate void SwigDelegateServiceFriends_5(IntPtr cb, IntPtr users);
  public delegate void SwigDelegateServiceFriends_6(IntPtr cb, int socialNetwork);
  public delegate void SwigDelegateServiceFriends_7(IntPtr cb, int socialNetwork, int error);
}

}
