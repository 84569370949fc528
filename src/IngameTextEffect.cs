using UnityEngine;

// A text shown where something was collected: it leaves its owner, rises and goes.
public class IngameTextEffect : MonoBehaviour
{
    [SerializeField]
    private float m_time = 1f;

    public void ShowTextEffect(Vector3 position)
    {
        transform.parent = null;
        transform.position = position;
        gameObject.SetActive(true);
        LeanTween.moveY(gameObject, position.y + 1f, m_time);
        Destroy(gameObject, m_time);
    }
}
