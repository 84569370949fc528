// Stand-in for the cloud SDK samples' TutorialView: base of one IMGUI test screen (src/*Tutorial.cs).
using UnityEngine;

public abstract class TutorialView : MonoBehaviour
{
    public string TutorialName { get; set; }

    // Called when the screen opens.
    public virtual void Show()
    {
    }

    // Called from the sample host's OnGUI.
    public abstract void DrawGUI();
}
