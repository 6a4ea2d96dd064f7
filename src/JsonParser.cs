/*
 * Turns objects into Json.NET JSON text or UTF-8 bytes, and turns text or bytes back into a typed
 * object or a list. The byte overloads only convert between bytes and text with UTF-8 and then
 * call the string overloads, so both paths parse the same way. Serializer exceptions reach the
 * caller.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// JSON変換処理
/// </summary>
public static class JsonParser
{
    /// <summary>JSONに変換</summary>
    public static string Encode(object obj)
    {
        try
        {
            //JsonのEncode処理
            return JsonConvert.SerializeObject(obj);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>バイト配列に変換します</summary>
    public static byte[] EncodeToBytes(object obj)
    {
        var json = Encode(obj);
        // Encoding.UTF8.GetBytes writes no byte-order mark, so the bytes hold only the JSON text.
        return Encoding.UTF8.GetBytes(json);
    }

    /// <summary>JSON解読するよー</summary>
    public static T Decode<T>(string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>読み込んだバイト配列をUTF8で文字列に変換して解読する</summary>
    public static T Decode<T>(Byte[] buff)
    {
        // The bytes must be UTF-8 text as written by EncodeToBytes; other encodings can produce
        // invalid JSON.
        var str = Encoding.UTF8.GetString(buff);
        return Decode<T>(str);
    }

    /// <summary>リストの解読</summary>
    public static List<T> DecodeList<T>(string json)
    {
        try
        {
            // The top-level JSON value must be an array; the JSON literal null gives a null list
            // instead of an empty one.
            return JsonConvert.DeserializeObject<List<T>>(json);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>リストの解読（Byte）</summary>
    public static List<T> DecodeList<T>(Byte[] buff)
    {
        var str = Encoding.UTF8.GetString(buff);
        return DecodeList<T>(str);
    }
}
