using System.IO;
using UnityEngine;
using UnityEngine.UI;

// A player's picture on an avatar, message or star-track item: the social picture where it is a local file, the default one otherwise.
public class AvatarSprite : MonoBehaviour
{
    [SerializeField]
    private Sprite m_defaultSprite = null;

    public void SetPlayersAvatar()
    {
        SocialFriends social = SingletonMonoBehaviour<SocialFriends>.Instance;
        string id = social.CurrentUserId();
        SetSocialFriend(social.AllFriends == null ? null : social.AllFriends.Find(f => f.Id == id));
    }

    public void SetSocialFriend(SocialFriend friend)
    {
        string path = friend == null || friend.AvatarUrl == null ? null : friend.AvatarUrl.Replace("file://", "");
        if (path == null || !File.Exists(path))
        {
            Reset();
            return;
        }
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(path));
        Show(Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
    }

    public void Reset()
    {
        Show(m_defaultSprite);
    }

    private void Show(Sprite sprite)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = sprite;
        }
    }
}
