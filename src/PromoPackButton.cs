using System;
using UnityEngine;

public class PromoPackButton : MonoBehaviour
{
    public void Refresh()
    {
        throw new NotImplementedException();
    }
}
