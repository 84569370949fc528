/*
 * Places a friend's avatar at one of three slots on a selectable level and hands the friend to its
 * sprite.
 */
using UnityEngine;

public class NewAvatarFriend : MonoBehaviour
{
	/// <summary>
	/// The numeric value indexes the level's FriendAvatarTransforms: Front 0, Middle 1, Back 2.
	/// </summary>
	public enum AvatarPosition
	{
		Front,
		Middle,
		Back
	}

	[SerializeField]
	private AvatarSprite m_avatarSprite;

	private SocialFriend m_socialFriend;

	private int m_mapPosition;

	private AvatarPosition m_avatarPosition;

	public SocialFriend SocialFriend
	{
		get
		{
			return m_socialFriend;
		}
	}

	public void SetData(SocialFriend socialFriend, int mapPosition, AvatarPosition avatarPosition)
	{
		m_mapPosition = mapPosition;
		m_avatarPosition = avatarPosition;
		MoveToLevel();
		m_socialFriend = socialFriend;
		m_avatarSprite.SetSocialFriend(socialFriend);
	}

	/// <summary>
	/// Moves the avatar without changing the friend or sprite already set.
	/// </summary>
	public void SetData(int mapPosition, AvatarPosition avatarPosition)
	{
		m_mapPosition = mapPosition;
		m_avatarPosition = avatarPosition;
		MoveToLevel();
	}

	private void MoveToLevel()
	{
		// Out-of-range positions snap to the first or last selectable level.
		int num = Mathf.Clamp(m_mapPosition, 0, SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels.Count - 1);
		Transform transform = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels[num].FriendAvatarTransforms[(int)m_avatarPosition];
		base.gameObject.transform.position = transform.position;
		base.gameObject.transform.rotation = Quaternion.Euler(300f, transform.rotation.eulerAngles.y + 180f, 0f);
	}
}
