using System;
using UnityEngine;

public class AvatarSprite : MonoBehaviour
{
    public void SetPlayersAvatar()
    {
        throw new NotImplementedException();
    }

    public void SetSocialFriend(SocialFriend friend)
    {
        throw new NotImplementedException();
    }

    public void Reset()
    {
        throw new NotImplementedException();
    }
}
