using System;
using UnityEngine;

// The main (board), HUD and popups cameras, and conversions of world points between them.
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

    public static Vector3 WorldFromHudToMainPoint(Vector3 hudWorldPoint)
    {
        throw new NotImplementedException();
    }

    public static Vector3 WorldFromMainToHudPoint(Vector3 mainWorldPoint)
    {
        throw new NotImplementedException();
    }

    public static Vector3 WorldFromPopupsToMainPoint(Vector3 popupsWorldPoint)
    {
        throw new NotImplementedException();
    }
}
