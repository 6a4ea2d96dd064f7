/*
 * Wraps LitJson serialization and registers its conversions once in a static constructor, which
 * runs before any of the static methods. Float fields are written as doubles, JSON doubles are
 * read into float fields and JSON ints into long fields.
 */
using LitJson;
using System;
using UnityEngine;

public class JsonUtil : MonoBehaviour
{
    // コンストラクタ
    static JsonUtil()
    {
        JsonMapper.RegisterExporter<float>((obj, writer) =>
        {
            writer.Write(System.Convert.ToDouble(obj));
        });

        JsonMapper.RegisterImporter<double, float>((input) =>
        {
            return System.Convert.ToSingle(input);
        });

        JsonMapper.RegisterImporter<int, long>((input) =>
        {
            return System.Convert.ToInt64(input);
        });
    }

    /// <summary>
    /// 逆シリアル化を行う
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    /// <summary>
    /// シリアル化を行う
    /// </summary>
    public static string Serialize(object obj)
    {
        return JsonMapper.ToJson(obj);
    }

    /// <summary>
    /// リソースファイルからデータを取得
    /// </summary>
    public static T DeserializeFromFile<T>(string filePath)
    {
        // Resources.Load returns null for a missing path, which makes .text throw
        // NullReferenceException.
        var tx = Resources.Load<TextAsset>(filePath).text;
        return Deserialize<T>(tx);
    }
}
