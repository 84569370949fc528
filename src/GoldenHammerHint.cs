using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//скрипт анимации кнопки молотока
public class GoldenHammerHint : MonoBehaviour
{
	[SerializeField]
	private GameObject m_view;//вид кнопки
	[SerializeField]
	private SpriteFontText m_counterText;//счетчик

	private BoosterBase m_booster;// предметный бустер-молоток
	//рестарт трансформа
	private Vector3 m_initViewScale;
	[SerializeField]
	private float m_tweenTime = 1f;
	private PuzzleData.BoosterId m_boosterId = PuzzleData.BoosterId.GoldenHammer;//Бустер ид
	//рабочий ли молоток левела
	public bool IsVisble{ get { return m_isVisible; } }
	//видимость рендера
	private bool m_isVisible;
	private bool m_isStarted;//в игре уже
	private MirrorChallenge m_mirrorChallenge; //трекинг челленджей
	private TreasureboxChallenge m_treasureboxChallenge;
	//множество рендеров объекта
	private List<SpriteRenderer> m_spriteRenderers = new List<SpriteRenderer>();
	//трекинг хода предыдущего
	private int m_lastShownTurnIndex = -1;
	//Строка x
	private int m_row = -1;
	//ссылка высоты молотка
	public int Row{ get { return m_row; } }
	//позиция в начале левела
	private Vector3 m_initPos;

