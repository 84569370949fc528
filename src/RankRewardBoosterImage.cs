using System;
using UnityEngine;

public class RankRewardBoosterImage : MonoBehaviour
{
    public void PlayEffect()
    {
        throw new NotImplementedException();
    }

    public void IncreaseCounter()
    {
        throw new NotImplementedException();
    }
}
