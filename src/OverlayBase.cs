using System;
using UnityEngine;

public class OverlayBase : MonoBehaviour
{
    public virtual void Show(bool force)
    {
        throw new NotImplementedException();
    }

    public virtual void Hide(Action onHidden = null)
    {
        throw new NotImplementedException();
    }

    public virtual void UpdateModel(int levelIndex)
    {
        throw new NotImplementedException();
    }
}
