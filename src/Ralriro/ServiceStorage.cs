/*
 * Wraps a native storage object and routes its asynchronous storage results back into managed
 * delegates. The constructor stores the native pointer, registers seven static trampolines with
 * the native side through ServiceStorage_director_connect, and then calls AddRef. When native code
 * fires a callback, it passes a GCHandle pointer to the caller's delegate plus the result
 * arguments. The matching SwigDirector method recovers the delegate, converts int error codes to
 * Storage.ErrorCode, and hands off to the public On* method, which invokes the delegate. Dispose
 * zeroes the stored pointer before disposing the base.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;

public class ServiceStorage : Storage {
  /// <summary>
  /// Native pointer to this object as a ServiceStorage, kept apart from the upcast pointer that the
  /// base class holds.
  /// </summary>
  private IntPtr swigCPtr;

  /// <summary>
  /// The base receives the pointer converted by ServiceStorage_Upcast, while this field keeps the
  /// unconverted one. swigCPtr is assigned first because SwigDirectorConnect and AddRef both read
  /// it.
  /// </summary>
  internal ServiceStorage(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceStorage_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  /// <summary>
  /// Yields IntPtr.Zero for a null wrapper, and also for a disposed one, since Dispose zeroes the
  /// field.
  /// </summary>
  internal static IntPtr getCPtr(ServiceStorage obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer runs the same path as an explicit Dispose.
  /// </summary>
  ~ServiceStorage() {
    Dispose();
  }

  /// <summary>
  /// Locking on the instance keeps an explicit Dispose and the finalizer from interleaving. The
  /// pointer is cleared and finalization suppressed before the base class disposes its own state.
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
    RCSSDKPINVOKE.ServiceStorage_AddRef(swigCPtr);
  }

  /// <summary>
  /// Managed callback shapes that callers supply, each receiving the key of the storage operation
  /// it reports on.
  /// </summary>
  public delegate void DataByAccountIdGetCallback(string key, StringDict accountToValueMap);
  public delegate void DataGetCallback(string key, string value);
  public delegate void DataGetErrorCallback(string key, Ralriro.Storage.ErrorCode errorCode);
  public delegate void DataSetCallback(string key);
  /// <summary>
  /// The only callback with a result: the string it returns goes back through
  /// SwigDirectorOnDataSetConflictCallback to native code.
  /// </summary>
  public delegate string DataSetConflictCallback(string key, string localValue, string remoteValue);
  public delegate void DataSetErrorCallback(string key, Ralriro.Storage.ErrorCode errorCode, string localValue, string remoteValue);
  public delegate void DataSetFailedCallback(string key, Ralriro.Storage.ErrorCode errorCode);

  /// <summary>
  /// Each On* method follows the same order. It first rethrows an exception the binding layer has
  /// left pending, then rejects a null callback with ArgumentNullException, then invokes the
  /// callback with the arguments unchanged.
  /// </summary>
  public static void OnDataGetErrorCallback(DataGetErrorCallback cb, string key, Ralriro.Storage.ErrorCode errorCode) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(key, errorCode);
  }

  public static void OnDataByAccountIdGetCallback(DataByAccountIdGetCallback cb, string key, StringDict accountToValueMap) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(key, accountToValueMap);
  }

  /// <summary>
  /// Whatever the callback returns, including null, is passed straight back to the caller.
  /// </summary>
  public static string OnDataSetConflictCallback(DataSetConflictCallback cb, string key, string localValue, string remoteValue) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    return cb(key, localValue, remoteValue);
  }

  public static void OnDataGetCallback(DataGetCallback cb, string key, string value) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(key, value);
  }

  public static void OnDataSetFailedCallback(DataSetFailedCallback cb, string key, Ralriro.Storage.ErrorCode errorCode) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(key, errorCode);
  }

  public static void OnDataSetCallback(DataSetCallback cb, string key) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(key);
  }

  public static void OnDataSetErrorCallback(DataSetErrorCallback cb, string key, Ralriro.Storage.ErrorCode errorCode, string localValue, string remoteValue) {
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null) throw new System.ArgumentNullException("cb");
    cb(key, errorCode, localValue, remoteValue);
  }

  /// <summary>
  /// Native-facing signatures: cb is a GCHandle converted to IntPtr, error codes arrive as int, and
  /// the account map arrives as a raw pointer.
  /// </summary>
  public delegate void SwigDelegateServiceStorage_0(IntPtr cb, string key, int errorCode);
  public delegate void SwigDelegateServiceStorage_1(IntPtr cb, string key, IntPtr accountToValueMap);
  public delegate string SwigDelegateServiceStorage_2(IntPtr cb, string key, string localValue, string remoteValue);
  public delegate void SwigDelegateServiceStorage_3(IntPtr cb, string key, string value);
  public delegate void SwigDelegateServiceStorage_4(IntPtr cb, string key, int errorCode);
  public delegate void SwigDelegateServiceStorage_5(IntPtr cb, string key);
  public delegate void SwigDelegateServiceStorage_6(IntPtr cb, string key, int errorCode, string localValue, string remoteValue);

  /// <summary>
  /// These fields keep the delegates reachable for the object's lifetime. Native code holds only
  /// the function pointers made from them, and those pointers do not keep a delegate alive.
  /// </summary>
  private SwigDelegateServiceStorage_0 swigDelegate0;
  private SwigDelegateServiceStorage_1 swigDelegate1;
  private SwigDelegateServiceStorage_2 swigDelegate2;
  private SwigDelegateServiceStorage_3 swigDelegate3;
  private SwigDelegateServiceStorage_4 swigDelegate4;
  private SwigDelegateServiceStorage_5 swigDelegate5;
  private SwigDelegateServiceStorage_6 swigDelegate6;

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceStorage_0(SwigDirectorOnDataGetErrorCallback);
    swigDelegate1 = new SwigDelegateServiceStorage_1(SwigDirectorOnDataByAccountIdGetCallback);
    swigDelegate2 = new SwigDelegateServiceStorage_2(SwigDirectorOnDataSetConflictCallback);
    swigDelegate3 = new SwigDelegateServiceStorage_3(SwigDirectorOnDataGetCallback);
    swigDelegate4 = new SwigDelegateServiceStorage_4(SwigDirectorOnDataSetFailedCallback);
    swigDelegate5 = new SwigDelegateServiceStorage_5(SwigDirectorOnDataSetCallback);
    swigDelegate6 = new SwigDelegateServiceStorage_6(SwigDirectorOnDataSetErrorCallback);
    // The seven function pointers are passed positionally in the order 0 to 6, so the order of
    // these arguments must match the native parameter list.
    RCSSDKPINVOKE.ServiceStorage_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2), Marshal.GetFunctionPointerForDelegate(swigDelegate3), Marshal.GetFunctionPointerForDelegate(swigDelegate4), Marshal.GetFunctionPointerForDelegate(swigDelegate5), Marshal.GetFunctionPointerForDelegate(swigDelegate6));
  }

  /// <summary>
  /// Looks up an instance method by name and exact parameter types, public or not. It returns true
  /// only when that method is declared in a class derived from ServiceStorage, and false when the
  /// match is declared on ServiceStorage itself or a base.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    var methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceStorage));
    return hasDerivedMethod;
  }

  /// <summary>
  /// MonoPInvokeCallback marks the method as callable from native code under ahead-of-time
  /// compilation, which needs static methods. That is why the target delegate is recovered from the
  /// handle rather than reached through this.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_0))]
  private static void SwigDirectorOnDataGetErrorCallback(IntPtr cb, string key, int errorCode) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    // If the handle targets a different delegate type, this cast throws InvalidCastException.
    DataGetErrorCallback cbDelegate = (DataGetErrorCallback)gch.Target;
    // The int-to-enum cast does no range check, so a code with no named ErrorCode member passes
    // through as that number.
    OnDataGetErrorCallback(cbDelegate, key, (Ralriro.Storage.ErrorCode)errorCode);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_1))]
  private static void SwigDirectorOnDataByAccountIdGetCallback(IntPtr cb, string key, IntPtr accountToValueMap) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DataByAccountIdGetCallback cbDelegate = (DataByAccountIdGetCallback)gch.Target;
    // The raw map pointer is wrapped in a new StringDict, with false as its second argument,
    // before the callback sees it.
    OnDataByAccountIdGetCallback(cbDelegate, key, new StringDict(accountToValueMap, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_2))]
  private static string SwigDirectorOnDataSetConflictCallback(IntPtr cb, string key, string localValue, string remoteValue) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DataSetConflictCallback cbDelegate = (DataSetConflictCallback)gch.Target;
    // The conflict callback's string becomes this method's return value to native code.
    return OnDataSetConflictCallback(cbDelegate, key, localValue, remoteValue);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_3))]
  private static void SwigDirectorOnDataGetCallback(IntPtr cb, string key, string value) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DataGetCallback cbDelegate = (DataGetCallback)gch.Target;
    OnDataGetCallback(cbDelegate, key, value);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_4))]
  private static void SwigDirectorOnDataSetFailedCallback(IntPtr cb, string key, int errorCode) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DataSetFailedCallback cbDelegate = (DataSetFailedCallback)gch.Target;
    // Same int-to-ErrorCode conversion as the get-error path.
    OnDataSetFailedCallback(cbDelegate, key, (Ralriro.Storage.ErrorCode)errorCode);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_5))]
  private static void SwigDirectorOnDataSetCallback(IntPtr cb, string key) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DataSetCallback cbDelegate = (DataSetCallback)gch.Target;
    OnDataSetCallback(cbDelegate, key);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceStorage_6))]
  private static void SwigDirectorOnDataSetErrorCallback(IntPtr cb, string key, int errorCode, string localValue, string remoteValue) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    DataSetErrorCallback cbDelegate = (DataSetErrorCallback)gch.Target;
    // The error code is converted, while both values are forwarded unchanged so the callback can
    // compare local and remote.
    OnDataSetErrorCallback(cbDelegate, key, (Ralriro.Storage.ErrorCode)errorCode, localValue, remoteValue);
  }
}

}
