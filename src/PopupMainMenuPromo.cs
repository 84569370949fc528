/*
 * Shows a main-menu promotional image delivered by the ads service. Awake registers a handler that
 * receives raw image bytes with a content type. PNG or JPEG data is decoded into a texture and
 * accepted only for this popup's placement, which marks the popup as ready. ShowAd opens the popup
 * and records an impression only when an image is ready, then clears the flag so each delivered
 * image is shown once. Closing destroys the texture. A click reports to the service and closes the
 * popup.
 */
using static Hatch;
using UnityEngine;
using UnityEngine.UI;

public class PopupMainMenuPromo : PopupBase 
{
    public static readonly string Placement = "MainMenuPopup";

    [SerializeField]
    private RawImage m_rawImage;
    [SerializeField]
    private GameObject m_bgFill;

    private bool m_isDataReady;

    protected override void Awake()
    {
        base.Awake();
        ServiceAds.SetRenderableReadyHandler(OnRenderableReadyData);
    }

    public bool ShowAd()
    {
        var result = false;

        // Returns false, and opens nothing, until a matching image has arrived.
        if (m_isDataReady)
        {
            Open();
            ServiceAds.TrackEvent(Placement, Ralriro.Ads.EventType.Impression);
            result = true;
            m_isDataReady = false;
        }

        return result;
    }

    protected override void OnExitClosing(FSM.State state)
    {
        base.OnExitClosing(state);

        UnloadTexture();
    }

    protected override void UpdateView()
    {
        base.UpdateView();

        if(m_rawImage.texture != null)
        {
            // Keeps the image proportions. For example, a 1024×512 texture sets the aspect ratio
            // to 2.0.
            m_rawImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)m_rawImage.texture.width / (float)m_rawImage.texture.height;
        }
    }

    private void UnloadTexture()
    {
        if (m_rawImage.texture != null)
        {
            // Runtime-created textures stay in memory until destroyed, so the old one is freed
            // before it is replaced or when the popup closes.
            Destroy(m_rawImage.texture);
            m_rawImage.texture = null;
        }
    }

    public void HandleAdClick()
    {
        ServiceAds.HandleClick(Placement);
        Close();
    }

    public bool OnRenderableReady(string placement, Texture2D texture)
    {
        // Images for other placements and null textures are rejected, leaving the current state
        // unchanged.
        if (!placement.Equals(Placement) || texture == null)
        {
            return false;
        }

        UnloadTexture();

        m_rawImage.texture = texture;
        m_isDataReady = true;

        return true;
    }

    public bool OnRenderableReadyData(string placement, string contentType, Ralriro.ByteList ralriroData)
    {
        byte[] data = new byte[ralriroData.Count];
        ralriroData.CopyTo(data);

        if (contentType.Equals("image/png") || contentType.Equals("image/jpeg") || contentType.Equals("image/jpg"))
        {
            // LoadImage resizes this 1×1 placeholder to the decoded image's real size.
            Texture2D bgImage = new Texture2D(1, 1, TextureFormat.RGBA32, false);

            if (bgImage.LoadImage(data))
            {
                return OnRenderableReady(placement, bgImage);
            }
        }
        // Other content types, and data that fails to decode, report false to the service.
        return false;
    }
}
