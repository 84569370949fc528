using UnityEngine;

public class AvatarManager : SingletonMonoBehaviour<AvatarManager, SingletonPolicyBase>
{
    [SerializeField]
    private NewAvatarPlayer m_avatarPlayer = null;

    public NewAvatarPlayer AvatarPlayer { get { return m_avatarPlayer; } }
}
