/*
 * Plays a text-and-spark popup above the grid when a full-hand or small full-hand move event
 * arrives and diamonds are allowed, then turns the spark into one flying diamond. The isSmall flag
 * picks the text sprite, the flying prefab and the DiamondType. Reset places the panel at the top
 * centre of the grid in HUD space and cancels running tweens. Start must assign m_grid before it
 * calls Reset, because Reset reads the grid size. Level reset runs Reset again.
 */
using UnityEngine;

///ВИДЖЕТ анимации полного шага
public class FullHandMovePanel : MonoBehaviour
{
	//Ссылки
    [Header("References")]
	[SerializeField]
	private GameObject m_text;
	[SerializeField]
	private SpriteRenderer m_spark;
    //спрайт эффекта в анимации
	[SerializeField]
	private GameObject m_flyingSparkPrefab;
    //звуковой набор анимации
	[SerializeField]
	private AudioSource m_mainSfx;
    //спрайт анимации
	[SerializeField]
	private Sprite m_fullHandTextSprite;

    //поля анимации для малого хода
	[Header("Small")]
	[SerializeField]
	private Sprite m_smallFullHandTextSprite;
	[SerializeField]
	private GameObject m_smallFlyingSparkPrefab;

	/// <summary>
	/// Assigned in Start from LevelManager and read by Reset on every level reset.
	/// </summary>
	private LevelGrid m_grid;

    //параметры анимации, скорость
    [Header("Animation")]
    [SerializeField]
    private float m_appearTime = 0.75f;
    [SerializeField]
    private float m_disappearTime = 1.25f;
    [SerializeField]
    private float m_appearTextOffsetY = 0.75f;
	//скрытие текста
	void Awake()
    {
	    m_text.SetActive(false);
    }
	//закрытие текста и анимации
    void Reset()
    {
	    // Grid origin plus half the grid width and the full grid height; for example, an 8×10 grid
	    // with a cell size of 1 gives an offset of (4, 10).
	    Vector3 worldPos = m_grid.transform.position + Vector3.right * m_grid.Width * m_grid.CellSize * 0.5f + Vector3.up * m_grid.Height * m_grid.CellSize;
        transform.position = LevelCameras.WorldFromMainToHudPoint(worldPos);
        // Cancelling tweens on gameObject also drops the spark flight that
        // ShowFullHandMoveAnimation queued on it.
        LeanTween.cancel(gameObject);
        LeanTween.cancel(m_text);
        LeanTween.cancel(m_spark.gameObject);
        m_spark.transform.localScale = Vector3.zero;
        m_text.SetActive(false);
    }
	//создание, трекинг событий и вызов метода старта анимации
    void Start ()
    {      
        m_grid = LevelManager.Instance.Grid;
        Reset();
        EventManager.Connect(Events.FullHandMove, OnFullHandMove);
        EventManager.Connect(Events.SmallFullHandMove, OnSmallFullHandMove);  
        EventManager.Connect(Events.LevelReset, Reset);
    }
	//отключение события
    void OnDestroy()
    {
        EventManager.Disconnect(Events.FullHandMove, OnFullHandMove);
        EventManager.Disconnect(Events.SmallFullHandMove, OnSmallFullHandMove);
        EventManager.Disconnect(Events.LevelReset, Reset);
    }
	//запуск анимации слабого хода
    void OnSmallFullHandMove()
    {
        ShowFullHandMoveAnimation(true);
    }
	//запуск анимации полного шага
    void OnFullHandMove()
    {
        ShowFullHandMoveAnimation(false);
    }

	//ПОКАЗ АНИМАЦИИ ПОЛНОГО ХОДА

    void ShowFullHandMoveAnimation(bool isSmall)
    {
	    if(GameManager.Instance.IsDiamondsAllowed())
	    {
	        m_text.GetComponent<SpriteRenderer>().sprite = isSmall ? m_smallFullHandTextSprite : m_fullHandTextSprite;
	        m_text.SetActive(true);

	        // The text rises from local y 0 to m_appearTextOffsetY while fading in. It then fades
	        // out once m_appearTime has passed, so with the defaults it is visible for 2 s.
	        LeanTween.moveLocalY(m_text, m_appearTextOffsetY, m_appearTime).setFrom(Vector3.zero).setEase(LeanTweenType.easeInOutCubic);
	        LeanTween.alpha(m_text, 1.0f, m_appearTime).setFrom(Vector3.zero).setEase(LeanTweenType.easeInOutCubic);
	        LeanTween.alpha(m_text, 0.0f, m_disappearTime).setEase(LeanTweenType.easeInOutCubic).setDelay(m_appearTime);
	        
	        m_spark.enabled = true;
	        LeanTween.alpha(m_spark.gameObject, 1.0f, m_appearTime).setFrom(Vector3.zero).setEase(LeanTweenType.easeInOutCubic);
	        // The spark grows from zero to full size over 1 s each time the popup plays.
	        m_spark.transform.localScale = Vector3.zero;
	        LeanTween.scale(m_spark.gameObject, Vector3.one, 1.0f).setEase(LeanTweenType.easeInOutBack);

	        // The spark flies halfway through the fade-out, at 0.75 + 0.625 = 1.375 s with the
	        // defaults.
	        LeanTween.delayedCall(gameObject, m_appearTime + m_disappearTime * 0.5f, () =>
	        {
	            FlyingSpark(isSmall);
	        });

	        Fabric.EventManager.Instance.PostEvent("Play/UI/FullHand/Appear", Fabric.EventAction.PlaySound);
    	}
	}
	//вызов анимации с ровном шагом, т.е. перелет пламени
    void FlyingSpark(bool isSmall)
    {
        // The static spark is hidden as its flying copy is created.
        m_spark.enabled = false;
        // The spark's HUD position is mapped back into main-camera world space so that the diamond
        // starts where the spark was.
        Vector3 targetPos = LevelCameras.WorldFromHudToMainPoint(m_spark.transform.position);
        targetPos.z = -3.0f; // Local grid z position
        SmartMoveMark.GenerateDiamondAnimations(1, isSmall ? m_smallFlyingSparkPrefab : m_flyingSparkPrefab, targetPos, isSmall ? DiamondType.SmallFullHand : DiamondType.White);
    }
}
