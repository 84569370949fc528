using UnityEngine;

// One instance per T, reached as T.Instance, SingletonMonoBehaviour<T>.Instance or
// SingletonMonoBehaviour<T, TPolicy>.Instance. The one-argument form survives scene loads.
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            return s_instance;
        }
    }

    protected virtual bool IsDontDestroyOnLoad
    {
        get { return true; }
    }

    protected virtual void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this as T;
        if (IsDontDestroyOnLoad && transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}

public abstract class SingletonMonoBehaviour<T, TPolicy> : SingletonMonoBehaviour<T>
    where T : MonoBehaviour
    where TPolicy : SingletonPolicyBase
{
    protected override bool IsDontDestroyOnLoad
    {
        get { return typeof(TPolicy) == typeof(SingletonPolicyDontDestroy); }
    }
}
