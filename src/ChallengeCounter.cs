using System;
using UnityEngine;

// The HUD counter of a challenge; has a child "Back" with a SpriteRenderer and an AvatarSprite.
public class ChallengeCounter : MonoBehaviour
{
    public void SetText(string text)
    {
        throw new NotImplementedException();
    }

    public void Show()
    {
        throw new NotImplementedException();
    }

    public void SetComplete()
    {
        throw new NotImplementedException();
    }
}
