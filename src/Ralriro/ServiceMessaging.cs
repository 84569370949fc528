/*
 * Bridges a native messaging service to managed callbacks. The internal constructor keeps the
 * derived native pointer, gives the upcast pointer to the Messaging base, hands native code twelve
 * function pointers through SwigDirectorConnect, then calls AddRef. When native code raises an
 * event, it calls one of the private static SwigDirector methods with a GCHandle pointer to the
 * caller's delegate plus a raw payload. That method recovers the delegate, wraps the payload and
 * routes it through the matching public static On method, which checks for null and invokes it.
 * Dispose clears the stored pointer and leaves the rest to the base class.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralriro {

public class ServiceMessaging : Messaging {
  /// <summary>
  /// Managed callback signatures. The SwigDirector methods cast a GCHandle target to one of these,
  /// so the object behind the handle must be of the matching delegate type or the cast throws
  /// InvalidCastException.
  /// </summary>
  public delegate void ActorCreatedCallback(ActorHandle handle);
  public delegate void ActorDeletedCallback(ActorHandle handle);
  public delegate void ActorPermissionsModifiedCallback();
  public delegate void ActorQueriedCallback(ActorInfo info);
  public delegate void ErrorCallback(ErrorCode errorCode);
  public delegate void MessageDeletedCallback();
  public delegate void MessageFetchedCallback(Messages messages);
  public delegate void MessageResponseReceivedCallback(Message message);
  public delegate void MessageResponsesReceivedCallback(Messages messages);
  public delegate void MessageSentCallback(Message message);
  public delegate void MessagesFetchedCallback(MessagingFetchResponses responses);
  public delegate void MessagesSentCallback(Messages messages);
  /// <summary>
  /// Pointer to the native ServiceMessaging object itself. The base class receives the pointer
  /// returned by ServiceMessaging_Upcast instead, so the two can differ, and the calls in this
  /// class pass this one.
  /// </summary>
  private IntPtr swigCPtr;
  /// <summary>
  /// Every delegate whose function pointer goes to native code is kept in a field. A pointer from
  /// Marshal.GetFunctionPointerForDelegate does not keep its delegate alive, so without these
  /// fields the garbage collector could reclaim a delegate that native code can still call.
  /// </summary>
  private SwigDelegateServiceMessaging_0 swigDelegate0;
  private SwigDelegateServiceMessaging_1 swigDelegate1;
  private SwigDelegateServiceMessaging_2 swigDelegate2;
  private SwigDelegateServiceMessaging_3 swigDelegate3;
  private SwigDelegateServiceMessaging_4 swigDelegate4;
  private SwigDelegateServiceMessaging_5 swigDelegate5;
  private SwigDelegateServiceMessaging_6 swigDelegate6;
  private SwigDelegateServiceMessaging_7 swigDelegate7;
  private SwigDelegateServiceMessaging_8 swigDelegate8;
  private SwigDelegateServiceMessaging_9 swigDelegate9;
  private SwigDelegateServiceMessaging_10 swigDelegate10;
  private SwigDelegateServiceMessaging_11 swigDelegate11;

  /// <summary>
  /// swigCPtr must be set before SwigDirectorConnect and AddRef, since both pass it to native code;
  /// assigning it later would send IntPtr.Zero.
  /// </summary>
  internal ServiceMessaging(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceMessaging_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceMessaging obj) {
    // A null wrapper maps to IntPtr.Zero, and so does a disposed one, because Dispose zeroes
    // swigCPtr.
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, since Dispose suppresses finalization.
  /// </summary>
  ~ServiceMessaging() {
    Dispose();
  }

  public override void Dispose() {
    // Locks on the instance so the finalizer and an explicit call cannot interleave. The zeroing
    // is skipped once swigCPtr is already zero, but base.Dispose runs on every call, including
    // repeats.
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  internal void AddRef() {
    // After Dispose this passes IntPtr.Zero.
    RCSSDKPINVOKE.ServiceMessaging_AddRef(swigCPtr);
  }

  /// <summary>
  /// Public entry points that the SwigDirector methods route into. A null cb throws
  /// ArgumentNullException, so a GCHandle whose target is null fails here rather than with a
  /// NullReferenceException.
  /// </summary>
  public static void OnMessageSentCallback(MessageSentCallback cb, Message message) {
  // If a managed exception is pending, it is rethrown before the null check, so cb is skipped
  // entirely.
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(message);
  }

  public static void OnMessageFetchedCallback(MessageFetchedCallback cb, Messages messages) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(messages);
  }

  public static void OnActorDeletedCallback(ActorDeletedCallback cb, ActorHandle handle) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(handle);
  }

  public static void OnMessagesFetchedCallback(MessagesFetchedCallback cb, MessagingFetchResponses responses) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(responses);
  }

  public static void OnMessageResponseReceivedCallback(MessageResponseReceivedCallback cb, Message message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(message);
  }

  public static void OnMessageResponsesReceivedCallback(MessageResponsesReceivedCallback cb, Messages messages) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(messages);
  }

  public static void OnMessagesSentCallback(MessagesSentCallback cb, Messages messages) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(messages);
  }

  /// <summary>
  /// Checks only for null. No pending-exception test precedes the call here, nor in OnErrorCallback
  /// and OnMessageDeletedCallback.
  /// </summary>
  public static void OnActorPermissionsModifiedCallback(ActorPermissionsModifiedCallback cb) {
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb();
  }

  public static void OnActorQueriedCallback(ActorQueriedCallback cb, ActorInfo info) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(info);
  }

  public static void OnActorCreatedCallback(ActorCreatedCallback cb, ActorHandle handle) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(handle);
  }

  public static void OnErrorCallback(ErrorCallback cb, ErrorCode errorCode) {
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb(errorCode);
  }

  public static void OnMessageDeletedCallback(MessageDeletedCallback cb) {
    if (cb == null)
      throw new System.ArgumentNullException("cb");
    cb();
  }


  private void SwigDirectorConnect() {
    // Binds each raw delegate to its static SwigDirector handler and passes the twelve function
    // pointers to ServiceMessaging_director_connect in the fixed order 0 to 11. The arguments are
    // positional, so reordering them would send events to the wrong handler.
    swigDelegate0 = new SwigDelegateServiceMessaging_0(SwigDirectorOnMessageSentCallback);
    swigDelegate1 = new SwigDelegateServiceMessaging_1(SwigDirectorOnMessageFetchedCallback);
    swigDelegate2 = new SwigDelegateServiceMessaging_2(SwigDirectorOnActorDeletedCallback);
    swigDelegate3 = new SwigDelegateServiceMessaging_3(SwigDirectorOnMessagesFetchedCallback);
    swigDelegate4 = new SwigDelegateServiceMessaging_4(SwigDirectorOnMessageResponseReceivedCallback);
    swigDelegate5 = new SwigDelegateServiceMessaging_5(SwigDirectorOnMessageResponsesReceivedCallback);
    swigDelegate6 = new SwigDelegateServiceMessaging_6(SwigDirectorOnMessagesSentCallback);
    swigDelegate7 = new SwigDelegateServiceMessaging_7(SwigDirectorOnActorPermissionsModifiedCallback);
    swigDelegate8 = new SwigDelegateServiceMessaging_8(SwigDirectorOnActorQueriedCallback);
    swigDelegate9 = new SwigDelegateServiceMessaging_9(SwigDirectorOnActorCreatedCallback);
    swigDelegate10 = new SwigDelegateServiceMessaging_10(SwigDirectorOnErrorCallback);
    swigDelegate11 = new SwigDelegateServiceMessaging_11(SwigDirectorOnMessageDeletedCallback);
    RCSSDKPINVOKE.ServiceMessaging_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2), Marshal.GetFunctionPointerForDelegate(swigDelegate3), Marshal.GetFunctionPointerForDelegate(swigDelegate4), Marshal.GetFunctionPointerForDelegate(swigDelegate5), Marshal.GetFunctionPointerForDelegate(swigDelegate6), Marshal.GetFunctionPointerForDelegate(swigDelegate7), Marshal.GetFunctionPointerForDelegate(swigDelegate8), Marshal.GetFunctionPointerForDelegate(swigDelegate9), Marshal.GetFunctionPointerForDelegate(swigDelegate10), Marshal.GetFunctionPointerForDelegate(swigDelegate11));
  }

  /// <summary>
  /// Looks up an instance method, public or not, with exactly these parameter types on the runtime
  /// type. Returns true only when a strict subclass declares it; if ServiceMessaging itself
  /// declares it, IsSubclassOf is false because a type is not its own subclass. If nothing matches,
  /// methodInfo is null and the next line throws NullReferenceException.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceMessaging));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Native code calls this with cb as a GCHandle converted to IntPtr, and GCHandle.FromIntPtr
  /// throws InvalidOperationException for IntPtr.Zero. The handle is only read here, not freed. The
  /// message pointer is wrapped with false as the second argument, the flag this class's own
  /// constructor calls cMemoryOwn.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_0))]
  private static void SwigDirectorOnMessageSentCallback(IntPtr cb, IntPtr message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessageSentCallback swigDelegatecb = (MessageSentCallback) (gch.Target);
    OnMessageSentCallback(swigDelegatecb, new Message(message, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_1))]
  private static void SwigDirectorOnMessageFetchedCallback(IntPtr cb, IntPtr messages) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessageFetchedCallback swigDelegatecb = (MessageFetchedCallback) (gch.Target);
    OnMessageFetchedCallback(swigDelegatecb, new Messages(messages, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_2))]
  private static void SwigDirectorOnActorDeletedCallback(IntPtr cb, IntPtr handle) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ActorDeletedCallback swigDelegatecb = (ActorDeletedCallback) (gch.Target);
    OnActorDeletedCallback(swigDelegatecb, new ActorHandle(handle, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_3))]
  private static void SwigDirectorOnMessagesFetchedCallback(IntPtr cb, IntPtr responses) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessagesFetchedCallback swigDelegatecb = (MessagesFetchedCallback) (gch.Target);
    OnMessagesFetchedCallback(swigDelegatecb, new MessagingFetchResponses(responses, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_4))]
  private static void SwigDirectorOnMessageResponseReceivedCallback(IntPtr cb, IntPtr message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessageResponseReceivedCallback swigDelegatecb = (MessageResponseReceivedCallback) (gch.Target);
    OnMessageResponseReceivedCallback(swigDelegatecb, new Message(message, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_5))]
  private static void SwigDirectorOnMessageResponsesReceivedCallback(IntPtr cb, IntPtr messages) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessageResponsesReceivedCallback swigDelegatecb = (MessageResponsesReceivedCallback) (gch.Target);
    OnMessageResponsesReceivedCallback(swigDelegatecb, new Messages(messages, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_6))]
  private static void SwigDirectorOnMessagesSentCallback(IntPtr cb, IntPtr messages) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessagesSentCallback swigDelegatecb = (MessagesSentCallback) (gch.Target);
    OnMessagesSentCallback(swigDelegatecb, new Messages(messages, false));
  }

  /// <summary>
  /// No payload arrives, so only the handle is resolved before forwarding.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_7))]
  private static void SwigDirectorOnActorPermissionsModifiedCallback(IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ActorPermissionsModifiedCallback swigDelegatecb = (ActorPermissionsModifiedCallback) (gch.Target);
    OnActorPermissionsModifiedCallback(swigDelegatecb);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_8))]
  private static void SwigDirectorOnActorQueriedCallback(IntPtr cb, IntPtr info) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ActorQueriedCallback swigDelegatecb = (ActorQueriedCallback) (gch.Target);
    OnActorQueriedCallback(swigDelegatecb, new ActorInfo(info, false));
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_9))]
  private static void SwigDirectorOnActorCreatedCallback(IntPtr cb, IntPtr handle) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ActorCreatedCallback swigDelegatecb = (ActorCreatedCallback) (gch.Target);
    OnActorCreatedCallback(swigDelegatecb, new ActorHandle(handle, false));
  }

  /// <summary>
  /// errorCode arrives as an int and is cast to ErrorCode without a range check. For example, a
  /// native value of 999 reaches the callback as (ErrorCode)999 even if no member has that value.
  /// </summary>
  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_10))]
  private static void SwigDirectorOnErrorCallback(IntPtr cb, int errorCode) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ErrorCallback swigDelegatecb = (ErrorCallback) (gch.Target);
    OnErrorCallback(swigDelegatecb, (ErrorCode)errorCode);
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceMessaging_11))]
  private static void SwigDirectorOnMessageDeletedCallback(IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    MessageDeletedCallback swigDelegatecb = (MessageDeletedCallback) (gch.Target);
    OnMessageDeletedCallback(swigDelegatecb);
  }

  /// <summary>
  /// Native-facing signatures: each starts with the GCHandle pointer cb, then the raw payload
  /// pointer. _7 and _11 carry no payload, and _10 carries the error code as an int.
  /// </summary>
  public delegate void SwigDelegateServiceMessaging_0(IntPtr cb, IntPtr message);
  public delegate void SwigDelegateServiceMessaging_1(IntPtr cb, IntPtr messages);
  public delegate void SwigDelegateServiceMessaging_2(IntPtr cb, IntPtr handle);
  public delegate void SwigDelegateServiceMessaging_3(IntPtr cb, IntPtr responses);
  public delegate void SwigDelegateServiceMessaging_4(IntPtr cb, IntPtr message);
  public delegate void SwigDelegateServiceMessaging_5(IntPtr cb, IntPtr messages);
  public delegate void SwigDelegateServiceMessaging_6(IntPtr cb, IntPtr messages);
  public delegate void SwigDelegateServiceMessaging_7(IntPtr cb);
  public delegate void SwigDelegateServiceMessaging_8(IntPtr cb, IntPtr info);
  public delegate void SwigDelegateServiceMessaging_9(IntPtr cb, IntPtr handle);
  public delegate void SwigDelegateServiceMessaging_10(IntPtr cb, int errorCode);
  public delegate void SwigDelegateServiceMessaging_11(IntPtr cb);
}

}
