/*
 * Gives each star bar item its own idle motion: Awake picks random spin speeds and a float
 * amplitude and period, Start launches an endless ping-pong tween on local Y, and Update spins the
 * item every frame. RandomizePosition, called by StarbarFill, nudges the item's local position.
 */
using UnityEngine;

public class StarbarFillItem : MonoBehaviour 
{
    private Vector3 m_originalLocalPosition;
    private Quaternion m_originalLocalRotation;
    private Vector3 m_originalLocalScale;
    private Vector3 m_itemRotation = new Vector3( 2.0f,2.0f,2.0f );
    private Vector3 m_genLocalPosition;

    private float m_timeMultiplier = 1.0f;
    private void Awake()
    {
        m_originalLocalPosition = transform.localPosition;
        m_originalLocalRotation = transform.localRotation;
        m_originalLocalScale = transform.localScale;
        m_itemRotation = new Vector3( Random.Range(-4.0f, 4.0f), Random.Range(-4.0f, 4.0f), Random.Range(-4.0f, 4.0f) );
        // The spin per axis is m_itemRotation times this factor in degrees per second: an axis
        // speed of 2 with a factor of 10 turns 20 degrees each second.
        m_timeMultiplier = Random.Range( 1.0f, 25.0f );
        m_floatingAdd = Random.Range( 0.0f, 0.05f );
        m_floatingTime = Random.Range( 3.0f, 6.0f );
    }

    private void Start()
    {
        LeanTween.moveLocalY( this.gameObject, transform.localPosition.y + m_floatingAdd, m_floatingTime )
                            .setRepeat(-1)
                            .setLoopPingPong()
                            .setEase( LeanTweenType.easeInOutQuad );
    }

	// Update is called once per frame
	void Update () 
    {
        transform.Rotate( ( m_itemRotation ) * Time.deltaTime * m_timeMultiplier, Space.Self );
	}

    private void ResetTransforms()
    {
        transform.localPosition = m_originalLocalPosition;
        transform.localRotation = m_originalLocalRotation;
        transform.localScale = m_originalLocalScale;
    }

    public void RandomizePosition()
    {
        // The current position is stored as the original before offsetting, so x offsets add up
        // over repeated calls while y is always set afresh between -0.18 and 0.18.
        StoreOriginalTransforms();
        transform.localPosition = m_originalLocalPosition;
        m_genLocalPosition = transform.localPosition;
        m_genLocalPosition.x += Random.Range( -0.1f, 0.1f ); 
        m_genLocalPosition.y = Random.Range( -0.18f, 0.18f ); 
        transform.localPosition = m_genLocalPosition;

    }

    private void StoreOriginalTransforms()
    {
        m_originalLocalPosition = transform.localPosition;
        m_originalLocalRotation = transform.localRotation;
        m_originalLocalScale = transform.localScale;
    }

    private float m_floatingAdd = 0.05f;
    private float m_floatingTime = 2.0f;
}
