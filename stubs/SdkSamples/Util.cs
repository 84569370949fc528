// Stand-in for the cloud SDK samples' Util: lays IMGUI controls out in rows, widths in percent of the screen.
// Buttons go through UnityEngine.GUI, so a host presses them by label with GUI.PressButton(label).
using UnityEngine;

public static class Util
{
    private const int RowHeight = 60;
    private const int DefaultWidth = 20;

    private static int s_x;
    private static int s_row;

    public static Rect GetRect(int widthPercent)
    {
        Rect r = new Rect(Screen.width * s_x / 100f, s_row * RowHeight, Screen.width * widthPercent / 100f, RowHeight);
        s_x += widthPercent;
        return r;
    }

    // Back to the top left corner, at the start of each frame's drawing.
    public static void Begin()
    {
        s_x = 0;
        s_row = 0;
    }

    public static void NextRow()
    {
        s_x = 0;
        s_row++;
    }

    public static bool Button(string label) { return Button(DefaultWidth, label); }
    public static bool Button(int widthPercent, string label) { return GUI.Button(GetRect(widthPercent), label); }
    public static void Label(int widthPercent, string text) { GUI.Label(GetRect(widthPercent), text); }
    public static void Label(Rect r, string text) { GUI.Label(r, text); }
    public static string Textfield(string text) { return Textfield(DefaultWidth, text); }
    public static string Textfield(int widthPercent, string text) { return GUI.TextField(GetRect(widthPercent), text); }
}
