using System.Collections.Generic;
using UnityEngine;

// The parts of the settings, audio and debug views that blank wiring leaves empty (helper J's, issue 12).
public static class SettingsParts
{
    public static void WirePopup(PopupBase popup)
    {
        foreach (MuteButton mute in popup.GetComponentsInChildren<MuteButton>(true))
        {
            SceneBuilder.Set(SceneBuilder.AutoWire(mute), "m_isSfx", mute.name.EndsWith("Sfx"));
        }
        if (popup is PopupEpisodeUnlocked)
        {
            SceneBuilder.Set(popup, "m_backgroundColors", new List<Color> { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue });
        }
    }

    public static void WireManagers(PopupManager manager)
    {
        SceneBuilder.AutoWire((DebugNetworkPanel)SceneBuilder.Get(manager, "m_debugNetworkPanel"));
        SceneBuilder.Set(Object.FindObjectOfType<NotificationManager>(), "m_isDailyRewardEnabled", true);
    }
}
