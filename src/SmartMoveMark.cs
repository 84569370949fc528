using System;
using UnityEngine;

// Flights of marks (diamonds, sparks) along curved paths to a HUD target.
public class SmartMoveMark : MonoBehaviour
{
    public static Vector3[] GetRandomPath(Vector3 from, Vector3 to)
    {
        throw new NotImplementedException();
    }

    public static void GenerateDiamondAnimations(int count, GameObject prefab, Vector3 targetPosition, DiamondType type)
    {
        throw new NotImplementedException();
    }
}
