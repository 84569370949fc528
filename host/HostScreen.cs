using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// What a player would see, read from the live objects.
public static class HostScreen
{
    static int s_errorsShown;

    public static string Describe()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + Engine.ActiveScene);
        foreach (PopupBase popup in Live<PopupBase>())
        {
            s.AppendLine("popup " + popup.GetType().Name + ": " + Texts(popup.gameObject));
        }
        HudTop hud = Live<HudTop>().FirstOrDefault();
        if (hud != null)
        {
            s.AppendLine("hud: " + Texts(hud.gameObject));
        }
        foreach (string line in GUI.drawnLabels)
        {
            s.AppendLine("label: " + line);
        }
        for (; s_errorsShown < Engine.Errors.Count; s_errorsShown++)
        {
            s.AppendLine("error: " + Engine.Errors[s_errorsShown].Message);
        }
        return s.ToString();
    }

    static T[] Live<T>() where T : Component
    {
        return Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    static string Texts(GameObject root)
    {
        return string.Join(" | ", root.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
            .Select(t => t.name + "=" + t.text));
    }
}
