using System;
using UnityEngine;

// The floating score shown where a group burned.
public class ChainScore : MonoBehaviour
{
    public static ChainScore Instantiate(Vector3 position)
    {
        throw new NotImplementedException();
    }

    public void SetValue(int score)
    {
        throw new NotImplementedException();
    }

    public void Animate(float delay = 0f)
    {
        throw new NotImplementedException();
    }
}
