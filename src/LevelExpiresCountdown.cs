using System;
using UnityEngine;

public class LevelExpiresCountdown : MonoBehaviour
{
    private int m_levelNumber;

    public void UpdateModel(int levelNumber)
    {
        m_levelNumber = levelNumber;
    }

    public void StartCountdown()
    {
        throw new NotImplementedException();
    }
}
