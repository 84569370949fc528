// Stand-in for the cloud SDK samples' menu: lists the TutorialView screens on its object by name, opens the one
// pressed (Show) and draws it every frame until "Back" is pressed. The engine stand-in has no OnGUI: it draws in Update.
using UnityEngine;

public class TutorialMenu : MonoBehaviour
{
    private TutorialView m_current;

    void Update()
    {
        GUI.drawnLabels.Clear();
        Util.Begin();
        if (m_current == null)
        {
            foreach (TutorialView view in GetComponents<TutorialView>())
            {
                if (Util.Button(view.TutorialName))
                {
                    m_current = view;
                    view.Show();
                }
            }
            if (m_current == null)
            {
                return;
            }
            Util.Begin();
        }
        Util.Label(80, m_current.TutorialName);
        if (Util.Button("Back"))
        {
            m_current = null;
            return;
        }
        Util.NextRow();
        m_current.DrawGUI();
    }
}
