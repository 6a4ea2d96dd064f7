/*
 * Encrypts and decrypts strings with AES-128 in CBC mode with PKCS7 padding and passes the result
 * around as Base64 text. EnCrypt emits the random IV followed by the ciphertext, and Decrypt
 * splits that layout back apart, so both calls need the same key string and cipher settings.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class AESEncrypter : MonoBehaviour
{
    /// <summary>
    /// 暗号化
    /// </summary>
    public static string EnCrypt(string text, string AesKey)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.KeySize = 128;
        RijndaelCipher.Padding = PaddingMode.PKCS7;
        RijndaelCipher.Mode = CipherMode.CBC;
        // The key is the UTF-8 bytes of AesKey, so the string must encode to a length Rijndael
        // accepts (16, 24 or 32 bytes); any other length throws here.
        RijndaelCipher.Key = Encoding.UTF8.GetBytes(AesKey);

        // The cipher's own random IV is used, and it is written in front of the ciphertext for
        // Decrypt to read back.
        ICryptoTransform encryptor = RijndaelCipher.CreateEncryptor();

        MemoryStream encryptedUsingStream = new MemoryStream();
        encryptedUsingStream.Write(RijndaelCipher.IV, 0, RijndaelCipher.IV.Length);
        CryptoStream encryptStream = new CryptoStream(encryptedUsingStream, encryptor, CryptoStreamMode.Write);

        // Example: a 5-byte text pads to one 16-byte block, so the stream holds 16 IV bytes plus
        // 16 cipher bytes, and those 32 bytes become 44 Base64 characters.
        byte[] encryptText = Encoding.UTF8.GetBytes(text);
        encryptStream.Write(encryptText, 0, encryptText.Length);

        // FlushFinalBlock writes the PKCS7-padded last block; without it the final block would be
        // missing from the stream.
        encryptStream.FlushFinalBlock();

        return System.Convert.ToBase64String(encryptedUsingStream.ToArray());
    }

    /// <summary>
    /// 複合化
    /// </summary>
    public static string Decrypt(string cryptText, string AesKey)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.KeySize = 128;
        RijndaelCipher.Padding = PaddingMode.PKCS7;
        RijndaelCipher.Mode = CipherMode.CBC;
        RijndaelCipher.Key = Encoding.UTF8.GetBytes(AesKey);

        byte[] arrayBytesCrypt = null;

        try
        {
            // Text that isn't valid Base64 makes Decrypt return null instead of throwing.
            arrayBytesCrypt = System.Convert.FromBase64String(cryptText);
        }
        catch
        {
            return null;
        }

        // The first block is the IV that EnCrypt wrote.
        byte[] iv = new byte[RijndaelCipher.BlockSize / 8];
        System.Array.Copy(arrayBytesCrypt, iv, iv.Length);
        RijndaelCipher.IV = iv;
        ICryptoTransform decryptor = RijndaelCipher.CreateDecryptor();

        // The stream starts after the IV bytes, so only the ciphertext goes through the decryptor.
        MemoryStream encryptedUsingStream = new MemoryStream(arrayBytesCrypt, iv.Length, arrayBytesCrypt.Length - iv.Length);
        CryptoStream decryptStream = new CryptoStream(encryptedUsingStream, decryptor, CryptoStreamMode.Read);

        // The buffer is sized to the whole input, which is never shorter than the plaintext
        // because padding only adds bytes.
        byte[] resultTemp = new byte[arrayBytesCrypt.Length];
        decryptStream.Read(resultTemp, 0, resultTemp.Length);
        return Encoding.UTF8.GetString(resultTemp);
    }


}
