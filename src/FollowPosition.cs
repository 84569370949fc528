using UnityEngine;

public class FollowPosition : MonoBehaviour
{
    [SerializeField]
    private Transform m_target = null;
    [SerializeField]
    private Vector3 m_offset = Vector3.zero;

    public void LateUpdate()
    {
        transform.position = m_target.position + m_offset;
    }
}
