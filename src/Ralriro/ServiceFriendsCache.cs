/*
 * Lets native code signal that a friends cache has refreshed. The constructor stores the native
 * pointer, registers one static trampoline with native code, then calls AddRef. When native code
 * fires, the trampoline recovers the caller's RefreshedCallback from a GCHandle pointer, and
 * OnRefreshedCallback invokes it after a null check.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;

public class ServiceFriendsCache : FriendsCache {
  private IntPtr swigCPtr;
  /// <summary>
  /// Held in a field so the function pointer given to native code stays valid while this object
  /// lives.
  /// </summary>
  private SwigDelegateServiceFriendsCache_0 swigDelegate0;

  /// <summary>
  /// swigCPtr must be set before SwigDirectorConnect, which passes it to native code.
  /// </summary>
  internal ServiceFriendsCache(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceFriendsCache_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceFriendsCache obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceFriendsCache() {
    Dispose();
  }

  /// <summary>
  /// Clears the native pointer under a lock, suppresses finalization and defers the remaining
  /// cleanup to the base class.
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
    RCSSDKPINVOKE.ServiceFriendsCache_AddRef(swigCPtr);
  }

  /// <summary>
  /// Only a null delegate is rejected here; no pending SWIG exception is checked before invoking
  /// it.
  /// </summary>
  public static void OnRefreshedCallback(ServiceFriendsCache.RefreshedCallback cb) {
    if (cb == null)
      throw new global::System.ArgumentNullException("cb");
    cb();
  }

  public delegate void RefreshedCallback();

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceFriendsCache_0(SwigDirectorOnRefreshedCallback);
    RCSSDKPINVOKE.ServiceFriendsCache_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0));
  }

  private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceFriendsCache));
    return hasDerivedMethod;
  }

  /// <summary>
  /// cb is a GCHandle pointer to a RefreshedCallback; a zero handle, or one holding another
  /// delegate type, throws before the callback runs.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(SwigDelegateServiceFriendsCache_0))]
  private static void SwigDirectorOnRefreshedCallback(IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    RefreshedCallback cbDelegate = (RefreshedCallback)(gch.Target);
    ServiceFriendsCache.OnRefreshedCallback(cbDelegate);
  }

  public delegate void SwigDelegateServiceFriendsCache_0(IntPtr cb);
}

}
