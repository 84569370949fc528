using UnityEngine;

// The main (board) and HUD cameras of the level, and conversions of world points between them and the popups camera.
public class LevelCameras : MonoBehaviour
{
    private static LevelCameras s_instance;

    [SerializeField]
    private Camera m_mainCamera;
    [SerializeField]
    private Camera m_hudCamera;

    public static Camera MainCamera { get { return s_instance != null ? s_instance.m_mainCamera : null; } }
    public static Camera HudCamera { get { return s_instance != null ? s_instance.m_hudCamera : null; } }

    private void Awake()
    {
        s_instance = this;
    }

    private static Vector3 Convert(Camera from, Camera to, Vector3 point)
    {
        return from != null && to != null ? to.ScreenToWorldPoint(from.WorldToScreenPoint(point)) : point;
    }

    public static Vector3 WorldFromHudToMainPoint(Vector3 hudWorldPoint)
    {
        return Convert(HudCamera, MainCamera, hudWorldPoint);
    }

    public static Vector3 WorldFromMainToHudPoint(Vector3 mainWorldPoint)
    {
        return Convert(MainCamera, HudCamera, mainWorldPoint);
    }

    public static Vector3 WorldFromPopupsToMainPoint(Vector3 popupsWorldPoint)
    {
        return Convert(PopupManager.Instance.PopupCamera, MainCamera, popupsWorldPoint);
    }
}
