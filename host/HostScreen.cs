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
            string shown = loading != null && loading.transform.childCount > 0 && loading.GetComponentInChildren<CanvasGroup>().alpha > 0f ? string.Join(", ", loading.transform.GetChild(0).Cast<Transform>()
                .Where(t => t.gameObject.activeSelf).Select(t => t.name)) + " " : "";
            s.AppendLine("overlay " + overlay.name + ": " + shown + Texts(overlay.gameObject));
        }
        HudTop hud = Live<HudTop>().FirstOrDefault();
        if (hud != null)
        {
            s.AppendLine("hud: " + Texts(hud.gameObject));
        }
        StarTrackManager track = Live<StarTrackManager>().FirstOrDefault();
        if (track != null && track.IsStartrackOpen())
        {
            s.AppendLine("star track: " + string.Join(" | ", track.GetComponentsInChildren<StarTrackItem>()
                .OrderByDescending(i => i.transform.localPosition.y).Select(i => i.name + " " + Texts(i.gameObject))));
        }
        foreach (MonoBehaviour panel in Live<DebugPanel>().Concat<MonoBehaviour>(Live<DebugNetworkPanel>()))
        {
            s.AppendLine(panel.GetType().Name + ": " + Texts(panel.gameObject).Replace("\n", "; "));
        }
        if (LevelManager.Instance != null)
        {
            DescribeLevel(s, LevelManager.Instance);
        }
        MapManager map = Live<MapManager>().FirstOrDefault();
        if (map != null)
        {
            DescribeMap(s, map);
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
        s.AppendLine("boosters: " + string.Join(", ", Live<BoosterBase>().Select(b => b.BoosterId + " " + Inventory.Instance.GetBoostersCount(b.BoosterId)))
            + (Live<GoldenHammerHint>().Any(h => h.IsVisble) ? "; hammer hint shown" : "")
            + (Live<GridHighlight>().Any(h => h.transform.GetChild(0).gameObject.activeSelf) ? "; hammer aiming" : ""));
    }

    // Each level button: number, locked/active/done, lit stars (and hero stars), challenge icon and theme texture;
    // then who stands at which level.
    static void DescribeMap(StringBuilder s, MapManager map)
    {
        foreach (SelectableLevel level in map.SelectableLevels)
        {
            string state = ((FSM)SceneBuilder.Get(level, "m_fsm")).CurrentStateName;
            bool done = (int)SceneBuilder.Get(level, "m_levelIndex") < GameProgress.Instance.LastLevelIndex;
            s.Append("map level " + ((SpriteFontText)SceneBuilder.Get(level, "m_levelNumberLocked")).Text + ": ");
            s.Append(state == "LevelInactive" ? "locked" : done ? "done" : "active");
            s.Append(", stars " + Lit(level, "m_stars"));
            if (((GameObject)SceneBuilder.Get(level, "m_extraStarsContainer")).activeSelf)
            {
                s.Append(", hero stars " + Lit(level, "m_extraStars"));
            }
            Renderer icon = ((Component)SceneBuilder.Get(level, "m_challengeIcon")).GetComponent<Renderer>();
            Renderer theme = ((Component)SceneBuilder.Get(level, "m_mapLevelBaseElement")).GetComponent<Renderer>();
            Texture texture = theme.sharedMaterial.GetTexture("_MainTex");
            s.AppendLine(", " + (icon.sharedMaterial != null ? icon.sharedMaterial.name : "no icon") + (texture != null ? ", " + texture.name : ""));
        }
        s.Append("map avatar: level " + LevelAt(map, AvatarManager.Instance.AvatarPlayer.transform.position));
        foreach (NewAvatarFriend friend in Live<NewAvatarFriend>())
        {
            s.Append("; " + (friend.SocialFriend != null ? friend.SocialFriend.Name : "friend") + " at level " + LevelAt(map, friend.transform.position));
        }
        s.AppendLine();
    }

    static int Lit(SelectableLevel level, string field)
    {
        return ((System.Collections.Generic.List<MapStar>)SceneBuilder.Get(level, field)).Count(star => star.GetComponent<Renderer>().sharedMaterial.name == "StarFull");
    }

    static int LevelAt(MapManager map, Vector3 position)
    {
        return map.SelectableLevels.OrderBy(l => Mathf.Abs(l.transform.position.z - position.z)).First().transform.GetSiblingIndex() + 1;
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
