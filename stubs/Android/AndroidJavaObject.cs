// Stand-in for Unity's Android JNI bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable; no Java here):
// records the calls it is given and answers default values; a runnable given to a call runs at once (the UI thread
// is this one); the push plugin's RegisterGCMService answers with a device token through UnitySendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();

        public string ClassName { get; private set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
            Record("new", args);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            AndroidJavaRunnable runnable = args.Length > 0 ? args[0] as AndroidJavaRunnable : null;
            if (runnable != null)
            {
                runnable();
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "RegisterGCMService")
            {
                foreach (MonoBehaviour c in GameObject.Find((string)args[0]).GetComponents<MonoBehaviour>())
                {
                    MethodInfo method = c.GetType().GetMethod((string)args[1]);
                    if (method != null)
                    {
                        method.Invoke(c, new object[] { "standin-gcm-token" });
                    }
                }
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, null);
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(ClassName + "." + fieldName);
            }
            return default(T);
        }

        public void Dispose()
        {
        }

        void Record(string member, object[] args)
        {
            Calls.Add(ClassName + "." + member + "(" + (args == null ? "" : string.Join(", ", args)) + ")");
            if (Calls.Count > 200)
            {
                Calls.RemoveAt(0);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
