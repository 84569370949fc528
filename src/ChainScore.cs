using UnityEngine;

// The floating score shown where a group burned.
public class ChainScore : MonoBehaviour
{
    [SerializeField]
    private SpriteFontText m_text;
    [SerializeField]
    private float m_time = 0.8f;

    public static ChainScore Instantiate(Vector3 position)
    {
        GameObject prefab = PuzzleData.Instance.chainScore;
        position.z = prefab.transform.position.z;
        return ((GameObject)Instantiate(prefab, position, Quaternion.identity)).GetComponent<ChainScore>();
    }

    public void SetValue(int score)
    {
        m_text.Text = score.ToString();
    }

    public void Animate(float delay = 0f)
    {
        LeanTween.moveY(gameObject, transform.position.y + 0.5f, m_time).setDelay(delay);
        Destroy(gameObject, delay + m_time);
    }
}
