/*
 * Builds and caches two 32-character encryption keys, one of them commented as the network key,
 * and gives the save-folder path. StartupDB initializes the stage, player and character models in
 * that order.
 */
using System.Text;
using UnityEngine;

public class AppModel : SingletonBase<AppModel>
{
    private static readonly string KeyCode = "REPLACE_WITH_32_CHAR_KEY_CODE_01";
    private static string s_EncryptKey = null;
    public static string EncryptKey
    {
        get { 
            // Computed on first read and kept in the static field for the rest of the process, so
            // GetEncryptKey runs once per key.
            if (s_EncryptKey == null) {
                s_EncryptKey = GetEncryptKey(KeyCode);
            }
            return s_EncryptKey;
        }
    }
    
    // Net用の暗号キー
    private static readonly string NetKeyCode = "REPLACE_WITH_32_CHAR_NET_CODE_01";
    private static string s_NetEncryptKey = null;
    public static string NetEncryptKey
    {
        get
        { 
            if (s_NetEncryptKey == null) {
                s_NetEncryptKey = GetEncryptKey(NetKeyCode);
            }
            return s_NetEncryptKey;
        }
    }

    /// <summary>
    /// 暗号キーを生成
    /// </summary>
    /// <returns>The encrypt key.</returns>
    private static string GetEncryptKey(string keycode)
    {
        // Each of the 32 characters is taken from keycode at an index drawn from a generator
        // seeded with this string's hash code, with the range bounded by KeyCode's length.
        int seeds = "unity.SysaRio.PGEscape".GetHashCode();
        XORandom xor = new XORandom(seeds);

        var sb = new StringBuilder(32);
        int t = 32;
        while (t-- > 0)
            sb.Append(keycode[xor.Range(0, KeyCode.Length)]);

        return sb.ToString();
    }

    public void StartupDB()
    {
        StageModel.Instance.Initialization();
        PlayerModel.Instance.Initialization();
        CharacterModel.Instance.Initialization();
    }
    
    public static string DataPath
    {
        get
        {
            var s = Application.dataPath + "/../_save/";
            if (!s.EndsWith("/"))
            {
                s += "/";
            }
            return s;
        }
    }
}
