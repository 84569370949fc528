using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, on a fresh engine and a fresh PlayerPrefs file.
public static class TestGame
{
    public static string NewPrefsFile()
    {
        return Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"), "playerprefs.json");
    }

    // firstStart: no saved PlayerPrefs (FirstStart starts level 1); otherwise FirstTimeStart is saved as 0.
    public static void Boot(bool firstStart, string prefsFile = null)
    {
        Engine.Reset();
        PlayerPrefs.Path = prefsFile ?? NewPrefsFile();
        if (!firstStart)
        {
            PlayerPrefs.SetInt("FirstTimeStart", 0);
        }
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.Boot);
    }

    // A later start, on the map once the curtain is gone and what opened on arrival is closed again.
    public static void ToMap()
    {
        Boot(false);
        RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME && !PopupManager.Instance.IsCurtainOverlayActive());
        Engine.Run(2f);
        foreach (PopupBase popup in UnityEngine.Object.FindObjectsOfType<PopupBase>().Where(p => p.IsOpened()))
        {
            popup.Close();
        }
        RunUntil(() => !PopupManager.Instance.IsAnyPopupOpen(), 2f);
        Engine.Run(1f);
    }

    public static T Find<T>() where T : Component
    {
        return Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    // Runs frames until the condition holds; fails after the given game time.
    public static void RunUntil(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (condition())
            {
                return;
            }
            Engine.Frame();
        }
        Assert.True(condition(), "condition not reached in " + seconds + " s; engine errors: " +
            string.Join(" | ", Engine.Errors.Select(e => e.GetType().Name + ": " + e.Message)));
    }
}
