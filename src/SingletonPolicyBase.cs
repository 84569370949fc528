// Singleton policy: the instance lives with its scene.
public class SingletonPolicyBase
{
}
