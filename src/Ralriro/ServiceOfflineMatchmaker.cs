/*
 * Wraps a native offline matchmaker for managed code and routes native completion callbacks back
 * to managed delegates. The constructor passes the upcast native pointer to the base class and
 * keeps the raw pointer. It then registers three static trampolines with native code and calls the
 * native AddRef entry. For a match-users, set-attributes or get-attributes result, native code
 * calls a trampoline with a GCHandle to the caller's delegate. The trampoline recovers that
 * delegate, wraps native data in non-owning managed views and hands everything to the matching
 * public On...Callback method, which invokes the delegate.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;
using RCSSDK;

public class ServiceOfflineMatchmaker : OfflineMatchmaker {
  private IntPtr swigCPtr;

  /// <summary>
  /// swigCPtr must be assigned before SwigDirectorConnect and AddRef, because both pass it to
  /// native code.
  /// </summary>
  internal ServiceOfflineMatchmaker(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceOfflineMatchmaker_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  /// <summary>
  /// Null maps to IntPtr.Zero so callers can pass a missing object straight to native code.
  /// </summary>
  internal static IntPtr getCPtr(ServiceOfflineMatchmaker obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceOfflineMatchmaker() {
    Dispose();
  }

  public override void Dispose() {
    // Locking serialises Dispose calls from user code and the finalizer. Clearing the pointer
    // makes getCPtr return zero afterwards. SuppressFinalize stops the finalizer from running
    // Dispose again.
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  internal void AddRef() {
    RCSSDKPINVOKE.ServiceOfflineMatchmaker_AddRef(swigCPtr);
  }

  public static void OnMatchUsersCallback(MatchUsersCallback cb, ResultCode result, StringList matchedAccountIds) {
    // Rethrows any exception SWIG recorded as pending before the delegate runs.
    if (SWIGPendingException.Pending) throw SWIGPendingException.Retrieve();
    if (cb == null) throw new ArgumentNullException("cb");
    cb(result, matchedAccountIds);
  }

  public static void OnSetAttributesCallback(SetAttributesCallback cb, ResultCode result) {
    if (cb == null) throw new ArgumentNullException("cb");
    cb(result);
  }

  public static void OnGetAttributesCallback(GetAttributesCallback cb, ResultCode result, VariantDict attributes) {
    if (SWIGPendingException.Pending) throw SWIGPendingException.Retrieve();
    if (cb == null) throw new ArgumentNullException("cb");
    cb(result, attributes);
  }

  public delegate void MatchUsersCallback(ResultCode result, StringList matchedAccountIds);
  public delegate void SetAttributesCallback(ResultCode result);
  public delegate void GetAttributesCallback(ResultCode result, VariantDict attributes);
  /// <summary>
  /// These fields keep the trampoline delegates alive. A function pointer from
  /// GetFunctionPointerForDelegate does not root its delegate, so without them the GC could collect
  /// a delegate that native code still calls.
  /// </summary>
  private SwigDelegateServiceOfflineMatchmaker_0 swigDelegate0;
  private SwigDelegateServiceOfflineMatchmaker_1 swigDelegate1;
  private SwigDelegateServiceOfflineMatchmaker_2 swigDelegate2;

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceOfflineMatchmaker_0(SwigDirectorOnMatchUsersCallback);
    swigDelegate1 = new SwigDelegateServiceOfflineMatchmaker_1(SwigDirectorOnSetAttributesCallback);
    swigDelegate2 = new SwigDelegateServiceOfflineMatchmaker_2(SwigDirectorOnGetAttributesCallback);
    RCSSDKPINVOKE.ServiceOfflineMatchmaker_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2));
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks up the method on the runtime type, so an override in a subclass is found. If no method
    // matches the name and types, methodInfo is null and the next line throws
    // NullReferenceException.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceOfflineMatchmaker));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Ahead-of-time runtimes need this attribute on static methods that native code calls through a
  /// function pointer.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceOfflineMatchmaker_0))]
  private static void SwigDirectorOnMatchUsersCallback(IntPtr cb, int result, IntPtr matchedAccountIds) {
    // cb is a GCHandle that the request's issuer allocated around its delegate. The cast throws
    // InvalidCastException if the handle holds another type. The handle is not freed here.
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MatchUsersCallback cbDelegate = (MatchUsersCallback)gch.Target;
    // The native int is cast straight to ResultCode. Passing false means the StringList wrapper
    // does not own the native list.
    OnMatchUsersCallback(cbDelegate, (OfflineMatchmaker.ResultCode)result, new StringList(matchedAccountIds, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceOfflineMatchmaker_1))]
  private static void SwigDirectorOnSetAttributesCallback(IntPtr cb, int result) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    SetAttributesCallback cbDelegate = (SetAttributesCallback)gch.Target;
    OnSetAttributesCallback(cbDelegate, (OfflineMatchmaker.ResultCode)result);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceOfflineMatchmaker_2))]
  private static void SwigDirectorOnGetAttributesCallback(IntPtr cb, int result, IntPtr attributes) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    GetAttributesCallback cbDelegate = (GetAttributesCallback)gch.Target;
    OnGetAttributesCallback(cbDelegate, (OfflineMatchmaker.ResultCode)result, new VariantDict(attributes, false));
  }

  /// <summary>
  /// Signatures native code uses for the trampolines: a handle, an int result code and raw pointers
  /// for any payload.
  /// </summary>
  public delegate void SwigDelegateServiceOfflineMatchmaker_0(IntPtr cb, int result, IntPtr matchedAccountIds);
  public delegate void SwigDelegateServiceOfflineMatchmaker_1(IntPtr cb, int result);
  public delegate void SwigDelegateServiceOfflineMatchmaker_2(IntPtr cb, int result, IntPtr attributes);
}

}
