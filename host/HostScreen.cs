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
        foreach (OverlayBase overlay in Live<OverlayBase>())
        {
            LoadingScreen loading = overlay.GetComponent<LoadingScreen>();
            string shown = loading != null && loading.transform.childCount > 0 ? string.Join(", ", loading.transform.GetChild(0).Cast<Transform>()
                .Where(t => t.gameObject.activeSelf).Select(t => t.name)) + " " : "";
            s.AppendLine("overlay " + overlay.name + ": " + shown + Texts(overlay.gameObject));
        }
        HudTop hud = Live<HudTop>().FirstOrDefault();
        if (hud != null)
        {
            s.AppendLine("hud: " + Texts(hud.gameObject));
        }
        if (LevelManager.Instance != null)
        {
            DescribeLevel(s, LevelManager.Instance);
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

    static void DescribeLevel(StringBuilder s, LevelManager level)
    {
        s.Append("level: " + GameManager.Instance.CurrentLevelDataName + " (" + level.CurrentStateName + ") score " + level.Score);
        s.Append(level.TimeLimit > 0 ? ", time left " + level.TimeLeft.ToString("0.0") + " s" : ", turns left " + level.TurnsLeft);
        s.AppendLine(", stars " + level.Stars + " (bronze " + level.StarLimitBronze + ", silver " + level.StarLimitSilver +
            ", gold " + level.StarLimitGold + (level.StarLimitHero > 0 ? ", hero " + level.StarLimitHero : "") + ")");
        LevelGrid grid = level.Grid;
        for (int row = grid.Height - 1; row >= 0; row--)
        {
            s.Append("  row " + row + ":");
            for (int column = 0; column < grid.Width; column++)
            {
                GridCell cell = grid[column, row];
                string items = string.Join("+", cell.GetComponentsInChildren<BaseItem>().Select(Item));
                s.Append(" " + (items.Length > 0 ? items : ".").PadRight(6));
            }
            s.AppendLine();
        }
        s.AppendLine("queue: " + string.Join(" ", level.TurnQueue.Items.Where(i => i != null).Select(Item)));
    }

    // A linkable item as c<colour>s<symbol> ("-" for none); other items by kind (and colour).
    static string Item(BaseItem item)
    {
        LinkableItem linkable = item as LinkableItem;
        if (linkable != null)
        {
            return "c" + (linkable.ColorIndex < 0 ? "-" : linkable.ColorIndex.ToString()) + "s" + (linkable.SymbolIndex < 0 ? "-" : linkable.SymbolIndex.ToString());
        }
        ColoredBaseItem colored = item as ColoredBaseItem;
        return item.GetType().Name.Replace("Item", "") + (colored != null ? colored.ColorIndex.ToString() : "");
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
