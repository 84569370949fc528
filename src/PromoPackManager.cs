using System;

public class PromoPackManager : SingletonMonoBehaviour<PromoPackManager, SingletonPolicyDontDestroy>
{
    [UnityEngine.SerializeField]
    private string m_packName = "PromoPack";

    private PromoPackConfig m_pack;

    public PromoPackConfig CurrentPack { get { return m_pack; } }
    public bool IsCurrentPackReady { get { return m_pack.IsAlive; } }
    public bool IsCurrentPackStarted { get { return m_pack.IsStarted; } }
    public PromoPackConfig.ConfigData Config { get { return m_pack.Config; } }

    public string TimeLeft
    {
        get
        {
            TimeSpan left = TimeSpan.FromSeconds(Math.Max(0f, m_pack.GetSecondsToEnd()));
            return (int)left.TotalHours + left.ToString(@"\:mm\:ss");
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_pack = gameObject.AddComponent<PromoPackConfig>();
        Hatch.LoggedIn += OnLoggedIn;
        EventManager.Connect<EventCoinsPurchased>(OnCoinsPurchased);
    }

    protected override void OnDestroy()
    {
        Hatch.LoggedIn -= OnLoggedIn;
        EventManager.Disconnect<EventCoinsPurchased>(OnCoinsPurchased);
        base.OnDestroy();
    }

    private void OnLoggedIn()
    {
        AssetDownloader.Instance.LoadFile(m_packName + ".json", (jsonLoaded, json, jsonPaths) =>
        {
            AssetDownloader.Instance.LoadFile(m_packName + ".zip", (zipLoaded, zip, zipPaths) =>
            {
                if (jsonLoaded && zipLoaded)
                {
                    LoadLocal(m_packName, false);
                }
            });
        });
    }

    // The life timer: a started pack dies when its time is up.
    private void Update()
    {
        if (m_pack.IsStarted && m_pack.GetSecondsToEnd() <= 0)
        {
            m_pack.Kill();
        }
    }

    // A bought pack is not offered again.
    private void OnCoinsPurchased(EventCoinsPurchased e)
    {
        if (IsCurrentPackReady && IsCurrentPackStarted && e.m_productId == Config.itemProductId)
        {
            m_pack.Kill();
        }
    }

    public void LoadLocal(string packName, bool isEditorTesting)
    {
        m_pack.LoadLocal(packName, isEditorTesting);
    }

    public string DumpCurrentPackInfo()
    {
        return m_pack.DumpInfo();
    }
}
