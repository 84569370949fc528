using UnityEngine;

public class MirrorChallenge : MonoBehaviour
{
    public bool IsCompleted { get; private set; }
}
