/*
 * Sizes the highlight border to the height of the grid top on screen, and shows or hides the
 * border, the info panel back and the background dim as one group. Start turns the grid's top edge
 * plus m_topIndent into a screen position through the HUD camera, then into canvas reference
 * units.
 */
using UnityEngine;
using UnityEngine.UI;

//UI-VIDGET, РАБОТА В МЕНЕДЖЕРЕ ЛЕВЕЛОВ
//дополнительные баннера подсветки, сверху
[RequireComponent(typeof(CanvasScaler))]
public class GridHighlight : MonoBehaviour
{
	[SerializeField]
    private Image m_borderImage;
	[SerializeField]
    private Image m_topFillImage;
    [SerializeField]
    private Image m_leftFillImage;
    [SerializeField]
    private Image m_rightFillImage;

	[SerializeField]
    private Image m_infoBack;
    [SerializeField]
    private Image m_infoIcon;
    [SerializeField]
    private Text m_infoTitle;
    [SerializeField]
    private Text m_infoText;

    [SerializeField]
    private SpriteRenderer m_backgroundDim;

    //сдвиг координат(высоты) освещения
    [SerializeField]
    private float m_topIndent = 0.15f;

    //анимашка
    [Header("Animation")]
    [SerializeField]
    private float m_animTime = 0.35f;
    [SerializeField]
    private LeanTweenType m_animTween = LeanTweenType.easeInOutSine;
    [SerializeField, Range(0.0f, 1.0f)]
    private float m_targetAlpha = 0.5f;

    //опция из игры - показ режимов
    private bool m_isShown;

    void Start ( )
    {
        RectTransform borderRect = m_borderImage.transform as RectTransform;//корректирование размера баннера
        LevelGrid grid = LevelManager.Instance.Grid;//ссылка на уровни, камеры
        Camera hudCamera = LevelCameras.HudCamera;
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();

        // World point at the top edge of the grid, raised by m_topIndent.
        Vector3 worldPos = grid.transform.position + (grid.Height * grid.CellSize + m_topIndent) * Vector3.up;
        Vector3 hudWorldPos = LevelCameras.WorldFromMainToHudPoint(worldPos);
        Vector3 screenPos = hudCamera.WorldToScreenPoint(hudWorldPos);
        //вычисление видимости баннера
        float yScale = canvasScaler.referenceResolution.y * screenPos.y / hudCamera.pixelHeight;
        // Screen pixels are scaled into canvas reference units; for example, a reference height of
        // 1920, a screen y of 960 and a 1080-pixel camera give 1706.7.
        borderRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, yScale);
    }

    //ПОКАЗ РЕЖИМОВ ПРОЗРАЧНОСТИ, ДИСПЛЕЯ ПОДСВЕТКИ
    public void Show()
    {
        // The m_isShown check makes repeated Show or Hide calls do nothing until the state
        // changes.
        if (!m_isShown)
        {
            m_isShown = true;
            m_borderImage.gameObject.SetActive(true);
            m_infoBack.gameObject.SetActive(true);
            m_backgroundDim.gameObject.SetActive(true);
        }
    }

    //скрытие баннера
    public void Hide()
    {
        if (m_isShown)
        {
            m_isShown = false;
            m_borderImage.gameObject.SetActive(false);
            m_infoBack.gameObject.SetActive(false);
            m_backgroundDim.gameObject.SetActive(false);
        }
    }
} // GridHighlight
