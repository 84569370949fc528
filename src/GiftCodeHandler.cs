using System;

public class GiftCodeHandler : SingletonMonoBehaviour<GiftCodeHandler, SingletonPolicyDontDestroy>
{
    public int CodeType { get; private set; }

    public bool HasToShowGiftCodeDialog(int levelIndex)
    {
        throw new NotImplementedException();
    }

    public bool ShouldShowSettingsClaimButton()
    {
        throw new NotImplementedException();
    }
}
