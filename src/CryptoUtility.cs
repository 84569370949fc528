using System;

public class CryptoUtility
{
    private readonly string m_key;

    public CryptoUtility(string key)
    {
        m_key = key;
    }

    public byte[] Encrypt(byte[] plain)
    {
        throw new NotImplementedException();
    }
}
