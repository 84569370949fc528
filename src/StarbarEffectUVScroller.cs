/*
 * Animates the material's main texture offset each frame along X and Y, each axis switchable and
 * with its own speed in offset units per second.
 */
using UnityEngine;

public class StarbarEffectUVScroller : MonoBehaviour 
{
    [SerializeField] private Material m_starbarFillMaterialMain;
    [SerializeField] private float m_animSpeedX = 1.0f;
    [SerializeField] private float m_animSpeedY = 1.0f;
    [SerializeField] private bool m_scrollX = true;
    [SerializeField] private bool m_scrollY = true;

    private Vector2 m_uvOffset = Vector2.zero;
    // Use this for initialization
    void Start () 
    {
        // Takes the renderer's instanced material, so the scroll does not affect other objects
        // using the same asset, and starts from its current offset.
        m_starbarFillMaterialMain = this.gameObject.renderer.material;
        m_uvOffset = m_starbarFillMaterialMain.mainTextureOffset;
    }
	
    // Update is called once per frame
    void Update ()
    {
        if( m_scrollX )
        {
            m_uvOffset.x += ((Time.deltaTime * m_animSpeedX ) );
            if( m_uvOffset.x <= -1.0f || m_uvOffset.x >= 1.0f)
            {
                m_uvOffset.x = 0.0f;
            }
        }
        if( m_scrollY )
        {
            m_uvOffset.y += ((Time.deltaTime * m_animSpeedY ) );
            // A negative speed wraps at -1; both limits reset to exactly 0.
            if( m_uvOffset.y <= -1.0f || m_uvOffset.y >= 1.0f)
            {
                m_uvOffset.y = 0.0f;
            }
        }

        m_starbarFillMaterialMain.mainTextureOffset = m_uvOffset;
	}
}
