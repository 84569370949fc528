/*
 * Detects taps on this object's collider in the map. A press that starts on the object and is
 * released on it with little vertical movement calls ProcessLevelInput, and a quick release in the
 * top quarter of the screen calls ScrollToLevel instead. Subclasses override these two empty
 * hooks. Input is ignored while the pointer is over UI or while MapManager disallows input.
 */
using UnityEngine;

public class MapClickableObject : MonoBehaviour
{
    private Camera m_camera;
    private bool m_isBegin;
    private float m_beginTime;
    private float m_beginY;
    /// <summary>
    /// The largest vertical movement that still counts as a tap, as a fraction of screen height. On
    /// a 1000-pixel-high screen, for example, the release must be within 40 pixels of the press.
    /// </summary>
    private float m_dragThreshold = 0.04f;

    virtual protected void Start()
    {
        m_camera = SingletonMonoBehaviour<MapScroller>.Instance.MapCamera;
    }

    virtual protected void Update()
    {
        HandleInput();
    }

    virtual protected void ScrollToLevel(){}
    virtual protected void ProcessLevelInput(){}

    protected void HandleInput()
    {
        if (PopupManager.IsPointerOverUI())
            return;

        if (!SingletonMonoBehaviour<MapManager>.Instance.IsInputAllowed)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            if (IsHittingMe())
            {
                m_isBegin = true;
                m_beginTime = Time.time;
                m_beginY = Input.mousePosition.y;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (IsHittingMe())
            {
                // This branch is checked before m_isBegin, so a quick release near the top fires
                // even when the press did not begin on this object.
                if (Input.mousePosition.y > Screen.height * 0.75f && Time.time - m_beginTime < 0.2f) {
                    ScrollToLevel();
                    m_isBegin = false;
                } else if (m_isBegin) {
                    if (Mathf.Abs(m_beginY - Input.mousePosition.y) < m_dragThreshold * Screen.height) {
                        ProcessLevelInput();
                    }
                }
            }
            else
            {
                m_isBegin = false;
            }
        }
    }

    private bool IsHittingMe()
    {
        RaycastHit hit;
        // Casts a ray from the map camera through the mouse position against layer 15 only. It
        // succeeds only when the nearest hit collider belongs to this object.
        if (Physics.Raycast(m_camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << 15) && hit.collider.gameObject.Equals(gameObject))
            return true;
        return false;
    }
}
