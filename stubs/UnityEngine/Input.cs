// Stand-in for Unity's UnityEngine.Input, KeyCode, Touch and TouchPhase: state fed by the host or tests (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        struct Ev { public int kind; public Vector3 pos; public int button; public KeyCode key; public bool down; }

        static readonly Queue<Ev> s_queue = new Queue<Ev>();
        static readonly bool[] s_buttons = new bool[3], s_buttonsDown = new bool[3], s_buttonsUp = new bool[3];
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return s_buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_buttonsUp[button]; }
        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        public static void SetMousePosition(Vector3 position)
        {
            if (s_queue.Count == 0) mousePosition = position;
            else s_queue.Enqueue(new Ev { kind = 0, pos = position });
        }

        public static void SetMouseButton(int button, bool down) { s_queue.Enqueue(new Ev { kind = 1, button = button, down = down }); }

        public static void SetKey(KeyCode key, bool down) { s_queue.Enqueue(new Ev { kind = 2, key = key, down = down }); }

        public static void PressKey(KeyCode key) { SetKey(key, true); SetKey(key, false); }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) s_buttonsDown[i] = s_buttonsUp[i] = false;
            s_keysDown.Clear();
            s_keysUp.Clear();
            while (s_queue.Count > 0)
            {
                var e = s_queue.Dequeue();
                if (e.kind == 0) { mousePosition = e.pos; continue; }
                if (e.kind == 1 && s_buttons[e.button] != e.down)
                {
                    s_buttons[e.button] = e.down;
                    (e.down ? s_buttonsDown : s_buttonsUp)[e.button] = true;
                    break;
                }
                if (e.kind == 2 && s_keys.Contains(e.key) != e.down)
                {
                    if (e.down) { s_keys.Add(e.key); s_keysDown.Add(e.key); }
                    else { s_keys.Remove(e.key); s_keysUp.Add(e.key); }
                    break;
                }
            }
        }

        internal static void ResetInput()
        {
            s_queue.Clear();
            for (int i = 0; i < 3; i++) s_buttons[i] = s_buttonsDown[i] = s_buttonsUp[i] = false;
            s_keys.Clear();
            s_keysDown.Clear();
            s_keysUp.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
