using UnityEngine;
using Steamworks;
using System.Text;
using ZalneLia.Steamworks;
using AOT;

/// <summary>
/// Steamとの接続を管理する
/// </summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    /// <summary>インスタンス</summary>
    public static SteamManager Instance
    {
        get
        {
            // A missing instance is created on demand, so reading this never returns null; Awake
            // runs during AddComponent.
            return s_instance != null ? s_instance : new GameObject("SteamManager").AddComponent<SteamManager>();
        }
    }
    /// <summary>Steamと接続出来ているか</summary>
    public static bool Initialized { get { return Instance.m_bInitialized; } }
    /// <summary>ユーザーID</summary>
    public static ulong userID { get { return SteamUser.GetSteamID().m_SteamID; } }

    /// <summary>ユーザーのCSteamID番号</summary>
    public static CSteamID steamUserID { get { return SteamUser.GetSteamID(); } }

    /// <summary>UserIDからCSteamIDを作る</summary>
    public static CSteamID MakeSteamUserID(ulong userID)
    {
        return new CSteamID(userID);
    }
    /// <summary>アプリID</summary>
    public uint appID { get { return SteamUtils.GetAppID().m_AppId; } }

    /// <summary>アーカイブ用</summary>
    public SteamAchievement SteamAchievement { get { return steamAchievement; } }
    /// <summary>ランキング用</summary>
    public SteamLeaderboard SteamLeaderboard { get { return steamLeaderboard; } }

    protected static bool s_EverInitialized = false;

    protected static SteamManager s_instance;

    protected bool m_bInitialized = false;

    //アチーブ管理取得
    SteamAchievement steamAchievement;

    //リーダーボード管理
    SteamLeaderboard steamLeaderboard;

    //steamのAPI中で出た警告用フック
    protected SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    // Steam API警告関数（必要であれば拡張してください）
    [MonoPInvokeCallback(typeof(SteamAPIWarningMessageHook_t))]
    protected static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
    }

    /// <summary>
    /// Static fields survive entering play mode when domain reload is off, so they are reset before
    /// any scene loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void InitOnPlayMode()
    {
        // reset statics on loading
        s_EverInitialized = false;
        s_instance = null;
    }

    protected virtual void Awake()
    {
        // Only one instance of SteamManager at a time!
        if (s_instance != null)
        {
            // Duplicates are destroyed so only one object ever initializes the Steam API.
            Destroy(gameObject);
            return;
        }
        s_instance = this;

        if (s_EverInitialized)
        {
            // This is almost always an error.
            // The most common case where this happens is when SteamManager gets destroyed because of Application.Quit(),
            // and then some Steamworks code in some other OnDestroy gets called afterwards, creating a new SteamManager.
            // you should never call Steamworks functions in OnDestroy, always prefer OnDisable if possible.
            throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
        }

        // We want our SteamManager Instance to persist across scenes.
        DontDestroyOnLoad(gameObject);

        // These checks confirm the native Steam library matches the managed wrapper before any
        // call into it.
        Packsize.Test();

        DllCheck.Test();
        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

            // Once you get a public Steam AppID assigned for this game, you need to replace k_uAppIdInvalid with it and
            // removed steam_appid.txt from the game depot.
            if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
            {
                Application.Quit();
                return;
            }
        }
        catch (System.DllNotFoundException)
        { // We catch this exception here, as it will be the first occurrence of it.
            // The Steam library is missing, so the game quits instead of running without it.
            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        m_bInitialized = Steamworks.SteamAPI.Init();
        // Without Steam the achievement and leaderboard helpers stay null and callers must check
        // Initialized.
        if (!m_bInitialized) return;
        //SteamUserStatsクラスにあった処理を転送
        steamAchievement = SteamAchievement.Instance;
        steamLeaderboard = SteamLeaderboard.Instance;

        // Set only after a successful Init, so a failed start does not block a later Awake.
        s_EverInitialized = true;
    }

    protected virtual void OnEnable()
    {
        // for hot reload
        if (s_instance == null)
            s_instance = this;

        // A hot reload recreates this object but not the Steam connection, so the hook is only set
        // once Init has succeeded.
        if (!m_bInitialized)
            return;

        // Steam API警告処理登録
        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to receive warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to receive warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            // The delegate is kept in a field so the garbage collector does not free it while
            // native code still holds it.
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }
    }

    // OnApplicationQuit gets called too early to shutdown the SteamAPI.
    // Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
    // Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
    protected virtual void OnDestroy()
    {
        // A duplicate destroyed in Awake must not clear the real instance or shut the API down.
        if (s_instance != this)
            return;

        s_instance = null;

        if (!m_bInitialized)
            return;

        SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (!m_bInitialized)
            return;

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }



    /// <summary>実績解除</summary>
    /// <param name="key">実績ID</param>
    public void UnlockAchievement(string key)
    {
        if (!Initialized)
            return;

        if (steamAchievement == null)
        {
            return;
        }

        steamAchievement.Unlock(key);
    }

    /// <summary>実績解除 スタティック</summary>
    /// <param name="key">実績ID</param>
    public static void UnlockSteamAchievement(string key) { Instance.UnlockAchievement(key); }

    /// <summary>実績未解除判定</summary>
    /// <param name="key">実績ID</param>
    /// <returns>解除する場合 true</returns>
    public bool IsNeedUnlockAchievement(string key)
    {
        if (!Initialized)
            return false;

        if (steamAchievement == null)
        {
            return false;
        }

        // True means the achievement is still locked and may be unlocked now.
        if (steamAchievement.IsUnlocked(key)) return false;

        return true;
    }

    /// <summary>自分（接続者）の名前</summary>
    /// <returns>Steam上の名前</returns>
    public string GetMyName()
    {
        if (!Initialized)
            return "";

        return SteamFriends.GetPersonaName();
    }

    /// <summary>アイコン画像の取得</summary>
    /// <returns>steam上の自分（接続者）のアイコン画像</returns>
    public Sprite GetLargeIconSprite()
    {
        if (!Initialized)
            return null;

        return SteamUserUtil.GetLargeIconSprite(SteamUser.GetSteamID());
    }

    /// <summary>アプリ購入画面へ</summary>
    /// <param name="appID">アプリID</param>
    /// <param name="flag">ストア表示フラグ</param>
    public static void ShowStoreOverlay(int appID, EOverlayToStoreFlag flag = 0)
    {
        // Instance never returns null, so this check always passes and may create a manager.
        if (Instance != null)
        {
            Instance.ShowStoreLink((uint)appID, flag);
        }
    }

    void ShowStoreLink(uint appID, EOverlayToStoreFlag flag = 0)
    {
        if (!Initialized)
            return;

        Debug.Log("Call Show Store Link:AppID -> " + appID.ToString() + ". flag -> " + flag.ToString());
        SteamFriends.ActivateGameOverlayToStore((AppId_t)appID, flag);
    }

    /// <summary>dlc取得してるかな？</summary>
    public static bool IsInstalledDLC(int dlcKey)
    {
        if (!Initialized)
            return false;
        // The key is cast to uint, so a negative value becomes a large app id.
        return SteamApps.BIsDlcInstalled((AppId_t)(uint)dlcKey);
    }
    /// <summary>SteamManagerが消されそうならAPIのハンドルを閉じる</summary>
    public static void ShutDownAPI()
    {
        // Shuts down without checking Initialized; a manager that still exists stops using the API.
        SteamAPI.Shutdown();
        if (s_instance != null)
            s_instance.m_bInitialized = false;
    }
}
