/*
 * Shows a combo badge when a link is created during an active combo, adds each burned group's
 * combo bonus to a running total shown as "+N", and hides the badge 1.5 s later or when the turn
 * ends. m_bonusScore is the state these handlers share: burn events add to it, and Hide and Reset
 * set it back to zero. With m_isSmallGemsEnabled off, each group's bonus is credited to
 * LevelManager as soon as it is earned, and Hide only fades the badge out. With it on, crediting
 * waits until Hide turns the total into a row of small gem sprites that fly to the star bar and
 * add the whole sum when they arrive.
 */
using UnityEngine;
using System;

///ВИДЖЕТ АНИМАЦИИ
public class ComboPanel : MonoBehaviour
{
	//Параметры скорости передвижения, скорости отображения бонусных очков
    [Header("Animation")]
	[SerializeField]
    private LeanTweenType m_tweenType = LeanTweenType.easeOutBounce;
	[SerializeField]
    private float m_tweenTime = 0.8f;
	//расстояние между мини гемками в комбо
    [SerializeField]
    private float m_smallGemsGapX = 0.5f;
    [SerializeField]
    private float m_smallGemsGapY = 0.6f;
    //уменьшает колилчесвто мелких гемок при комбо
    [SerializeField]
    private int m_smallGemsMaxCount = 17;
    /// <summary>
    /// Shapes the short upward jump of the bonus number on every burned group.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_numbersJumpCurve; //кривые
    [SerializeField]
    private float m_numbersJumpHeight = 0.12f;
    [SerializeField]
    private float m_numbersJumpTime = 0.15f;

    /// <summary>
    /// Chooses between the two ways Hide finishes and also decides when bonus score is credited.
    /// </summary>
    [SerializeField]
    private bool m_isSmallGemsEnabled;//дополнительные мелкие гемки при комбо


	[Header("References")]//ссылка на шрифт быстроты игры
    [SerializeField]
    private SpriteRenderer m_comboText;
	//ссылка на анимацию скорости
    [SerializeField]
    private Animator m_comboTextFlashEffect;
    //ссылка на видоизменяющийся текст бонусов
    [SerializeField]
    private SpriteFontNumber m_comboNumber;
    //ссылка на картинку маску, позади анимации
    [SerializeField]
    private SpriteRenderer m_mask;
    //ссылка эффект гемок отлетающих
    [SerializeField]
    private GameObject m_smallGems;
    //ссылка на эффект при получении комбо скрор 
    [SerializeField]
    private ParticleSystem m_comboScoreExposion;
	//набор спрайтов мелких гемок
    [SerializeField]
    private Sprite[] m_smallGemSprites;
   //набор спрайтов значка на анимации экран скорости
    [SerializeField]
    private Sprite[] m_comboTextSprites;
    //наборы звуков для разных значений комбо
    [SerializeField]
    private AudioSource[] m_comboTextSounds;

    //дебаг поля
    [Header("Test and Debug")]
    [SerializeField]
    private bool m_showTestPanel;
    [SerializeField]
    private int m_debugCount;

    /// <summary>
    /// The text's position as placed in the scene, stored in Awake; Show starts the text at the
    /// panel's own position and tweens it back to here.
    /// </summary>
    private Vector3 m_textTargetPosition;
    //видоизменяющееся после комбо поле бонусов
    private int m_bonusScore;
	//Инициализация анимации гемб 
    void Awake ()
	{

        // This must be read before any Show call moves the text, otherwise the target would become
        // the panel position.
        m_textTargetPosition = m_comboText.transform.position;
        //отключение параметров гемок мелких
		m_comboText.gameObject.SetActive(false);
		m_mask.gameObject.SetActive(false);
		m_smallGems.SetActive(false);
    }
    //ресет значений
	public void Reset()//скрывает гемы, маску  и обнуляет счет комбо
    {
        m_comboText.gameObject.SetActive(false);
        m_mask.gameObject.SetActive(false);    
        m_smallGems.SetActive(false);
	    m_bonusScore = 0;
    }
	//подключение метода реста игрового поля
    void Start ()
    {
	    // The same Reset that callers can invoke directly also runs on every level reset.
	    EventManager.Connect(Events.LevelReset, Reset);
	    //подключение, отслеживание метода
		EventManager.Connect<BurnItemsGroupEvent>(this.OnBurnItemsGroup);
	    EventManager.Connect<LinkCreatedEvent>(this.OnLinkCreated);
        EventManager.Connect(Events.LevelTurnEnd, this.Hide);  
    }

	//отключение трекера
    void OnDestroy()
    {
	    EventManager.Disconnect<BurnItemsGroupEvent>(this.OnBurnItemsGroup);
	    EventManager.Disconnect<LinkCreatedEvent>(this.OnLinkCreated);
        EventManager.Disconnect(Events.LevelTurnEnd, this.Hide);
	    EventManager.Disconnect(Events.LevelReset, Reset);
    }
	
