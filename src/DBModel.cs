/*
 * Owns every master and table cache, imports the three masters by decrypting bundled assets, and
 * saves or loads the four tables as one encrypted local file. Save exports each table, wraps the
 * arrays with DBVersion, encrypts that JSON with AppModel.EncryptKey and writes the iv and
 * ciphertext as JSON under AppModel.DataPath; Load reverses these steps. IsLoadMasters and
 * IsLoadData let repeated calls skip work.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Masterデータベース管理クラス
/// </summary>
public class DBModel : SingletonBase<DBModel>
{
    /// <summary>
    /// マスターキャッシュ prefix -> dbm 
    /// </summary>
    public DBMCharaCache dbmCharaCache { get; private set; }
    public DBMExchangeCache dbmExchangeCache { get; private set; }
    public DBMStageCache dbmStageCache { get; private set; }

    /// <summary>
    /// マスターロード可能かどうか
    /// </summary>
    public bool IsLoadMasters { get; private set; }

    /// <summary>
    /// ローカルキャッシュ テーブル prefix ->dbt
    /// </summary>
    public DBTPlayerCache dbtPlayerCache { get; private set; }
    public DBTExchangeCache dbtExchangeCache { get; private set; }
    public DBTStageCache dbtStageCache { get; private set; }
    public DBTCharaCache dbtCharaCache { get; private set; }

    /// <summary>
    /// ローカルキャッシュ ロード済みかどうか
    /// </summary>
    public bool IsLoadData { get; private set; }

    /// <summary>
    /// CharacterModel and ExchangeModel copy these instances in their own OnInit, so replacing one
    /// later would leave those models on the old cache.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        dbmCharaCache = new DBMCharaCache();
        dbmExchangeCache = new DBMExchangeCache();
        dbmStageCache = new DBMStageCache();

        dbtPlayerCache = new DBTPlayerCache();
        dbtCharaCache = new DBTCharaCache();
        dbtExchangeCache = new DBTExchangeCache();
        dbtStageCache = new DBTStageCache();
    }

    /// <summary>
    /// RunCoroutine
    /// </summary>
    /// <returns>The loading.</returns>
    public System.Collections.IEnumerator WaitForMasterLoading()
    {
        // The flag is set even when a DecryptImport finds no asset and returns null, and only one
        // frame after the imports, following the yield.
        if (!IsLoadMasters)
        {
            var enckey = AppModel.EncryptKey;
            dbmCharaCache.DecryptImport(enckey);
            dbmExchangeCache.DecryptImport(enckey);
            dbmStageCache.DecryptImport(enckey);
            yield return null;
            IsLoadMasters = true;
        }
    }

    #region local save

    const string LocalDBName = "localdb.sav";
    /// <summary>
    /// Load rejects files whose stored version differs from this value, so changing it makes
    /// earlier saves unreadable.
    /// </summary>
    public const int DBVersion = 539099412;

    /// <summary>
    /// Each table is kept as its own exported JSON byte array inside this struct.
    /// </summary>
    struct DBLocalStorage
    {
        public int version;
        public byte[] t_player;
        public byte[] t_exchange;
        public byte[] t_chara;
        public byte[] t_stage;
    }

    struct CryptDB
    {
        public string iv;
        public byte[] encrypt;
    }

    /// <summary>
    /// DBを暗号化して保存する
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    bool Save(string path, string encryptKey)
    {
        var crypt = new CryptDB();
        var localDB = new DBLocalStorage
        {
            version = DBVersion,
            t_player = dbtPlayerCache.Export(),
            t_chara = dbtCharaCache.Export(),
            t_exchange = dbtExchangeCache.Export(),
            t_stage = dbtStageCache.Export(),
        };
        var jsonBytes = JsonParser.EncodeToBytes(localDB);
        // Export, encoding and encryption run outside the try below, so their exceptions
        // propagate; only directory and file errors are logged and turned into false.
        CryptUtil.EncryptAES(encryptKey, jsonBytes, out crypt.iv, out crypt.encrypt);
        {
            var filename = path + LocalDBName;
            {
                var writeBytes = JsonParser.EncodeToBytes(crypt);
                try
                {
                    if (!System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.CreateDirectory(path);
                    }
                    FileUtil.Write(filename, writeBytes);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    return false;
                }
                return true;
            }
        }
    }

    public bool Save()
    {
        var saved = Save(AppModel.DataPath, AppModel.EncryptKey);
        // Marking the data as loaded after a successful save stops a later non-forced Load from
        // overwriting memory with the file.
        if (saved && !IsLoadData) {
            IsLoadData = true;
        }
        return saved;
    }

    bool Load(string path, string encryptKey)
    {
        var filename = path + LocalDBName;
        // A missing file returns false without logging, and Load() stores that result in
        // IsLoadData.
        if (!FileUtil.IsExistFile(filename))
        {
            return false;
        }

        try
        {
            var crypt = JsonParser.Decode<CryptDB>(FileUtil.Read(filename));
            byte[] bytes;
            CryptUtil.DecryptAES(encryptKey, crypt.encrypt, crypt.iv, out bytes);
            var localDB = JsonParser.Decode<DBLocalStorage>(bytes);
            if (localDB.version != DBVersion)
            {
                // 別バージョンのデータは読み込まない
                return false;
            }
            // A version mismatch has already returned with every table untouched; tables are now
            // replaced one by one, and a null array leaves its table as it was because
            // CacheTable.Load returns early on null.
            dbtPlayerCache.Load(localDB.t_player);
            dbtCharaCache.Load(localDB.t_chara);
            dbtExchangeCache.Load(localDB.t_exchange);
            dbtStageCache.Load(localDB.t_stage);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }
        return true;
    }

    public bool Load(bool forceLoad = false)
    {
        // A failed load leaves IsLoadData false, so the next call tries the file again; forceLoad
        // rereads it even after success, replacing the records in memory.
        if (!IsLoadData || forceLoad)
        {
            IsLoadData = Load(AppModel.DataPath, AppModel.EncryptKey);
        }
        return IsLoadData;
    }

    #endregion
}
