using UnityEngine;

public class TreasureboxChallenge : MonoBehaviour
{
    public bool IsCompleted { get; private set; }
}
