using System;
using System.Security.Cryptography;
using System.Text;

namespace Playground.Utils
{
  /// <summary>
  /// AES encryption of local credentials. The key is derived from the salt and the nonce, and the
  /// result is Base64 so it can be stored as a string.
  /// </summary>
  public static class Crypto
  {
    public static string SaltGen(int length)
    {
      return System.Convert.ToHexString(RandomNumberGenerator.GetBytes((length + 1) / 2)).Substring(0, length).ToLowerInvariant();
    }

    public static string Encrypt(string plain, string nonce, string salt)
    {
      if (plain == null)
        return null;
      using (Aes aes = Create(nonce, salt))
      {
        byte[] data = Encoding.UTF8.GetBytes(plain);
        return System.Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
      }
    }

    /// <summary>
    /// Returns null for empty or undecryptable input.
    /// </summary>
    public static string Decrypt(string cipher, string nonce, string salt)
    {
      if (string.IsNullOrEmpty(cipher) || string.IsNullOrEmpty(nonce) || string.IsNullOrEmpty(salt))
        return null;
      try
      {
        using (Aes aes = Create(nonce, salt))
        {
          byte[] data = System.Convert.FromBase64String(cipher);
          return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    private static Aes Create(string nonce, string salt)
    {
      Aes aes = Aes.Create();
      aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(nonce), Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 32);
      aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(nonce));
      return aes;
    }
  }
}
