// Singleton policy: the instance survives scene loads.
public class SingletonPolicyDontDestroy : SingletonPolicyBase
{
}
