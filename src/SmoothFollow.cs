using UnityEngine;

// On the map camera: keeps it at an offset from the scroller's target, catching up smoothly.
public class SmoothFollow : MonoBehaviour
{
    [SerializeField]
    private Transform m_target = null;
    [SerializeField]
    private Vector3 m_offset = Vector3.zero;
    [SerializeField]
    private float m_damping = 10f;

    private void LateUpdate()
    {
        UpdatePosition(false);
    }

    public void UpdatePosition(bool immediate)
    {
        Vector3 position = m_target.position + m_offset;
        transform.position = immediate ? position : Vector3.Lerp(transform.position, position, Time.deltaTime * m_damping);
    }
}
