using System;
using UnityEngine;

// A piece of a broken mirror flying to the challenge icon.
public class MirrorFragment : MonoBehaviour
{
    public void Animate()
    {
        throw new NotImplementedException();
    }

    public void PlayEffectOnTarget(Vector3 target, float delay)
    {
        throw new NotImplementedException();
    }
}
