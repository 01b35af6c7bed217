using System.Text;
using System.Security.Cryptography;

/// <summary>
/// AES-256 (CBC, PKCS7) over UTF-8 text, written as base64. The key and IV are fixed, so values
/// saved by one run can be read by the next.
/// </summary>
public class AES256Cipher
{
    private static readonly byte[] Key = Encoding.ASCII.GetBytes("q8Vn3kR7wT1yZ5mB9cX2hJ6dL4pF0sGa");
    private static readonly byte[] IV = Encoding.ASCII.GetBytes("N4t8Wb2Kx6Rm0Qz5");

    public static string AES_encrypt(string input)
    {
        byte[] plain = Encoding.UTF8.GetBytes(input);
        return System.Convert.ToBase64String(Transform(plain, true));
    }

    /// <summary>
    /// An empty value (a key never saved) gives back an empty string.
    /// </summary>
    public static string AES_decrypt(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        byte[] cipher = System.Convert.FromBase64String(input);
        return Encoding.UTF8.GetString(Transform(cipher, false));
    }

    private static byte[] Transform(byte[] data, bool encrypt)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            aes.IV = IV;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
