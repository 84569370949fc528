/*
 * Places decorative fill items in a star bar: it gathers the direct children of a parent transform
 * as slots, jitters each slot through its StarbarFillItem on Awake and again whenever a LevelReset
 * event arrives, and on request fills every slot with a randomly chosen, randomly scaled prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarbarFill : MonoBehaviour {

    [SerializeField] private GameObject m_b1;
    [SerializeField] private GameObject m_b2;
    [SerializeField] private GameObject m_b3;
    [SerializeField] private GameObject m_b4;
    [SerializeField] private GameObject m_b5;
    private List<Transform> m_itemPositions = new List<Transform>();
    [SerializeField]
    private List<GameObject> m_items;
    [SerializeField]
    private Transform m_itemPositionsParent;
    private List<GameObject> m_itemsGenerated = new List<GameObject>();

    private void Awake()
    {
        CollectPositions();
        RandomizePositions();
    }

    void Start()
    {
        // A method group makes a new delegate each time, but delegates with the same target and
        // method compare equal, so the Disconnect in OnDestroy removes this one.
        EventManager.Connect(Events.LevelReset, ResetStarbarFill);
    }

    void OnDestroy()
    {
        EventManager.Disconnect(Events.LevelReset, ResetStarbarFill);   
    }

    public void ResetStarbarFill()
    {
        CollectPositions();
        RandomizePositions();
    }

    private void CollectPositions()
    {
        m_itemPositions.Clear();
        foreach (Transform item in m_itemPositionsParent)
        {
            m_itemPositions.Add(item);
        }
    }

    private void RandomizePositions()
    {
        for (int i = 0; i < m_itemPositions.Count; i++)
        {
            // Every slot must carry a StarbarFillItem, since it is called without a check.
            m_itemPositions[i].GetComponent<StarbarFillItem>().RandomizePosition();
        }
    }

    public void FillItemsByRandom()
    {
        m_itemsGenerated.Clear();
        for(int i = 0; i < m_itemPositions.Count; i++)
        {
            foreach (Transform item in m_itemPositions[i])
            {
                // Unity destroys the old items at the end of the frame, so they still exist while
                // the new one is added.
                Destroy(item.gameObject);
            }
            GameObject itemGenerated = Instantiate( m_items[ Random.Range( 0, m_items.Count )], m_itemPositions[i].position, Quaternion.identity ) as GameObject;
            float rndScale = Random.Range( 0.4f,1.0f );
            itemGenerated.transform.localScale = new Vector3( rndScale, rndScale, rndScale );
            itemGenerated.transform.parent = m_itemPositions[i];
            m_itemsGenerated.Add( itemGenerated );
        }
    }
}
