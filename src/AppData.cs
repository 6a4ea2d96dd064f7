using System;
using UnityEngine;
using ZalneLia.Foundation;

/// <summary>
/// アプリケーションで利用するデータを保持しておくクラス
/// </summary>
public class AppData : ZLSingletonBehaviour<AppData>
{
    /// <summary>AESで使うキー</summary>
    [SerializeField]
    private string aesKey;

    /// <summary>保存データ扱うクラスのインスタンス</summary>
    [HideInInspector]
    public SaveData saveData;

    /// <summary>暗号化するかどうか(TrueならSavDat.sav、falseならSavDat.sav.json)</summary>
    [SerializeField]
    private bool isUseEncrypt = true;

    /// <summary>初期化時処理</summary>
    protected override void Awake()
    {
        // Parsing and formatting run under the invariant culture, so floats written to the save
        // file read back the same on any system locale.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        // The singleton registration in the base Awake runs before Load, so other objects can
        // reach AppData while the save is read.
        base.Awake();
        Load();
    }

    /// <summary>ロードを行う</summary>
    public void Load()
    {
        var filePath = AppDefine.SaveFilePath;
        if (!isUseEncrypt)
        {
            // Without encryption the file gets a ".json" suffix, and Save appends the same suffix,
            // so both sides look at the same file.
            filePath += ".json";
        }

        // ファイルが存在しなかったらNewゲームとして初期化。
        if (!ZLUtil.IsExistFileInDataPath(filePath))
        {
            saveData = new SaveData();
            // OSの言語で初期化
            saveData.sysConfData.language = AppDefine.CurrentOSLanguage;
            Debug.Log("Savedata Initialized. : Because Not Exist");

            // The save directory sits one level above the data path and is created before the
            // first write.
            ZLUtil.CreateDirectory(AppDefine.SaveDirName);
            Save();
            return;
        }

        // ロードする。
        var data = ZLUtil.ReadFile(filePath)?.ToString();

        // ファイルが存在してもファイル長が0だったら初期化
        if (string.IsNullOrEmpty(data))
        {
            saveData = new SaveData();
            // OSの言語で初期化
            saveData.sysConfData.language = AppDefine.CurrentOSLanguage;
            Debug.Log("Savedata Initialized. : Try load, but length = 0.");

            ZLUtil.CreateDirectory(AppDefine.SaveDirName);
            Save();
            return;
        }

        // 暗号化の使用有無
        if (isUseEncrypt)
        {
            // An empty key reads the file as plain text even when encryption is on, which matches
            // Save writing plain text under the same condition.
            if (!string.IsNullOrEmpty(aesKey))
            {
                // 暗号解除
                data = AESEncrypter.Decrypt(data, aesKey);

                // 復号して復元した時の文字列末尾の\x00を削除
                // (Decrypt gives null for a file that is not Base64, which the deserialization below
                // turns into a fresh save.)
                data = data?.TrimEnd((char)0x00);
            }
        }

        // デシリアライズ
        try
        {
            // If deserialization throws, the error is logged and the game starts from a fresh save,
            // as it does when there is no file.
            saveData = JsonUtil.Deserialize<SaveData>(data);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            saveData = new SaveData();
            saveData.sysConfData.language = AppDefine.CurrentOSLanguage;
        }
    }

    /// <summary>セーブを行う</summary>
    /// <returns>成功したか</returns>
    public bool Save()
    {
        // A failed first load can leave saveData null, so writing stops here instead of
        // serializing null.
        if (saveData == null)
        {
            Debug.LogError("Save Data is Null!");
            return false;
        }

        try
        {
            var serializedData = JsonUtil.Serialize(saveData);
            var fileName = AppDefine.SaveFilePath;
            if (isUseEncrypt)
            {
                if (!string.IsNullOrEmpty(aesKey))
                {
                    serializedData = AESEncrypter.EnCrypt(serializedData, aesKey);
                }
            }
            else
            {
                // This guard keeps the ".json" suffix from being added twice.
                if (!fileName.EndsWith(".json"))
                {
                    fileName += ".json";
                }
            }

            // ファイルライト用にデータ生成
            var zldata = new ZLData(serializedData);
            ZLUtil.WriteFile(fileName, zldata);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }
}
