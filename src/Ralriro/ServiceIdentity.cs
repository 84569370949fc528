namespace Ralriro {

using System;
using System.Runtime.InteropServices;
/**
 * \class ServiceIdentity
 *
 * This class represents the identity of a service.
 */
public class ServiceIdentity : Identity {
  private IntPtr swigCPtr;
  private SwigDelegateServiceIdentity_0 swigDelegate0;
  private SwigDelegateServiceIdentity_1 swigDelegate1;
  private SwigDelegateServiceIdentity_2 swigDelegate2;
  private SwigDelegateServiceIdentity_3 swigDelegate3;
  private SwigDelegateServiceIdentity_4 swigDelegate4;
  private SwigDelegateServiceIdentity_5 swigDelegate5;
  private SwigDelegateServiceIdentity_6 swigDelegate6;
  private SwigDelegateServiceIdentity_7 swigDelegate7;
  private SwigDelegateServiceIdentity_8 swigDelegate8;
  private SwigDelegateServiceIdentity_9 swigDelegate9;

  internal ServiceIdentity(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceIdentity_Upcast(cPtr), cMemoryOwn) {
    swigCPtr = cPtr;
    SwigDirectorConnect();
    AddRef();
  }

  internal static IntPtr getCPtr(ServiceIdentity obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~ServiceIdentity() {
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

/**
 * \brief Callback type called when validating a nickname fails.
 *
 * \param message is the reason why validation failed
 */
public delegate void ValidateNicknameErrorCallback(string message);

/**
 * \brief Callback type called if the request to retrieve the user profile data succeeds.
 *
 * \param users a collection of Users that represents information about the users we wanted to
 *              retrieve data for
 */
public delegate void GetUserProfilesSuccessCallback(Users users);

/**
 * \brief Callback type called when the service identity successfully ends a session related to
 *  getting an access token from the web.
 *
 * \param accessToken is a string representing the user's access token
 */
public delegate void AccessTokenSuccessCallback(string accessToken);

/**
 * \brief Callback type called if the request to retrieve the user profile data fails.
 *
 * \param errorCode is the error code that corresponds to the callback.
 */
public delegate void GetUserProfilesErrorCallback(int errorCode, string message);

/**
 * \brief Callback type for the event when a login attempt fails.
 *
 * \param int errorCode is the error code
 * \param message is an explanation for why a login failed
 *
 */  public delegate void LoginFailureCallback(int errorCode, string message);

/**
 * \brief Callback type for the event when the request to unregister a service identity is
 *  successful.
 */
public delegate void UnregisterSuccessCallback();

/**
 * \brief Callback type called if a session to get an access token fails.
 *
 * \param errorCode is an error code of type Identity::ErrorCode that indicates the reason for
 *          the failure.
 */
public delegate void AccessTokenFailureCallback(Identity.ErrorCode errorCode, string message);

/**
 * \brief Callback type for the event when there was an error unregistering a service identity.
 *
 * \param int errorCode can have one of two possible values. The first, is zero, meaning the
 *  service's call to disable the service and identity did not successfully reach the API
 *  endpoint. The second value (nonzero value) is the http response code.
 * \param message is explanation for why the unregister failed
 */
public delegate void UnregisterFailureCallback(int errorCode, string message);


/**
 * \brief Callback type for the event when a login attempt succeeds.
 */
public delegate void LoginSuccessCallback();


/**
 * \brief Callback type for the event when validation of the nickname succeeds. Still need to check
 *  "valid" to see if the nickname is also valid.
 *
 * \param isValid if true, the validation call succeeded for the service identity.
 * \param validationMessage a string indicating the success or failure of the validation call.
 */
public delegate void ValidateNicknameSuccessCallback(bool isValid, string validationMessage);

  public static void OnValidateNicknameErrorCallback(ValidateNicknameErrorCallback cb, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(message);
  }

  public static void OnGetUserProfilesSuccessCallback(GetUserProfilesSuccessCallback cb, Users users) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(users);
  }

  public static void OnAccessTokenSuccessCallback(AccessTokenSuccessCallback cb, string accessToken) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(accessToken);
  }

  public static void OnGetUserProfilesErrorCallback(GetUserProfilesErrorCallback cb, int errorCode, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(errorCode, message);
  }

  public static void OnLoginFailureCallback(LoginFailureCallback cb, int errorCode, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(errorCode, message);
  }

  public static void OnUnregisterSuccessCallback(UnregisterSuccessCallback cb) {
   if (cb == null) throw new ArgumentNullException("cb");  cb();
  }

  public static void OnAccessTokenFailureCallback(AccessTokenFailureCallback cb, Identity.ErrorCode errorCode, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(errorCode, message);
  }

  public static void OnUnregisterFailureCallback(UnregisterFailureCallback cb, int errorCode, string message) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(errorCode, message);
  }

  public static void OnLoginSuccessCallback(LoginSuccessCallback cb) {
   if (cb == null) throw new ArgumentNullException("cb");  cb();
  }

  public static void OnValidateNicknameSuccessCallback(ValidateNicknameSuccessCallback cb, bool isValid, string validationMessage) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();if (cb == null) throw new ArgumentNullException("cb");  cb(isValid, validationMessage);
  }

  internal void AddRef() {
    RCSSDKPINVOKE.ServiceIdentity_AddRef(swigCPtr);
  }

  public delegate void SwigDelegateServiceIdentity_0(IntPtr cb, string message);
  public delegate void SwigDelegateServiceIdentity_1(IntPtr cb, IntPtr users);
  public delegate void SwigDelegateServiceIdentity_2(IntPtr cb, string accessToken);
  public delegate void SwigDelegateServiceIdentity_3(IntPtr cb, int errorCode, string message);
  public delegate void SwigDelegateServiceIdentity_4(IntPtr cb, int errorCode, string message);
  public delegate void SwigDelegateServiceIdentity_5(IntPtr cb);
  public delegate void SwigDelegateServiceIdentity_6(IntPtr cb, int errorCode, string message);
  public delegate void SwigDelegateServiceIdentity_7(IntPtr cb, int errorCode, string message);
  public delegate void SwigDelegateServiceIdentity_8(IntPtr cb);
  public delegate void SwigDelegateServiceIdentity_9(IntPtr cb, bool isValid, string validationMessage);

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateServiceIdentity_0(SwigDirectorOnValidateNicknameErrorCallback);
    swigDelegate1 = new SwigDelegateServiceIdentity_1(SwigDirectorOnGetUserProfilesSuccessCallback);
    swigDelegate2 = new SwigDelegateServiceIdentity_2(SwigDirectorOnAccessTokenSuccessCallback);
    swigDelegate3 = new SwigDelegateServiceIdentity_3(SwigDirectorOnGetUserProfilesErrorCallback);
    swigDelegate4 = new SwigDelegateServiceIdentity_4(SwigDirectorOnLoginFailureCallback);
    swigDelegate5 = new SwigDelegateServiceIdentity_5(SwigDirectorOnUnregisterSuccessCallback);
    swigDelegate6 = new SwigDelegateServiceIdentity_6(SwigDirectorOnAccessTokenFailureCallback);
    swigDelegate7 = new SwigDelegateServiceIdentity_7(SwigDirectorOnUnregisterFailureCallback);
    swigDelegate8 = new SwigDelegateServiceIdentity_8(SwigDirectorOnLoginSuccessCallback);
    swigDelegate9 = new SwigDelegateServiceIdentity_9(SwigDirectorOnValidateNicknameSuccessCallback);
    RCSSDKPINVOKE.ServiceIdentity_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2), Marshal.GetFunctionPointerForDelegate(swigDelegate3), Marshal.GetFunctionPointerForDelegate(swigDelegate4), Marshal.GetFunctionPointerForDelegate(swigDelegate5), Marshal.GetFunctionPointerForDelegate(swigDelegate6), Marshal.GetFunctionPointerForDelegate(swigDelegate7), Marshal.GetFunctionPointerForDelegate(swigDelegate8), Marshal.GetFunctionPointerForDelegate(swigDelegate9));
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    var methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceIdentity));
    return hasDerivedMethod;
  }

  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_0))]
  private static void SwigDirectorOnValidateNicknameErrorCallback(global::System.IntPtr cb, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ValidateNicknameErrorCallback cbDelegate = (ValidateNicknameErrorCallback)gch.Target;
    OnValidateNicknameErrorCallback(cbDelegate, message);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_1))]
  private static void SwigDirectorOnGetUserProfilesSuccessCallback(global::System.IntPtr cb, global::System.IntPtr users) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    GetUserProfilesSuccessCallback cbDelegate = (GetUserProfilesSuccessCallback)gch.Target;
    OnGetUserProfilesSuccessCallback(cbDelegate, new Users(users, false));
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_2))]
  private static void SwigDirectorOnAccessTokenSuccessCallback(global::System.IntPtr cb, string accessToken) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    AccessTokenSuccessCallback cbDelegate = (AccessTokenSuccessCallback)gch.Target;
    OnAccessTokenSuccessCallback(cbDelegate, accessToken);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_3))]
  private static void SwigDirectorOnGetUserProfilesErrorCallback(global::System.IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    GetUserProfilesErrorCallback cbDelegate = (GetUserProfilesErrorCallback)gch.Target;
    OnGetUserProfilesErrorCallback(cbDelegate, errorCode, message);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_4))]
  private static void SwigDirectorOnLoginFailureCallback(global::System.IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    LoginFailureCallback cbDelegate = (LoginFailureCallback)gch.Target;
    OnLoginFailureCallback(cbDelegate, errorCode, message);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_5))]
  private static void SwigDirectorOnUnregisterSuccessCallback(global::System.IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    UnregisterSuccessCallback cbDelegate = (UnregisterSuccessCallback)gch.Target;
    OnUnregisterSuccessCallback(cbDelegate);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_6))]
  private static void SwigDirectorOnAccessTokenFailureCallback(global::System.IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    AccessTokenFailureCallback cbDelegate = (AccessTokenFailureCallback)gch.Target;
    OnAccessTokenFailureCallback(cbDelegate, (Identity.ErrorCode) errorCode, message);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_7))]
  private static void SwigDirectorOnUnregisterFailureCallback(global::System.IntPtr cb, int errorCode, string message) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    UnregisterFailureCallback cbDelegate = (UnregisterFailureCallback)gch.Target;
    OnUnregisterFailureCallback(cbDelegate, errorCode, message);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_8))]
  private static void SwigDirectorOnLoginSuccessCallback(global::System.IntPtr cb) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    LoginSuccessCallback cbDelegate = (LoginSuccessCallback)gch.Target;
    OnLoginSuccessCallback(cbDelegate);
  }


  [MonoPInvokeCallback(typeof(SwigDelegateServiceIdentity_9))]
  private static void SwigDirectorOnValidateNicknameSuccessCallback(global::System.IntPtr cb, bool isValid, string validationMessage) {
    GCHandle gch = GCHandle.FromIntPtr(cb);
    ValidateNicknameSuccessCallback cbDelegate = (ValidateNicknameSuccessCallback)gch.Target;
    OnValidateNicknameSuccessCallback(cbDelegate, isValid, validationMessage);
  }

}

}
