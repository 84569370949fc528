using UnityEngine;

// A fragment flying to a HUD counter: faces it and shrinks away over the given time.
public class FlyingHeart : MonoBehaviour
{
    public void PlayEffectOnTarget(Vector3 target, float duration)
    {
        transform.LookAt(target);
        LeanTween.scale(gameObject, Vector3.zero, duration);
    }
}
