using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
        RunUntil(() => OnMap);
        Engine.Run(2f);
        CloseOpenedPopups();
        RunUntil(() => !PopupManager.Instance.IsAnyPopupOpen(), 2f);
        Engine.Run(1f);
    }

    // The map scene is active and the loading curtain is gone.
    public static bool OnMap
    {
        get { return Engine.ActiveScene == GameManager.MAP_SCENE_NAME && !PopupManager.Instance.IsCurtainOverlayActive(); }
    }

    public static void CloseOpenedPopups()
    {
        foreach (PopupBase popup in UnityEngine.Object.FindObjectsOfType<PopupBase>().Where(p => p.IsOpened()))
        {
            popup.Close();
        }
    }

    // A first start into level 1; a later level is then started from the map with that level reached.
    public static void BootToLevel(int levelIndex = 0)
    {
        Boot(firstStart: true);
        RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.CurrentStateName == "PlayerMove");
        if (levelIndex > 0)
        {
            GameProgress.Instance.SetLastLevelIndex(levelIndex);
            GameManager.Instance.GoToMap();
            RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME);
            GameManager.Instance.StartLevel(levelIndex);
            RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.CurrentStateName == "PlayerMove");
        }
    }

    // Drags the first queued item from its place and releases it over the column's top cell, as the host's "drop" does.
    public static void Release(int column)
    {
        LevelManager level = LevelManager.Instance;
        Camera camera = LevelCameras.MainCamera;
        Input.SetMousePosition(camera.WorldToScreenPoint(level.TurnQueue.Items[0].transform.position));
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMousePosition(camera.WorldToScreenPoint(level.Grid.GetCellCenter(column, level.Grid.Height - 1)));
        Input.SetMouseButton(0, false);
    }

    // Drops into the column and runs until the turn is over.
    public static void Drop(int column)
    {
        LevelManager level = LevelManager.Instance;
        int turn = level.TurnIndex;
        Release(column);
        RunUntil(() => level.TurnIndex > turn && level.CurrentStateName != "TurnEnd");
    }

    // Mouse down at the world point seen through the camera, a frame, then mouse up.
    public static void Press(Camera camera, Vector3 world)
    {
        Input.SetMousePosition(camera.WorldToScreenPoint(world));
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
    }

    // What the host's `tap` does: a press and the frame that sees the mouse up.
    public static void Tap(Camera camera, Vector3 world)
    {
        Press(camera, world);
        Engine.Frame();
    }

    public static T Field<T>(object target, string name)
    {
        return (T)SceneBuilder.Get(target, name);
    }

    // The popup's state machine is in Opened (its opening animation is over).
    public static bool Opened(PopupBase popup)
    {
        return Field<FSM>(popup, "m_fsm").CurrentStateName == "Opened";
    }

    // Starts the stand-in game server on a free loopback port and points the game at it (GAME_SERVER_URL).
    public static GameServer StartServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        var server = new GameServer();
        server.Start(url);
        return server;
    }

    public static void StopServer(GameServer server)
    {
        server.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
    }

    // Sets the player's coins on the server and runs until the answer reached the inventory.
    public static void SetServerCoins(int coins)
    {
        GameClient.Instance.DebugPlayerSetCoins(coins);
        Until(() => Inventory.Instance.HardCoinsCount == coins);
    }

    // Frames run while HTTP answers travel on real time; fails after the given real seconds.
    public static void Until(Func<bool> condition, double seconds = 30)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.Frame();
            Thread.Sleep(1);
        }
        Assert.True(condition(), "not reached in " + seconds + " s in " + Engine.ActiveScene + "; open: "
            + string.Join(", ", Engine.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<PopupBase>() != null).Select(o => o.name))
            + "; engine errors: " + string.Join(" | ", Engine.Errors.Select(e => e.ToString()).Distinct()));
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
