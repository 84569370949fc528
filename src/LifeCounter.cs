using UnityEngine;
using UnityEngine.UI;

//СЧЕТЧИК ЖИЗНЕЙ НА КНОПКЕ СТАРТА1 (ПОКАЗ ЖИЗНЕЙ У ИГРОКА)
[RequireComponent(typeof(Text))]//скрипт не работает без текст-видо
public class LifeCounter: MonoBehaviour
{
	private Text m_text;
	
	void Start ()
	{
		m_text = this.GetComponent<Text>();//ссылка видо-текст
		m_text.text = Inventory.Instance.LivesCount.ToString();//обновление=визуал колва жизней
		EventManager.Connect<LivesUpdatedEvent>(OnLivesCountUpdated);//трекинг события жизней
	}//остановка трекинга
	void OnDestroy()
	{
		EventManager.Disconnect<LivesUpdatedEvent>(OnLivesCountUpdated);
	}
	//показ счета жизней
	void OnLivesCountUpdated(LivesUpdatedEvent e)
	{
		m_text.text = e.m_count.ToString();
	}
}
