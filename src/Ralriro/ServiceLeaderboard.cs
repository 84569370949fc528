/*
 * Wraps a native leaderboard object held through a pointer and routes native completion and error
 * notifications back to managed callbacks. The constructor keeps the native pointer, registers
 * four native-callable delegates with the native side, then adds a reference. When native code
 * reports a result, a static director method turns the IntPtr it receives into a GCHandle, casts
 * the handle's target to the matching callback type and calls the public On* method. That method
 * rejects a null callback before invoking it. Dispose clears the pointer under a lock and then
 * defers to the base class.
 */
namespace Ralriro {

using System;
using System.Runtime.InteropServices;
/**
 * \class ServiceLeaderboard
 *
 * This class represents leaderboards for a given game and identity.
 */
public class ServiceLeaderboard : Leaderboard {
  /// <summary>
  /// Pointer to this derived native type, kept apart from the upcast pointer handed to the base; it
  /// is set to IntPtr.Zero by Dispose.
  /// </summary>
  private IntPtr swigCPtr;
  /// <summary>
  /// The delegates live in fields so the garbage collector keeps them alive while native code holds
  /// the function pointers made from them.
  /// </summary>
  private SwigDelegateServiceLeaderboard_0 swigDelegate0;
  private SwigDelegateServiceLeaderboard_1 swigDelegate1;
  private SwigDelegateServiceLeaderboard_2 swigDelegate2;
  private SwigDelegateServiceLeaderboard_3 swigDelegate3;

  /// <summary>
  /// swigCPtr must be assigned before SwigDirectorConnect and AddRef, because both pass it to
  /// native code.
  /// </summary>
  internal ServiceLeaderboard(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceLeaderboard_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceLeaderboard obj) {
    // A null wrapper maps to IntPtr.Zero, so native code receives a null pointer.
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceLeaderboard() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serializes Dispose calls from user code and the finalizer. Clearing the pointer
    // again on a second call does no harm.
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

/**
 * Callback type called when there were no errors during FetchScores().
 *
 * \param results is the collection of leaderboard results
 */
public delegate void ScoresFetchedCallback(LeaderboardResults results);

/**
 * Callback type called when there were no errors during SubmitScore().
 */
public delegate void ScoreSubmittedCallback();

/**
 * Callback type called when there were no errors during Fetch.
 *
 * \param result is the result of the request
 */
public delegate void ScoreFetchedCallback(Leaderboard.Result result);

/**
 * Callback type for errors that occur in Leaderboard.
 *
 * \param errorCode is an error code associated with the error
 */
public delegate void ErrorCallback(Leaderboard.ErrorCode errorCode);

  public static void OnScoresFetchedCallback(ScoresFetchedCallback cb, LeaderboardResults results) {
  // An exception recorded earlier by the native layer is rethrown here, before the user callback
  // can run.
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(results);
  }

  public static void OnScoreSubmittedCallback(ScoreSubmittedCallback cb) {
   if (cb == null) throw new ArgumentNullException("cb");  cb();
  }

  public static void OnScoreFetchedCallback(ScoreFetchedCallback cb, Leaderboard.Result result) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(result);
  }

  public static void OnErrorCallback(ErrorCallback cb, Leaderboard.ErrorCode errorCode) {
   if (cb == null) throw new ArgumentNullException("cb");  cb(errorCode);
  }

  internal void AddRef() {
    RCSSDKPINVOKE.ServiceLeaderboard_AddRef(swigCPtr);
  }

  public delegate void SwigDelegateServiceLeaderboard_0(IntPtr cb, IntPtr results);
  public delegate void SwigDelegateServiceLeaderboard_1(IntPtr cb);
  public delegate void SwigDelegateServiceLeaderboard_2(IntPtr cb, IntPtr result);
  /// <summary>
  /// The error code arrives as a plain int and is cast to Leaderboard.ErrorCode in
  /// SwigDirectorOnErrorCallback.
  /// </summary>
  public delegate void SwigDelegateServiceLeaderboard_3(IntPtr cb, int errorCode);

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceLeaderboard_0(SwigDirectorOnScoresFetchedCallback);
    swigDelegate1 = new SwigDelegateServiceLeaderboard_1(SwigDirectorOnScoreSubmittedCallback);
    swigDelegate2 = new SwigDelegateServiceLeaderboard_2(SwigDirectorOnScoreFetchedCallback);
    swigDelegate3 = new SwigDelegateServiceLeaderboard_3(SwigDirectorOnErrorCallback);
    RCSSDKPINVOKE.ServiceLeaderboard_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2), Marshal.GetFunctionPointerForDelegate(swigDelegate3));
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks up an instance method, public or not, with this exact name and parameter types. It
    // returns true when that method is declared in a subclass of ServiceLeaderboard.
    var methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceLeaderboard));
    return hasDerivedMethod;
  }

  /// <summary>
  /// MonoPInvokeCallback marks a static method that native code may call through a function pointer
  /// when the runtime compiles ahead of time.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceLeaderboard_0))]
  private static void SwigDirectorOnScoresFetchedCallback(global::System.IntPtr cb, global::System.IntPtr results) {
    // cb is a GCHandle turned into an IntPtr. If its target is not a ScoresFetchedCallback, the
    // cast throws InvalidCastException.
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ScoresFetchedCallback cbDelegate = (ScoresFetchedCallback)gch.Target;
    // Passing false gives the wrapper no ownership of the native results, so disposing it leaves
    // that memory alone.
    OnScoresFetchedCallback(cbDelegate, new LeaderboardResults(results, false));
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceLeaderboard_1))]
  private static void SwigDirectorOnScoreSubmittedCallback(global::System.IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ScoreSubmittedCallback cbDelegate = (ScoreSubmittedCallback)gch.Target;
    OnScoreSubmittedCallback(cbDelegate);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceLeaderboard_2))]
  private static void SwigDirectorOnScoreFetchedCallback(global::System.IntPtr cb, global::System.IntPtr result) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ScoreFetchedCallback cbDelegate = (ScoreFetchedCallback)gch.Target;
    OnScoreFetchedCallback(cbDelegate, new Leaderboard.Result(result, false));
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceLeaderboard_3))]
  private static void SwigDirectorOnErrorCallback(global::System.IntPtr cb, int errorCode) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ErrorCallback cbDelegate = (ErrorCallback)gch.Target;
    // The int is cast without checking, so a value with no named member passes through as an
    // unnamed enum value.
    OnErrorCallback(cbDelegate, (Leaderboard.ErrorCode) errorCode);
  }

}

}
