/*
 * XORs UTF-8 bytes with the SHA-256 digest of a key string, repeating the 32-byte digest across
 * the input, and carries the result as Base64. XOR is its own inverse, so Base64Decode undoes
 * Base64Encode only when it is given the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Encryption
{
    public static string Base64Encode(string plainText, string key)
    {
   
        byte[] inputBytes = Encoding.UTF8.GetBytes(plainText);
        byte[] keyBytes = GetHash(key);

        for (int i = 0; i < inputBytes.Length; i++)
        {
            // Byte i uses digest byte i mod 32, so input byte 32 reuses digest byte 0.
            inputBytes[i] ^= keyBytes[i % keyBytes.Length];
        }

        return Convert.ToBase64String(inputBytes);
    }
    public static string Base64Decode(string encryptedText,string key)
    {
        byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
        byte[] keyBytes = GetHash(key);

        for (int i = 0; i < encryptedBytes.Length; i++)
        {
            encryptedBytes[i] ^= keyBytes[i % keyBytes.Length];
        }

        return Encoding.UTF8.GetString(encryptedBytes);
    }
    public static byte[] GetHash(string key)
    {
        using (HashAlgorithm shaM = SHA256.Create())
        {
            return shaM.ComputeHash(Encoding.UTF8.GetBytes(key));
        }
    }
    public static string GetHashString(string key)
    {
        var sb = new StringBuilder();
        // Uppercase hex with two characters per byte gives 64 characters.
        foreach (var b in GetHash(key))
            sb.Append(b.ToString("X2"));

        return sb.ToString();
    }
}
