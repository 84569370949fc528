/*
 * Wraps a native online matchmaker and routes native lobby callbacks (leave, fetch, join) back to
 * managed delegates. Construction upcasts the pointer for the base class and keeps the raw
 * pointer. It then connects three static trampolines to native code and calls the native AddRef
 * entry. Native code passes each trampoline a GCHandle to the caller's delegate plus raw response
 * data. The trampoline rebuilds the delegate, wraps the native Response and StringList in
 * non-owning managed views and calls the public On...Callback method, which invokes the delegate.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;
using RCSSDK;

public class ServiceOnlineMatchmaker : OnlineMatchmaker {
  private IntPtr swigCPtr;

  /// <summary>
  /// The pointer is stored first because SwigDirectorConnect and AddRef both send swigCPtr to
  /// native code.
  /// </summary>
  internal ServiceOnlineMatchmaker(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceOnlineMatchmaker_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  /// <summary>
  /// A null wrapper yields IntPtr.Zero so native calls can take an absent object.
  /// </summary>
  internal static IntPtr getCPtr(ServiceOnlineMatchmaker obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceOnlineMatchmaker() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serialises explicit and finalizer-driven disposal. The pointer is zeroed so getCPtr
    // reports zero after disposal. Finalization is suppressed so Dispose is not repeated. The base
    // class then runs its own Dispose.
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  internal void AddRef() {
    RCSSDKPINVOKE.ServiceOnlineMatchmaker_AddRef(swigCPtr);
  }

  public static void OnLeaveLobbyCallback(LeaveLobbyCallback cb, Response response) {
    // An exception SWIG stored as pending during an earlier native call is rethrown before the
    // delegate is invoked.
    if (SWIGPendingException.Pending) throw SWIGPendingException.Retrieve();
    if (cb == null) throw new ArgumentNullException("cb");
    cb(response);
  }

  public static void OnFetchLobbiesCallback(FetchLobbiesCallback cb, Response response, StringList lobbies) {
    if (SWIGPendingException.Pending) throw SWIGPendingException.Retrieve();
    if (cb == null) throw new ArgumentNullException("cb");
    cb(response, lobbies);
  }

  public static void OnJoinLobbyCallback(JoinLobbyCallback cb, Response response, StringList matchingAccountIds, string flowId) {
    if (SWIGPendingException.Pending) throw SWIGPendingException.Retrieve();
    if (cb == null) throw new ArgumentNullException("cb");
    cb(response, matchingAccountIds, flowId);
  }

  public delegate void LeaveLobbyCallback(Response response);
  public delegate void FetchLobbiesCallback(Response response, StringList lobbies);
  public delegate void JoinLobbyCallback(Response response, StringList matchingAccountIds, string flowId);
  /// <summary>
  /// These fields hold the trampoline delegates for the object's lifetime. Native code keeps only
  /// their function pointers, which do not stop the GC from collecting the delegates.
  /// </summary>
  private SwigDelegateServiceOnlineMatchmaker_0 swigDelegate0;
  private SwigDelegateServiceOnlineMatchmaker_1 swigDelegate1;
  private SwigDelegateServiceOnlineMatchmaker_2 swigDelegate2;

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceOnlineMatchmaker_0(SwigDirectorOnLeaveLobbyCallback);
    swigDelegate1 = new SwigDelegateServiceOnlineMatchmaker_1(SwigDirectorOnFetchLobbiesCallback);
    swigDelegate2 = new SwigDelegateServiceOnlineMatchmaker_2(SwigDirectorOnJoinLobbyCallback);
    RCSSDKPINVOKE.ServiceOnlineMatchmaker_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2));
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Searches public and non-public instance methods on the runtime type. It returns true only
    // when the declaring type derives from ServiceOnlineMatchmaker. A failed lookup makes
    // methodInfo null and the following line throw.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceOnlineMatchmaker));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Required by ahead-of-time runtimes for static methods exposed to native code as callbacks.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceOnlineMatchmaker_0))]
  private static void SwigDirectorOnLeaveLobbyCallback(IntPtr cb, IntPtr response) {
    // The handle comes from the code that issued the lobby request. Target must be a
    // LeaveLobbyCallback, or the cast throws. The handle stays allocated after this call.
    GCHandle gch = GCHandle.FromIntPtr(cb);
    LeaveLobbyCallback cbDelegate = (LeaveLobbyCallback)gch.Target;
    OnLeaveLobbyCallback(cbDelegate, new Response(response, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceOnlineMatchmaker_1))]
  private static void SwigDirectorOnFetchLobbiesCallback(IntPtr cb, IntPtr response, IntPtr lobbies) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    FetchLobbiesCallback cbDelegate = (FetchLobbiesCallback)gch.Target;
    // Both wrappers are created with false, so the native response and lobby list are not freed
    // through them.
    OnFetchLobbiesCallback(cbDelegate, new Response(response, false), new StringList(lobbies, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceOnlineMatchmaker_2))]
  private static void SwigDirectorOnJoinLobbyCallback(IntPtr cb, IntPtr response, IntPtr matchingAccountIds, string flowId) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    JoinLobbyCallback cbDelegate = (JoinLobbyCallback)gch.Target;
    // flowId arrives already marshalled to a managed string. The account-id list is wrapped
    // without taking ownership.
    OnJoinLobbyCallback(cbDelegate, new Response(response, false), new StringList(matchingAccountIds, false), flowId);
  }

  /// <summary>
  /// Native-facing signatures: a delegate handle first, then pointers to the response and any list,
  /// and for a join, the flow id string.
  /// </summary>
  public delegate void SwigDelegateServiceOnlineMatchmaker_0(IntPtr cb, IntPtr response);
  public delegate void SwigDelegateServiceOnlineMatchmaker_1(IntPtr cb, IntPtr response, IntPtr lobbies);
  public delegate void SwigDelegateServiceOnlineMatchmaker_2(IntPtr cb, IntPtr response, IntPtr matchingAccountIds, string flowId);
}

}
