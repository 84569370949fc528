/*
 * Shows the popup for a newly unlocked episode. UpdateModel stores the episode index, and
 * UpdateView uses it to pick the localized title and description, build a sprite from that
 * episode's background texture, and tint the background and overlays. When the popup closes, the
 * texture is released. The tweet button posts a message with the episode's postcard and stays
 * disabled until the tweet finishes, is canceled or fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupEpisodeUnlocked : PopupBase
{

	//
	// SerializeFields
	//

	[SerializeField]
	private Text m_title;

	[SerializeField]
	private Text m_description;

	[SerializeField]
	private Image m_image;

	[SerializeField]
	private Image m_background;

	[SerializeField]
	private Image m_overlayLeft;

	[SerializeField]
	private Image m_overlayRight;

	/// <summary>
	/// Indexed by episode index, so it needs one entry for each episode shown.
	/// </summary>
	[SerializeField]
	private List<Color> m_backgroundColors = new List<Color>();

	[SerializeField]
	private GameObject m_twitterButton;

	//
	// properties
	//

	private int m_episodeIndex;
	//
	// public
	//

	public void UpdateModel(int episodeIndex)
	{
		m_episodeIndex = episodeIndex;
	}

	protected override void UpdateView()
	{
		base.UpdateView();

		string titleTid = string.Empty;
		string descriptionTid = string.Empty;

		// Indices 0 to 4 have text ids; any other index leaves both ids empty.
		switch (m_episodeIndex)
		{
			case 0:
				titleTid = "TID_TITLE_BARCELONA";
				descriptionTid = "TID_NEW_WORLD_BARCELONA";
				break;

			case 1:
				titleTid = "TID_TITLE_TAJ_MAHAL";
				descriptionTid = "TID_NEW_WORLD_TAJ_MAHAL";
				break;

			case 2:
				titleTid = "TID_TITLE_ELDORADO";
				descriptionTid = "TID_NEW_WORLD_ELDORADO";
				break;

			case 3:
				titleTid = "TID_MIAMI";
				descriptionTid = "TID_NEW_WORLD_MIAMI";
				break;

			case 4:
				titleTid = "TID_NORTHERN_LIGHTS";
				descriptionTid = "TID_NEW_WORLD_NORTHERN_LIGHTS";
				break;

			default:
				break;
		}

		m_title.text = SingletonMonoBehaviour<Localizer>.Instance.Resolve(titleTid).translation;
		m_description.text = SingletonMonoBehaviour<Localizer>.Instance.Resolve(descriptionTid).translation;

		Texture2D texture = PuzzleData.Instance.GetBackgroundTexture(m_episodeIndex);
		// The sprite has its pivot at the bottom centre and uses 204.8 pixels per unit.
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0), 102.4f * 2);
		sprite.name = texture.name;
		m_image.sprite = sprite;

		m_background.color = m_backgroundColors[m_episodeIndex];
		m_overlayLeft.color = m_backgroundColors[m_episodeIndex];
		m_overlayRight.color = m_backgroundColors[m_episodeIndex];

		Button twitterButton = m_twitterButton.GetComponent<Button>();
		twitterButton.interactable = true;
	}

	protected override void OnEnterClosed(FSM.State state)
	{
		base.OnEnterClosed(state);

		// The sprite is detached before its texture is unloaded, so the image no longer refers to
		// that texture.
		if (m_image.sprite != null)
		{
			Texture2D oldTexture = m_image.sprite.texture;
			m_image.sprite = null;
			Resources.UnloadAsset(oldTexture);
		}
	}

	private string GetInitialTweetText(int episodeIndex)
	{
		return "Initial message, replace me!";
	}

	public void Tweet()
	{
		Button button = m_twitterButton.GetComponent<Button>();
		// The button is enabled again by each of the three callbacks.
		button.interactable = false;

		SingletonMonoBehaviour<TwitterManager, SingletonPolicyDontDestroy>.Instance.TweetIfAllowed(GetInitialTweetText(m_episodeIndex), PuzzleData.Instance.GetEpisodePostcardName(m_episodeIndex),
			() =>
			{
				// onFinished
				GameAnalytics.TwitterEpisodeUnlocked("finished");
				button.interactable = true;
			},
			() =>
			{
				// onCanceled
				GameAnalytics.TwitterEpisodeUnlocked("canceled");
				button.interactable = true;
			},
			() =>
			{
				// onError
				button.interactable = true;
			});
	}
}
