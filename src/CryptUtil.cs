/*
 * AES-CBC helpers with PKCS7 padding. The Base64 pair converts UTF-8 text to and from Base64
 * ciphertext. Each encryption draws a fresh 16-character IV from PasswordChars, which the caller
 * must keep and pass back to decrypt. Key and IV strings are used as their UTF-8 bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public static class CryptUtil
{
    /// <summary>
    /// 暗号化のパスワードの文字数
    /// </summary>
    private static readonly int EncryptPasswordCount = 16;

    /// <summary>
    /// パスワードの成分になる文字
    /// </summary>
    private static readonly string PasswordChars = "0123456789" +
        "abcdefghijklmnopqrstuvwxyz" +
        "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    /// <summary>
    /// パスワードの成分になる文字の数
    /// </summary>
    private static readonly int PasswordCharsLength = PasswordChars.Length;

    public static string EncryptAESBase64(string encryptKey, string json, out string iv)
    {
        var plain = Encoding.UTF8.GetBytes(json);
        byte[] encrypted;
        EncryptAES(encryptKey, plain, out iv, out encrypted);
        return System.Convert.ToBase64String(encrypted);
    }

    public static string DecryptAESBase64(string base64, string encryptKey, string iv)
    {
        var encrypted = System.Convert.FromBase64String(base64);
        byte[] decrypted;
        DecryptAES(encryptKey, encrypted, iv, out decrypted);
        return Encoding.UTF8.GetString(decrypted).Trim('\0');
    }

    public static void EncryptAES(string encryptKey, byte[] src, out string iv, out byte[] dest)
    {
        // Sixteen ASCII characters give 16 IV bytes, which matches the 128-bit block size.
        iv = CreatePassword(EncryptPasswordCount);
        dest = null;
        using (var aes = new RijndaelManaged())
        {
            aes.Padding = PaddingMode.PKCS7;
            aes.Mode = CipherMode.CBC;
            aes.KeySize = 256;
            aes.BlockSize = 128;
            // The key string's UTF-8 bytes are passed directly as the key, so the string must
            // encode to a key length the cipher accepts.
            var EncKeyBytes = Encoding.UTF8.GetBytes(encryptKey);
            var IVBytes = Encoding.UTF8.GetBytes(iv);

            using (var encryptor = aes.CreateEncryptor(EncKeyBytes, IVBytes))
            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
            {
                cs.Write(src, 0, src.Length);
                // FlushFinalBlock writes the padded last block before the stream is read out.
                cs.FlushFinalBlock();
                dest = ms.ToArray();
            }
        }
    }

    public static void DecryptAES(string encryptKey, byte[] src, string iv, out byte[] dest)
    {
        // dest is sized to the ciphertext, which is 1 to 16 bytes longer than the plaintext. For
        // example, a 20-byte text encrypts to 32 bytes, leaving 12 zero bytes that
        // DecryptAESBase64 trims as '\0'.
        dest = new byte[src.Length];
        using (var aes = new RijndaelManaged())
        {
            aes.Padding = PaddingMode.PKCS7;
            aes.Mode = CipherMode.CBC;
            aes.KeySize = 256;
            aes.BlockSize = 128;
            var EncKeyBytes = Encoding.UTF8.GetBytes(encryptKey);
            var IVBytes = Encoding.UTF8.GetBytes(iv);
            using (var decryptor = aes.CreateDecryptor(EncKeyBytes, IVBytes))
            using (MemoryStream ms = new MemoryStream(src))
            using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                cs.Read(dest, 0, dest.Length);
        }
    }


    /// <summary>
    /// パスワードの文字列からランダムにパスワードを生成する。
    /// </summary>
    public static string CreatePassword(int count)
    {
        var sb = new StringBuilder(count);
        using (var rng = new RNGCryptoServiceProvider())
        {
            var buffer = new byte[4];
            // A count of 0 returns an empty string.
            while (count-- > 0)
            {
                // 生成した文字係数の文字を順次セットする
                rng.GetBytes(buffer);
                // PasswordChars has 62 characters. A drawn value of 100 gives 100 % 62 = 38, which
                // is the letter 'C', since digits take 0-9 and lowercase letters take 10-35.
                var value = BitConverter.ToUInt32(buffer, 0);
                sb.Append(PasswordChars[(int)(value % (uint)PasswordCharsLength)]);
            }
        }
        return sb.ToString();
    }


}
