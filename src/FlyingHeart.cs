using System;
using UnityEngine;

public class FlyingHeart : MonoBehaviour
{
    public void PlayEffectOnTarget(Vector3 target, float duration)
    {
        throw new NotImplementedException();
    }
}
