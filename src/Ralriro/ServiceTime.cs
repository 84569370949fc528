/*
 * Wraps a native time service and routes its success and failure results into managed delegates.
 * Construction stores the native pointer, registers two static trampolines through
 * ServiceTime_director_connect, and then calls AddRef. Native code invokes a trampoline with a
 * GCHandle pointer to the caller's delegate. The trampoline recovers the delegate and calls the
 * matching public On* method, which invokes it.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;

public class ServiceTime : Time {
  private IntPtr swigCPtr;

  /// <summary>
  /// The base gets the ServiceTime_Upcast pointer, and the field keeps the unconverted one, which
  /// must be set before SwigDirectorConnect and AddRef read it.
  /// </summary>
  internal ServiceTime(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceTime_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceTime obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceTime() {
    Dispose();
  }

  /// <summary>
  /// Clears the pointer under the instance lock, suppresses finalization, then disposes the base.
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
    RCSSDKPINVOKE.ServiceTime_AddRef(swigCPtr);
  }

  /// <summary>
  /// Unlike the storage callbacks, errorCode stays a plain int here, and the success result is a
  /// long.
  /// </summary>
  public delegate void TimeGetFailureCallback(int errorCode, string message);
  public delegate void TimeGetSuccessCallback(long currentTime);

  public static void OnTimeGetFailureCallback(TimeGetFailureCallback cb, int errorCode, string message) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(errorCode, message);
  }

  /// <summary>
  /// Only the null check runs here; no pending-exception check precedes the call.
  /// </summary>
  public static void OnTimeGetSuccessCallback(TimeGetSuccessCallback cb, long currentTime) {
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(currentTime);
  }

  public delegate void SwigDelegateServiceTime_0(IntPtr cb, int errorCode, string message);
  public delegate void SwigDelegateServiceTime_1(IntPtr cb, long currentTime);

  /// <summary>
  /// Held in fields so the delegates behind the registered function pointers stay reachable.
  /// </summary>
  private SwigDelegateServiceTime_0 swigDelegate0;
  private SwigDelegateServiceTime_1 swigDelegate1;

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceTime_0(SwigDirectorOnTimeGetFailureCallback);
    swigDelegate1 = new SwigDelegateServiceTime_1(SwigDirectorOnTimeGetSuccessCallback);
    // Failure pointer first, success second, matching the native parameter order.
    RCSSDKPINVOKE.ServiceTime_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1));
  }

  /// <summary>
  /// Returns true only when the matching instance method is declared in a subclass of ServiceTime.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    var methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceTime));
    return hasDerivedMethod;
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceTime_0))]
  private static void SwigDirectorOnTimeGetFailureCallback(IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    TimeGetFailureCallback cbDelegate = (TimeGetFailureCallback)gch.Target;
    OnTimeGetFailureCallback(cbDelegate, errorCode, message);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceTime_1))]
  private static void SwigDirectorOnTimeGetSuccessCallback(IntPtr cb, long currentTime) {
    // A handle whose target is not a TimeGetSuccessCallback makes the cast throw
    // InvalidCastException.
    GCHandle gch = GCHandle.FromIntPtr(cb);
    TimeGetSuccessCallback cbDelegate = (TimeGetSuccessCallback)gch.Target;
    OnTimeGetSuccessCallback(cbDelegate, currentTime);
  }
}

}
