using System.Collections.Generic;
using UnityEngine;

// The items waiting to be dropped, first one first. The level file may give the first ones; the rest are random.
public class TurnQueue : MonoBehaviour, IDictionarySerializable
{
    [SerializeField]
    private int m_size = 3;
    [SerializeField]
    private float m_spacing = 1.2f;

    private List<BaseItem> m_items = new List<BaseItem>();
    private List<Dictionary<string, object>> m_nextItemsData = new List<Dictionary<string, object>>();

    public List<BaseItem> Items { get { return m_items; } }

    public string GetDataKey()
    {
        return GetType().Name;
    }

    public Dictionary<string, object> GetData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Size", m_size);
        data.Add("Items", m_items.ConvertAll(x => x.GetData()).ToArray());
        return data;
    }

    public void SetData(Dictionary<string, object> data)
    {
        foreach (BaseItem item in m_items)
        {
            DestroyImmediate(item.gameObject);
        }
        m_items.Clear();
        m_nextItemsData.Clear();
        if (data != null)
        {
            m_size = (int)data["Size"];
            if (data.ContainsKey("Items"))
            {
                m_nextItemsData.AddRange((Dictionary<string, object>[])data["Items"]);
            }
        }
        Fill();
    }

    public BaseItem TakeFirst()
    {
        BaseItem item = m_items[0];
        m_items.RemoveAt(0);
        Fill();
        return item;
    }

    public void Arrange()
    {
        for (int i = 0; i < m_items.Count; i++)
        {
            m_items[i].transform.position = transform.position + Vector3.right * m_spacing * i;
        }
    }

    private void Fill()
    {
        while (m_items.Count < m_size)
        {
            GameObject go = (GameObject)Instantiate(PuzzleData.Instance.m_simpleItemPrefab);
            go.transform.parent = transform;
            BaseItem item = go.GetComponent<BaseItem>();
            if (m_nextItemsData.Count > 0)
            {
                item.SetData(m_nextItemsData[0]);
                m_nextItemsData.RemoveAt(0);
            }
            m_items.Add(item);
        }
        Arrange();
    }
}
