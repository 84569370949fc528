using UnityEngine;

// Where an episode starts on the map path: the camera crossing it forward brings this episode's theme, back the one before.
public class VisualThemeTrigger : MonoBehaviour
{
    [SerializeField]
    private VisualTheme m_theme = null;
    [SerializeField]
    private VisualTheme m_themeBefore = null;

    private void OnTriggerEnter(Collider other)
    {
        VisualThemeController controller = other.GetComponent<VisualThemeController>();
        if (controller == null)
        {
            return;
        }
        VisualThemes themes = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.VisualThemes;
        switch (controller.AreWeChangingTexture(this))
        {
            case VisualThemeController.TriggerEnterCases.LaterOnSpline:
            case VisualThemeController.TriggerEnterCases.SameAndMovingForward:
                themes.Apply(m_theme);
                break;
            case VisualThemeController.TriggerEnterCases.SameAndMovingBack:
            case VisualThemeController.TriggerEnterCases.BeforeOnSpline:
                if (m_themeBefore != null)
                {
                    themes.Apply(m_themeBefore);
                }
                break;
        }
    }
}
