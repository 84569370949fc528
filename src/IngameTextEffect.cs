using System;
using UnityEngine;

public class IngameTextEffect : MonoBehaviour
{
    public void ShowTextEffect(Vector3 position)
    {
        throw new NotImplementedException();
    }
}