	//создана связь, показать комбо
    void OnLinkCreated(LinkCreatedEvent eventData)
    {
        Show(false);
    }
	//время уничтожения набора предметов
    void OnBurnItemsGroup(BurnItemsGroupEvent eventData)
    {
	    // Bonus is only earned while a combo is running; with a combo index of 0 the burned group
	    // adds nothing.
	    if(LevelManager.Instance.ComboIndex > 0)
	    {	    
			int groupComboBonus = LevelManager.Instance.GetGroupComboBonusScore(eventData.groupScore);
			m_bonusScore += groupComboBonus;
			

			m_comboScoreExposion.Play();

			// The jump target is the number's current local y plus m_numbersJumpHeight, and
			// m_numbersJumpCurve shapes the motion.
			LeanTween.moveLocalY(m_comboNumber.gameObject, m_comboNumber.transform.localPosition.y + m_numbersJumpHeight, m_numbersJumpTime).setEase(m_numbersJumpCurve);
			m_comboNumber.SetText("+" + m_bonusScore);

			// When small gems are off, each group's bonus is credited right away. When they are
			// on, it stays in m_bonusScore until StartSmallGemsFlying credits the total.
			if(!m_isSmallGemsEnabled)
			{
				LevelManager.Instance.AddBonusScore(groupComboBonus);
			}
        }
    }
	//активация информации о скорости и комбо
    void Show(bool isDebug = false)
    {
        int comboIndex = LevelManager.Instance.ComboIndex;
        // isDebug skips the combo check so that the OnGUI test button can show the badge outside a
        // combo.
        if (isDebug || comboIndex > 0)
        {
            // Only a link made while the badge is hidden starts the animation; links made while it
            // is showing change neither the sprite nor the timer.
            if (!m_comboText.gameObject.activeSelf)
            {
                // Combo 1 uses sprite 0. With 4 sprites, combo 10 is clamped to sprite 3.
                int comboIndexClamped = Mathf.Clamp(comboIndex - 1, 0, m_comboTextSprites.Length - 1);
                m_comboText.transform.position = transform.position;
                m_comboText.sprite = m_comboTextSprites[comboIndexClamped];
                m_comboNumber.ResetAlpha();
                m_comboText.color = Color.white;
                m_comboText.gameObject.SetActive(true);

                LeanTween.move(m_comboText.gameObject, m_textTargetPosition, m_tweenTime)
                         .setEase(m_tweenType)
                         .setOnComplete( () => m_comboTextFlashEffect.SetTrigger("PlayEffect"));
                
                Fabric.EventManager.Instance.PostEvent("Play/UI/ComboText/Next", Fabric.EventAction.AdvanceSequence);

                m_comboNumber.SetText(string.Empty);
                // Hide is queued for 1.5 s later whether or not the turn has ended by then.
                LeanTween.delayedCall(1.5f, Hide);
            }
        }
    }
	//скрыть скорость
    void Hide()
    {
        if (m_comboText.gameObject.activeSelf)
        {
            if (m_isSmallGemsEnabled)
            {
                m_smallGems.SetActive(false);
                
				// Two gems plus one for each minimum combo bonus in the total; for example, a
				// total of 50 with a minimum of 10 gives 7.
				int smallGemsCount = 2 + m_bonusScore / LevelManager.Instance.GetMinComboBonusScore();
	            // In the editor only, an m_debugCount of 3 or more replaces the computed count.
	            if(m_debugCount >= 3 && Application.isEditor)
	            {
	            	smallGemsCount = m_debugCount;
	            }
	            // The count is made odd, for example 8 becomes 9. The cap then applies, and the
	            // count is made odd again, so with an even cap such as 16 the final count is 17.
	            if((smallGemsCount & 1) == 0)
	            {
	            	smallGemsCount++;
	            }
	            
	            if(smallGemsCount > m_smallGemsMaxCount)
	            {
	            	smallGemsCount = m_smallGemsMaxCount;
	            }
	            if((smallGemsCount & 1) == 0)
	            {
	            	smallGemsCount++;
	            }

                CreateSmallGems(smallGemsCount);

                // The total is copied before it is zeroed because the flight callback runs later,
                // while new combo bonus may already be adding to the fresh total.
                int bonusScore = m_bonusScore;
                m_bonusScore = 0;
				
                m_mask.gameObject.SetActive(true);
                // m_mask stays active until OnMaskFlashComplete or Reset hides it.
                GetComponent<Animator>().SetTrigger("Flash");
                
				Fabric.EventManager.Instance.PostEvent("Stop/UI/ComboText/Reset", Fabric.EventAction.ResetSequence);
                Fabric.EventManager.Instance.PostEvent("Play/UI/ComboText/FlashOut", Fabric.EventAction.PlaySound);

                float appearTime = 0.15f;
                // After 0.15 s the badge text is swapped for the gem row. The 0.3 s value passed
                // below is the delay before the gems start flying.
                LeanTween.delayedCall(appearTime, () =>
                {
                    m_comboText.gameObject.SetActive(false);
                    m_smallGems.SetActive(true);

                    float disappearTime = 0.3f;
                    StartSmallGemsFlying(bonusScore, disappearTime, () => 
                    { });
                });
            }
            else
            {
                // The bonus was already credited group by group in this branch, so here it is only
                // cleared.
                m_comboNumber.Alpha(0f, 0.3f, null);
                LeanTween.alpha(m_comboText.gameObject, 0f, 0.3f).setEase(LeanTweenType.linear).setOnComplete(() =>
                {
                    m_comboText.gameObject.SetActive(false);
                });
                
                m_bonusScore = 0;
            }
        }
    }

