using UnityEngine;
using UnityEngine.UI;
using System;

//скрипт элемента друга запроса на сердечко
public class HeartRequestItem : MonoBehaviour
{
	//фрейм аватара + параметры друга
	[SerializeField]
	private AvatarSprite m_avatarSprite;
	[SerializeField]
	private Text m_name;
	[SerializeField]
	private Toggle m_toggle;
	//соц фрейм друга, 
	private SocialFriend m_socialFriend;
	//метод выполнения, выбор
	private Action m_onSelected;
	//метод отмены
	private Action m_onUnselected;
	//конструктор данных друга
	public void SetData(SocialFriend socialFriend, Action onSelected, Action onUnselected)
	{
		m_socialFriend = socialFriend;
		m_onSelected = onSelected;
		m_onUnselected = onUnselected;

		m_toggle.isOn = true;

		UpdateView();
	}
	//выбранное сердечко из списка
	public string GetSocialId()
	{
		return m_socialFriend.SocialId;
	}
	//получение от тоггла статуса выбранного сердечка
	public bool IsSelected()
	{
		return m_toggle.isOn;
	}
	public void Select()
	{
		m_toggle.isOn = true;
	}
	//проверить отмену сердечка
	public void Unselect()
	{
		m_toggle.isOn = false;
	}
	//обновить просмотр
	private void UpdateView()
	{
		m_avatarSprite.SetSocialFriend(m_socialFriend);
		m_name.text = m_socialFriend.Name;
	}
	//проверка тоггла выбора сердечка
	public void OnToggleChanged()
	{
		if (m_toggle.isOn && m_onSelected != null)
		{
			m_onSelected();
		}
		if (!m_toggle.isOn && m_onUnselected != null)
		{
			m_onUnselected();
		}
	}
}