	//при включении скрипта
	void OnEnable ()
	{
		StartCoroutine(UpdateBoosterButton());//подключение обновления бустера
	}
	//Настройка скрипта молотка
	void Start ()
	{
		//стартовая энерация, позиция в старте
		m_initViewScale = m_view.transform.localScale;
		m_initPos = transform.position;

		//получить все рендер-спрайты включая значок молотка
		m_view.GetComponentsInChildren(true, m_spriteRenderers);
		//подключить челленджи
		m_mirrorChallenge = LevelManager.Instance.GetComponent<MirrorChallenge>();
		m_treasureboxChallenge = LevelManager.Instance.GetComponent<TreasureboxChallenge>();

		m_booster = LevelManager.Instance.GetBoosterInChildren(m_boosterId);
		//отображении рендера
		m_isVisible = false;
		SetVisible(m_isVisible, true);
		//обновление счетчика
		UpdateCounter(new BoosterCountUpdatedEvent() {m_boosterId = m_boosterId, m_count = Inventory.Instance.GetBoostersCount(m_boosterId) });
		//подключить события счетчика, сброса левела
		EventManager.Connect<BoosterCountUpdatedEvent>(this.UpdateCounter);
		EventManager.Connect(Events.LevelReset, this.OnLevelReset);
		//игра запущена
		m_isStarted = true;
	}
	//отключить работу
	void OnDestroy ()
	{
		EventManager.Disconnect(Events.LevelReset, this.OnLevelReset);
		EventManager.Disconnect<BoosterCountUpdatedEvent>(this.UpdateCounter);
	}
    //Ресет всех значений при перезагрузке
	private void OnLevelReset ()
	{
		transform.position = m_initPos;
		m_isVisible = false;
		SetVisible(m_isVisible, true);
		m_lastShownTurnIndex = -1;
		m_row = -1;
	}
	//обновление бустера, видимость молотка по показаниям
	private IEnumerator UpdateBoosterButton ()
	{
		while (!m_isStarted)
		{
			yield return null;
		}

		while (true)
		{
			SetVisible(CanShowHint());

			yield return new WaitForSeconds(0.2f);
		}
	}
	//Игра запущена, можно использовать молоток
	public bool CanShowHint ()
	{
		return m_booster && m_booster.IsBoosterAllowedForLevel() && m_booster.CanUseBooster() && (!m_mirrorChallenge.IsCompleted || !m_treasureboxChallenge.IsCompleted) && LevelManager.Instance.TurnsLeft == 1 && (m_lastShownTurnIndex < 0 || LevelManager.Instance.TurnIndex == m_lastShownTurnIndex);
	}
	//обновление значения счетчика
	void UpdateCounter(BoosterCountUpdatedEvent data)
	{
		if (data.m_boosterId == m_boosterId)
		{
			m_counterText.Text = data.m_count > 0 ? data.m_count.ToString() : "+";
		}
	}
	//при нажатии на молоток, - анимация увеличенное, звуковой эффект
	void OnMouseDown ()
	{
		if (m_isVisible)
		{
			LeanTween.scale(m_view, m_initViewScale * 1.2f, 0.1f).setUseEstimatedTime(true);
		}
	}
	//выполнение нажатия кнопки
	void OnClick ()
	{
		if (m_isVisible)
		{
			//выбирается по Id верхнего молотка(всегда), активация молотка
			LevelManager.Instance.UseBooster(m_boosterId, true);
			//скрытие анимации, статус использован
			SetVisible(false);
			m_lastShownTurnIndex = 0;
		}
	}
	//кнопка отпущенна
	void OnMouseUp ()
	{
		LeanTween.scale(m_view, m_initViewScale, 0.1f).setOnComplete(OnClick).setUseEstimatedTime(true);
		if (m_isVisible)
		{
			Fabric.EventManager.Instance.PostEvent("Play/UI/Button/Click", Fabric.EventAction.PlaySound);
		}
	}
	//просмотр высоты подсветки в игре, выбирается верхушка обьекта, размещение молотка на высоте
	int GetTopItemRow<T> () where T : Component
	{
		LevelGrid grid = FindObjectOfType<LevelManager>().Grid;
		int topItemIndex = -1;
		int topItemIndexRow = -1;
		int countItems = grid.Count;
		for (int i = 0; i < countItems; i++)
		{
			if (grid[i].GetCellItem<T>() && grid[i].Row > topItemIndexRow)
			{
				topItemIndex = i;
				topItemIndexRow = grid[i].Row;
			}
		}
		return topItemIndex;
	}
	//метод видимости анимации и кнопки, и/или задания счетчика
	private void SetVisible(bool isVisible, bool force = false)
	{
		if (m_isVisible != isVisible || force)
		{
			if (isVisible)
			{
				//Y параметры, высота молотка
				int topItemIndex = LevelManager.Instance.ClearAllMirrors ? 
					GetTopItemRow<MirrorItem>() : GetTopItemRow<TreasureboxItem>();
				if (topItemIndex >= 0)
				{
					LevelGrid grid = LevelManager.Instance.Grid;
					m_row = grid[topItemIndex].Row;
					transform.position = LevelCameras.WorldFromMainToHudPoint(grid.GetCellCenter(topItemIndex + grid.Width));
				}
				//трекинг хода левела
				m_lastShownTurnIndex = LevelManager.Instance.TurnIndex;
				//позиция в начале и рестарт анимации появления
				m_view.transform.localPosition = Vector3.down;
				LeanTween.cancel(m_view.gameObject);
				LeanTween.moveLocal(m_view.gameObject, Vector3.zero, m_tweenTime).setEase(LeanTweenType.easeOutBack).setOnComplete((object _) =>
				{
					LeanTween.moveLocal(m_view.gameObject, Vector3.down * 0.05f, 0.75f).setRepeat(-1).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
				});
			}
			//задание значения альфы рендер спрайтов, включая молоток
			float targetAlpha = isVisible ? 1f : 0;
			m_isVisible = isVisible;
			GetComponent<BoxCollider2D>().enabled = m_isVisible;
			for (int i = 0; i < m_spriteRenderers.Count; ++i)
			{
				LeanTween.cancel(m_spriteRenderers[i].gameObject);
				LeanTween.alpha(m_spriteRenderers[i].gameObject, targetAlpha, m_tweenTime * Mathf.Abs(targetAlpha - m_spriteRenderers[i].color.a)).setEase(LeanTweenType.easeOutCubic);
			}
			//анимация счетчика
			LeanTween.cancel(m_counterText.gameObject);
			LeanTween.value(m_counterText.gameObject, delegate(float t)
			{
				Color fontColor = m_counterText.Color;
				fontColor.a = t;
				m_counterText.Color = fontColor;
			}, m_counterText.Color.a, targetAlpha, m_tweenTime * Mathf.Abs(targetAlpha - m_counterText.Color.a)).setEase(LeanTweenType.easeOutCubic);
		}
	}
}
