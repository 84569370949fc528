/*
 * Runs the Animator only while the renderer is visible. Start disables it, and each time the
 * object becomes visible it is re-enabled and, if configured, gets the Play trigger.
 */
using UnityEngine;

public class MapAnimationController : MonoBehaviour
{
    protected Animator m_animator;

	[SerializeField]
	private bool m_triggerIsUsed = true;

	void Start()
    {
        m_animator = GetComponent<Animator>();
        m_animator.enabled = false;
    }

    private void OnBecameVisible()
    {
        m_animator.enabled = true;

		if(m_triggerIsUsed)
			m_animator.SetTrigger("Play");
    }

    private void OnBecameInvisible()
    {
        m_animator.enabled = false;
    }
}
