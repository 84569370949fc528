using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

// The start: does Unity's part. Registers the scenes, loads the first one and runs frames on game time,
// reading typed commands from standard input (see README).
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = Scenes.Boot;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--scene")
            {
                scene = args[i + 1];
            }
        }
        GameServer.StartIfNotRunning(GameClient.GameServerUrl);
        Scenes.RegisterAll();
        Engine.LoadScene(scene);
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string arg = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    case "screen": Console.Write(HostScreen.Describe()); break;
                    case "tap": Tap(arg); break;
                    case "drop": Drop(int.Parse(arg)); break;
                    case "key": Key(arg); break;
                    case "click": Click(arg); break;
                    case "quit": return 0;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            if (Application.isQuitting)
            {
                return 0;
            }
        }
        return 0;
    }

    static void Key(string name)
    {
        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        Engine.Frame();
        Engine.Frame();
    }

    // Mouse down and up at the screen point of the named object; an IMGUI button of that label otherwise.
    static void Tap(string name)
    {
        GameObject target = Engine.AllObjects.Where(o => o.activeInHierarchy && o.name == name)
            .OrderByDescending(o => o.GetComponent<Collider>() != null || o.GetComponent<Collider2D>() != null).FirstOrDefault();
        if (target == null)
        {
            GUI.PressButton(name);
            Engine.Frame();
            return;
        }
        Vector3 point = ScreenPoint(target);
        Input.SetMousePosition(point);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
        Engine.Frame();
    }

    // Drags the first queued item and releases it over the grid column, through the mouse.
    static void Drop(int column)
    {
        GameObject item = FirstQueuedItem();
        LevelGrid grid = LevelManager.Instance.Grid;
        Vector3 from = ScreenPoint(item);
        Vector3 to = ScreenPoint(grid[column, grid.Height - 1].gameObject);
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMousePosition(Vector3.Lerp(from, to, i / 10f));
            Engine.Frame();
        }
        Input.SetMouseButton(0, false);
        Engine.Frame();
        Engine.Frame();
    }

    static GameObject FirstQueuedItem()
    {
        TurnQueue queue = UnityEngine.Object.FindObjectOfType<TurnQueue>();
        return queue.Items.First(x => x != null).gameObject;
    }

    static Vector3 ScreenPoint(GameObject target)
    {
        Camera camera = UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled && (c.cullingMask & (1 << target.layer)) != 0)
            .OrderByDescending(c => c.depth).FirstOrDefault() ?? Camera.main;
        Collider collider = target.GetComponent<Collider>();
        Vector3 world = collider != null ? collider.bounds.center : target.transform.position;
        return camera.WorldToScreenPoint(world);
    }

    // What a button wired in the Inspector does: the public handler on the active component of that type.
    static void Click(string what)
    {
        int dot = what.LastIndexOf('.');
        string typeName = what.Substring(0, dot), method = what.Substring(dot + 1);
        MonoBehaviour target = Engine.AllObjects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName);
        if (target == null)
        {
            throw new InvalidOperationException("no active " + typeName);
        }
        MethodInfo info = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == method && m.GetParameters().All(p => p.IsOptional));
        info.Invoke(target, info.GetParameters().Select(p => p.DefaultValue).ToArray());
        Engine.Frame();
    }
}
