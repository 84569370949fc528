/*
 * Bridges a native network-time sync to two managed callbacks: success with a long time value, and
 * an error with an int code and a message. The constructor keeps the derived pointer, connects
 * both handlers through SwigDirectorConnect and calls AddRef. Native code then calls a
 * SwigDirector method with a GCHandle pointer to the caller's delegate, which is resolved and
 * passed to the matching public On method.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralriro {

public class ServiceNetworkTime : NetworkTime {
  public delegate void SyncErrorCallback(int errorCode, string message);
  public delegate void SyncSuccessCallback(long time);
  private IntPtr swigCPtr;
  /// <summary>
  /// Kept in fields so the delegates stay alive as long as native code holds their function
  /// pointers.
  /// </summary>
  private SwigDelegateServiceNetworkTime_0 swigDelegate0;
  private SwigDelegateServiceNetworkTime_1 swigDelegate1;

  internal ServiceNetworkTime(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceNetworkTime_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceNetworkTime obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceNetworkTime() {
    Dispose();
  }

  /// <summary>
  /// Zeroes swigCPtr under the instance lock; base.Dispose runs on every call.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  internal void AddRef() {
    RCSSDKPINVOKE.ServiceNetworkTime_AddRef(swigCPtr);
  }

  /// <summary>
  /// Unlike OnSyncErrorCallback, no pending-exception check runs before cb; a null cb throws
  /// ArgumentNullException.
  /// </summary>
  public static void OnSyncSuccessCallback(SyncSuccessCallback cb, long time) {
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(time);
  }

  public static void OnSyncErrorCallback(SyncErrorCallback cb, int errorCode, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(errorCode, message);
  }


  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceNetworkTime_0(SwigDirectorOnSyncSuccessCallback);
    swigDelegate1 = new SwigDelegateServiceNetworkTime_1(SwigDirectorOnSyncErrorCallback);
    RCSSDKPINVOKE.ServiceNetworkTime_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1));
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceNetworkTime));
    return hasDerivedMethod;
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceNetworkTime_0))]
  private static void SwigDirectorOnSyncSuccessCallback(IntPtr cb, long time) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    SyncSuccessCallback swigDelegatecb = (SyncSuccessCallback) (gch.Target);
    OnSyncSuccessCallback(swigDelegatecb, time);
  }

  /// <summary>
  /// message is converted by the runtime's default string marshaling for this delegate signature
  /// and forwarded unchanged, together with the raw int errorCode.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceNetworkTime_1))]
  private static void SwigDirectorOnSyncErrorCallback(IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    SyncErrorCallback swigDelegatecb = (SyncErrorCallback) (gch.Target);
    OnSyncErrorCallback(swigDelegatecb, errorCode, message);
  }

  public delegate void SwigDelegateServiceNetworkTime_0(IntPtr cb, long time);
  public delegate void SwigDelegateServiceNetworkTime_1(IntPtr cb, int errorCode, string message);
}

}
