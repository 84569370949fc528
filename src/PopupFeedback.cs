/*
 * Feedback popup: sending marks the app rater as shown, sends the text and closes, while
 * postponing records a postponement instead; the send button is enabled only while the text is not
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFeedback : PopupBase
{
	// 
	// serialize fields
	//

	[SerializeField]
	private Button m_buttonSend;
	[SerializeField]
	private Text m_textFeedback;

	//
	// public
	//

	public void OnSend()
	{
		SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.SetAppRaterShown();
		GameClient.Instance.SendFeedback(m_textFeedback.text);
		Close();
	}

	public void OnInputValueChanged()
	{
		m_buttonSend.interactable = !string.IsNullOrEmpty(m_textFeedback.text);
	}

	public void OnPostpone()
	{
		SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.PostponeAppRater();
		Close();
	}
}