    public void OnMaskFlashComplete()
    {
		m_mask.gameObject.SetActive(false);
    }

    void CreateSmallGems(int count)
    {
        // Centres the row on x = 0; for example, 5 gems with a 0.5 gap sit at -1, -0.5, 0, 0.5 and
        // 1.
        float startX = -(count - 1) * m_smallGemsGapX * 0.5f;
        for (int i = 0; i < count; i++)
        {
            // Each gem is a new child of m_smallGems; the alpha tween in StartSmallGemsFlying
            // destroys it once the flight ends.
            GameObject newGem = new GameObject("SmallGem" + i, typeof(SpriteRenderer));
            newGem.layer = LayerMask.NameToLayer("HUD");
            SpriteRenderer newGemSprite = newGem.GetComponent<SpriteRenderer>();
            newGemSprite.sprite = m_smallGemSprites[UnityEngine.Random.Range(0, m_smallGemSprites.Length)];
            newGem.transform.parent = m_smallGems.transform;
            newGem.transform.localPosition = Vector3.right * startX;
            // Odd-indexed gems are raised by m_smallGemsGapY, which makes the row zigzag.
            if ((i & 1) != 0)
            {
                float translateY = m_smallGemsGapY;
                newGem.transform.localPosition += Vector3.up * translateY;
            }
            newGem.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.7f, 1.3f);
            startX += m_smallGemsGapX;
        }
    }

    void StartSmallGemsFlying(int bonusScore, float delay, System.Action onComplete)
    {
        Vector3 targetPosition = LevelManager.Instance.Starbar.BurnedItemsTargetPosition;
        SpriteRenderer[] gems = m_smallGems.GetComponentsInChildren<SpriteRenderer>();
        // Sorting by x makes the staggered start run from left to right.
        Array.Sort(gems, (a, b) => a.transform.localPosition.x.CompareTo(b.transform.localPosition.x));

        float gemFlyingTime = 0.5f;
        float gemStartTimeOffset = 0.015f;
        for(int i = 0; i < gems.Length; ++i)
        {
            SpriteRenderer gem = gems[i];
            
            // Determine feeding gems path
            Vector3 delta = targetPosition - gem.transform.position;
            // The two middle path points sit to the left of the gem by its horizontal distance to
            // the target, and one of them is also raised by half the vertical distance. For a gem
            // at (0,0) and a target at (2,4), the path is (0,0), (-2,2), (-2,0), (2,4).
            Vector3 fixHorizontalMove = Vector3.left * Mathf.Abs(delta.x);
            Vector3 fixVerticalMove = Vector3.left * Mathf.Abs(delta.x) + Vector3.up * (Mathf.Abs(delta.y) * 0.5f);
            Vector3[] path = new[]
            {
                gem.transform.position, 
                gem.transform.position + fixVerticalMove,
                gem.transform.position + fixHorizontalMove,
                targetPosition
            };

            // Gem i starts after delay + 0.015·i; with a delay of 0.3, gem 4 starts at 0.36 s.
            LeanTween.move(gem.gameObject, path, gemFlyingTime)
                .setEase(LeanTweenType.easeInCubic)
                .setDelay(gemStartTimeOffset * i + delay);

            LeanTween.alpha(gem.gameObject, 0f, gemFlyingTime)
                .setEase(LeanTweenType.easeInCubic)
                .setDelay(gemStartTimeOffset * i + delay)
                .setOnComplete(() => GameObject.Destroy(gem.gameObject));
        }

        // The bonus is credited as soon as the first gem arrives, not the last.
        LeanTween.delayedCall(gemFlyingTime + delay, () =>
        {
            LevelManager.Instance.AddBonusScore(bonusScore);

			Fabric.EventManager.Instance.PostEvent("Play/UI/BonusText/Appear", Fabric.EventAction.PlaySound);
        });

        // Fires when the last gem finishes; with 17 gems that is 0.5 + 0.3 + 16·0.015 = 1.04 s.
        LeanTween.delayedCall(gemFlyingTime + delay + (gems.Length - 1) * gemStartTimeOffset, onComplete);
    }

    void OnGUI()
    {
        // Shows a test button in the top-left corner that shows the badge and hides it 1 s later.
        if (m_showTestPanel && GUI.Button(new Rect(0, 0, 100, 40), "ComboPanel"))
        {
            Show(true);
            LeanTween.delayedCall(1.0f, Hide);
        }
    }
}
