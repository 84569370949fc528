using System;
using UnityEngine;

public class MuteButton : MonoBehaviour
{
    public void Refresh()
    {
        throw new NotImplementedException();
    }
}
