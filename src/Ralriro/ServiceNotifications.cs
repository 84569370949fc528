/*
 * Bridges a native notifications service to two managed callbacks: a parameterless success
 * callback and an error callback that takes an int code and a message. Construction stores the
 * derived native pointer, registers both static SwigDirector handlers with native code and then
 * calls AddRef. Each handler turns the incoming GCHandle pointer back into the caller's delegate
 * and forwards it to OnSuccessCallback or OnErrorCallback.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralriro {

public class ServiceNotifications : Notifications {
  public delegate void ErrorCallback(int errorCode, string message);
  public delegate void SuccessCallback();
  private IntPtr swigCPtr;
  private SwigDelegateServiceNotifications_0 swigDelegate0;
  private SwigDelegateServiceNotifications_1 swigDelegate1;

  /// <summary>
  /// swigCPtr has to be assigned first because both SwigDirectorConnect and AddRef pass it to
  /// native code.
  /// </summary>
  internal ServiceNotifications(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceNotifications_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceNotifications obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceNotifications() {
    Dispose();
  }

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
    RCSSDKPINVOKE.ServiceNotifications_AddRef(swigCPtr);
  }

  public static void OnSuccessCallback(SuccessCallback cb) {
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb();
  }

  /// <summary>
  /// A pending managed exception is rethrown before the null check, so cb does not run.
  /// </summary>
  public static void OnErrorCallback(ErrorCallback cb, int errorCode, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(errorCode, message);
  }


  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceNotifications_0(SwigDirectorOnSuccessCallback);
    swigDelegate1 = new SwigDelegateServiceNotifications_1(SwigDirectorOnErrorCallback);
    RCSSDKPINVOKE.ServiceNotifications_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1));
  }

  /// <summary>
  /// True only when a type below ServiceNotifications in the hierarchy declares the named method. A
  /// name or signature that matches nothing leaves methodInfo null, and the next line throws.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceNotifications));
    return hasDerivedMethod;
  }

  /// <summary>
  /// cb must be a non-zero GCHandle pointer whose target is a SuccessCallback; otherwise FromIntPtr
  /// or the cast throws.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceNotifications_0))]
  private static void SwigDirectorOnSuccessCallback(IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    SuccessCallback swigDelegatecb = (SuccessCallback) (gch.Target);
    OnSuccessCallback(swigDelegatecb);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceNotifications_1))]
  private static void SwigDirectorOnErrorCallback(IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ErrorCallback swigDelegatecb = (ErrorCallback) (gch.Target);
    OnErrorCallback(swigDelegatecb, errorCode, message);
  }

  public delegate void SwigDelegateServiceNotifications_0(IntPtr cb);
  public delegate void SwigDelegateServiceNotifications_1(IntPtr cb, int errorCode, string message);
}

}
