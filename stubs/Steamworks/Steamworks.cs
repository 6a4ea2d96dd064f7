// Plain stand-in of the Steam client (Steamworks), which cannot be had here: not Valve's code, written
// from the game's callers. RestartAppIfNecessary always answers that the game must be restarted through
// Steam, so the game's licence check quits it. Behind that check, for a caller that passes it itself,
// Init succeeds with one local user, and stats, achievements and leaderboards are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static readonly AppId_t Invalid = new AppId_t(0);
        public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
    }

    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public int m_cDetails;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }

    public struct GameOverlayActivated_t { public byte m_bActive; }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }
    public enum EFriendFlags { k_EFriendFlagNone = 0, k_EFriendFlagImmediate = 4 }
    public enum EPersonaState { k_EPersonaStateOffline = 0, k_EPersonaStateOnline = 1 }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1, k_ELeaderboardDataRequestFriends = 2, k_ELeaderboardDataRequestUsers = 3 }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNone = 0, k_ELeaderboardDisplayTypeNumeric = 1 }
    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodNone = 0, k_ELeaderboardSortMethodAscending = 1, k_ELeaderboardSortMethodDescending = 2 }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodNone = 0, k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }
    public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_None = 0, k_EOverlayToStoreFlag_AddToCart = 1, k_EOverlayToStoreFlag_AddToCartAndShow = 2 }

    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class Packsize { public static bool Test() { return true; } }
    public static class DllCheck { public static bool Test() { return true; } }

    public static class SteamAPI
    {
        internal static bool initialized;
        static ulong nextCall;
        internal static readonly List<KeyValuePair<SteamAPICall_t, object>> results = new List<KeyValuePair<SteamAPICall_t, object>>();
        internal static readonly List<object> broadcasts = new List<object>();

        /// <summary>The game is not started through a Steam client here: it must always be restarted through one.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return true; }

        public static bool Init() { initialized = true; return true; }

        public static void Shutdown() { initialized = false; }

        /// <summary>Delivers the call results and callbacks made since the last call.</summary>
        public static void RunCallbacks()
        {
            var pending = results.ToArray();
            results.Clear();
            foreach (var r in pending) CallResultRegistry.Deliver(r.Key, r.Value);
            var events = broadcasts.ToArray();
            broadcasts.Clear();
            foreach (var e in events) CallbackRegistry.Deliver(e);
        }

        internal static SteamAPICall_t Queue(object result)
        {
            if (!initialized) return SteamAPICall_t.Invalid;
            var call = new SteamAPICall_t(++nextCall);
            results.Add(new KeyValuePair<SteamAPICall_t, object>(call, result));
            return call;
        }
    }

    public static class SteamClient
    {
        /// <summary>
        /// The hook is never called in this stub, unlike Steamworks, which passes Steam's warning
        /// text to it.
        /// </summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
    }

    public static class SteamUtils
    {
        /// <summary>
        /// This stub always gives 0, unlike Steamworks, which gives the running game's app ID.
        /// </summary>
        public static AppId_t GetAppID() { return AppId_t.Invalid; }
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight) { pnWidth = pnHeight = 0; return false; }
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) { return false; }
    }

    public static class SteamApps
    {
        /// <summary>
        /// This stub always answers false, unlike Steamworks, which reports whether the DLC is
        /// installed.
        /// </summary>
        public static bool BIsDlcInstalled(AppId_t appID) { return false; }
    }

    public static class SteamUser
    {
        /// <summary>The one local user.</summary>
        internal static readonly CSteamID Local = new CSteamID(76561197960265729UL);
        public static CSteamID GetSteamID() { return Local; }
        public static bool BLoggedOn() { return SteamAPI.initialized; }
    }

    public static class SteamFriends
    {
        internal const string LocalName = "Player";
        public static string GetPersonaName() { return LocalName; }
        public static EPersonaState GetPersonaState() { return SteamAPI.initialized ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline; }
        public static string GetFriendPersonaName(CSteamID steamIDFriend) { return steamIDFriend.m_SteamID == SteamUser.Local.m_SteamID ? LocalName : ""; }
        /// <summary>
        /// Every user gets 0 here, the value Steamworks gives for a user with no avatar.
        /// </summary>
        public static int GetSmallFriendAvatar(CSteamID steamIDFriend) { return 0; }
        public static int GetMediumFriendAvatar(CSteamID steamIDFriend) { return 0; }
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) { return 0; }
        public static int GetFriendCount(EFriendFlags iFriendFlags) { return 0; }
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) { return new CSteamID(0); }
        public static bool HasFriend(CSteamID steamIDFriend, EFriendFlags iFriendFlags) { return false; }
        public static void ActivateGameOverlayToUser(string pchDialog, CSteamID steamID) { }
        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) { }
    }

    /// <summary>Stats, achievements and leaderboards kept in memory.</summary>
    public static class SteamUserStats
    {
        sealed class Board
        {
            public string name;
            public ELeaderboardSortMethod sort;
            public readonly Dictionary<ulong, KeyValuePair<int, int[]>> scores = new Dictionary<ulong, KeyValuePair<int, int[]>>();
        }

        sealed class Entry
        {
            public ulong user;
            public int rank, score;
            public int[] details;
        }

        static readonly List<Board> boards = new List<Board>();
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static readonly List<Entry[]> downloads = new List<Entry[]>();

        static Board BoardOf(SteamLeaderboard_t h)
        {
            int i = (int)h.m_SteamLeaderboard - 1;
            return i >= 0 && i < boards.Count ? boards[i] : null;
        }

        public static bool RequestCurrentStats()
        {
            if (!SteamAPI.initialized) return false;
            // m_nGameID stays 0 here, unlike Steamworks, which fills in the game's ID.
            SteamAPI.broadcasts.Add(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK, m_steamIDUser = SteamUser.Local });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamAPI.initialized) return false;
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.initialized) return false;
            achievements[pchName] = true;
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (!SteamAPI.initialized) return false;
            achievements[pchName] = false;
            return true;
        }

        /// <summary>
        /// No UserStatsStored_t is sent here, unlike Steamworks, which posts one after storing.
        /// </summary>
        public static bool StoreStats() { return SteamAPI.initialized; }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamAPI.initialized) return false;
            if (bAchievementsToo) achievements.Clear();
            return true;
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            if (!SteamAPI.initialized) return SteamAPICall_t.Invalid;
            int i = boards.FindIndex(b => b.name == pchLeaderboardName);
            if (i < 0)
            {
                boards.Add(new Board { name = pchLeaderboardName, sort = eLeaderboardSortMethod });
                i = boards.Count - 1;
            }
            return SteamAPI.Queue(new LeaderboardFindResult_t { m_bLeaderboardFound = 1, m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)i + 1 } });
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            var b = BoardOf(hSteamLeaderboard);
            return b == null ? "" : b.name;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            var b = BoardOf(hSteamLeaderboard);
            if (!SteamAPI.initialized || b == null) return SteamAPICall_t.Invalid;
            ulong me = SteamUser.Local.m_SteamID;
            KeyValuePair<int, int[]> old;
            bool had = b.scores.TryGetValue(me, out old);
            bool better = !had || (b.sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? nScore < old.Key : nScore > old.Key);
            bool changed = eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || better;
            if (changed)
                b.scores[me] = new KeyValuePair<int, int[]>(nScore, (pScoreDetails ?? new int[0]).Take(cScoreDetailsCount).ToArray());
            // The new and previous global ranks stay 0 here, unlike Steamworks, which fills them
            // in.
            return SteamAPI.Queue(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1,
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_nScore = nScore,
                m_bScoreChanged = (byte)(changed ? 1 : 0),
            });
        }

        static Entry[] Sorted(Board b)
        {
            var list = b.scores.Select(p => new Entry { user = p.Key, score = p.Value.Key, details = p.Value.Value });
            list = b.sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? list.OrderBy(e => e.score) : list.OrderByDescending(e => e.score);
            var arr = list.ToArray();
            for (int i = 0; i < arr.Length; i++) arr[i].rank = i + 1;
            return arr;
        }

        static SteamAPICall_t Downloaded(SteamLeaderboard_t h, IEnumerable<Entry> entries)
        {
            var arr = entries.ToArray();
            downloads.Add(arr);
            return SteamAPI.Queue(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = h,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count },
                m_cEntryCount = arr.Length,
            });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            var b = BoardOf(hSteamLeaderboard);
            if (!SteamAPI.initialized || b == null) return SteamAPICall_t.Invalid;
            var all = Sorted(b);
            IEnumerable<Entry> picked;
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
            {
                int mine = Array.FindIndex(all, e => e.user == SteamUser.Local.m_SteamID);
                picked = mine < 0 ? Enumerable.Empty<Entry>() : all.Where((e, i) => i >= mine + nRangeStart && i <= mine + nRangeEnd);
            }
            else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
                picked = all.Where(e => e.rank >= nRangeStart && e.rank <= nRangeEnd);
            else
                picked = all.Where(e => e.user == SteamUser.Local.m_SteamID);
            return Downloaded(hSteamLeaderboard, picked);
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            var b = BoardOf(hSteamLeaderboard);
            if (!SteamAPI.initialized || b == null) return SteamAPICall_t.Invalid;
            var wanted = new HashSet<ulong>(prgUsers.Take(cUsers).Select(u => u.m_SteamID));
            return Downloaded(hSteamLeaderboard, Sorted(b).Where(e => wanted.Contains(e.user)));
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            int d = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            if (d < 0 || d >= downloads.Count || index < 0 || index >= downloads[d].Length) return false;
            var e = downloads[d][index];
            pLeaderboardEntry = new LeaderboardEntry_t { m_steamIDUser = new CSteamID(e.user), m_nGlobalRank = e.rank, m_nScore = e.score, m_cDetails = e.details.Length };
            if (pDetails != null)
                for (int i = 0; i < Math.Min(cDetailsMax, Math.Min(pDetails.Length, e.details.Length)); i++) pDetails[i] = e.details[i];
            return true;
        }
    }

    internal static class CallResultRegistry
    {
        internal static readonly List<ICallResult> all = new List<ICallResult>();

        internal interface ICallResult { bool TryDeliver(SteamAPICall_t call, object result); }

        internal static void Deliver(SteamAPICall_t call, object result)
        {
            foreach (var r in all.ToArray())
                if (r.TryDeliver(call, result)) return;
        }
    }

    internal static class CallbackRegistry
    {
        internal static readonly List<Action<object>> all = new List<Action<object>>();

        internal static void Deliver(object e)
        {
            foreach (var c in all.ToArray()) c(e);
        }
    }

    /// <summary>Hands the result of one pending call to its delegate, from SteamAPI.RunCallbacks.</summary>
    public sealed class CallResult<T> : CallResultRegistry.ICallResult
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        SteamAPICall_t pending = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            var r = new CallResult<T> { func = func };
            CallResultRegistry.all.Add(r);
            return r;
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            pending = hAPICall;
        }

        bool CallResultRegistry.ICallResult.TryDeliver(SteamAPICall_t call, object result)
        {
            if (pending.m_SteamAPICall == 0 || pending.m_SteamAPICall != call.m_SteamAPICall || !(result is T)) return false;
            pending = SteamAPICall_t.Invalid;
            // bIOFailure is always false in this stub, unlike Steamworks, which sets it when the
            // call failed.
            func?.Invoke((T)result, false);
            return true;
        }
    }

    /// <summary>Hands each broadcast of its type to its delegate, from SteamAPI.RunCallbacks.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func)
        {
            CallbackRegistry.all.Add(e => { if (e is T t) func(t); });
            // The returned object holds nothing, so the delegate stays registered for good, unlike
            // Steamworks, whose callbacks can be unregistered.
            return new Callback<T>();
        }
    }
}
