using UnityEngine;

// A trigger on the map path where the visual theme changes.
public class VisualThemeTrigger : MonoBehaviour
{
}
