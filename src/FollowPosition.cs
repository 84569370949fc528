using System;
using UnityEngine;

public class FollowPosition : MonoBehaviour
{
    public void LateUpdate()
    {
        throw new NotImplementedException();
    }
}
