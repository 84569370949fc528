using System;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public void UpdatePosition(bool immediate)
    {
        throw new NotImplementedException();
    }
}
