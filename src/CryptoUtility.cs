using System.Linq;
using System.Security.Cryptography;
using System.Text;

// AES-256-CBC under SHA-256 of the key; the random IV leads the result.
public class CryptoUtility
{
    private readonly byte[] m_key;

    public CryptoUtility(string key)
    {
        m_key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }

    public byte[] Encrypt(byte[] plain)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = m_key;
            return aes.IV.Concat(aes.EncryptCbc(plain, aes.IV)).ToArray();
        }
    }
}
