using UnityEngine;

public class DebugNetworkPanel : MonoBehaviour
{
}
