using UnityEngine;
using UnityEngine.UI;

public class PopupPromoPack : PopupBase
{
    [SerializeField]
    private Text m_title = null;
    [SerializeField]
    private Text m_description = null;
    [SerializeField]
    private Text m_timeLeft = null;
    [SerializeField]
    private RawImage m_image = null;

    protected override void UpdateView()
    {
        base.UpdateView();
        PromoPackManager manager = PromoPackManager.Instance;
        if (!manager.IsCurrentPackReady)
        {
            Close();
            return;
        }
        manager.CurrentPack.StartLifeTimer();
        PromoPackConfig.ConfigData config = manager.Config;
        m_title.text = Localizer.Instance.Resolve("TID_PROMO_PACK_TITLE").translation;
        m_description.text = string.Format(Localizer.Instance.Resolve("TID_PROMO_PACK_DESCR").translation, Mathf.RoundToInt(config.discount * 100f));
        PromoPackConfig.TextureFile file = config.textureInfos.Count > 0 ? manager.CurrentPack.GetTextureFile(config.textureInfos[0].fileName) : null;
        m_image.gameObject.SetActive(config.showCustomImageInPopup && file != null);
        m_image.texture = file != null ? file.texture : null;
        m_timeLeft.text = manager.TimeLeft;
    }

    protected override void Update()
    {
        base.Update();
        if (IsOpened())
        {
            if (PromoPackManager.Instance.IsCurrentPackReady)
            {
                m_timeLeft.text = PromoPackManager.Instance.TimeLeft;
            }
            else
            {
                Close();
            }
        }
    }

    // The pack is sold in the shop, where it comes first while it lives.
    public void OnBuy()
    {
        Close(() => SingletonMonoBehaviour<PopupManager>.Instance.HudTop.OpenShop());
    }
}
