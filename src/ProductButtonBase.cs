using System;
using UnityEngine;

public class ProductButtonBase : MonoBehaviour
{
    public void Init(PaymentService.Product product)
    {
        throw new NotImplementedException();
    }

    public void Refresh()
    {
        throw new NotImplementedException();
    }
}
