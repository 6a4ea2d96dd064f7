/*
 * Reads and updates the single player record kept in the cache that DBModel owns: the tutorial
 * flags and the exchange point balance. Every read goes through GetPlayer, which returns a copy of
 * the record. Changes are applied to that copy and then written back with Upsert. Initialization
 * must have created the record before the point methods are called, or they throw.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤーのデータ処理に関するクラス
/// </summary>
public class PlayerModel : SingletonBase<PlayerModel>
{
    /// <summary>プレイヤーのデータ</summary>
    DBTPlayerCache m_DBTPlayerCache;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        // OnInit takes the cache reference once, so DBModel's instance must be ready before this
        // singleton initializes.
        m_DBTPlayerCache = SingletonBase<DBModel>.Instance.dbtPlayerCache;
    }

    /// <summary>
    /// プレイヤーのデータを取得する
    /// </summary>
    /// <returns>プレイヤーのデータ</returns>
    public DBTPlayer GetPlayer()
    {
        // Only the first record is used, so the code treats the table as holding one player.
        DBTPlayer? data = m_DBTPlayerCache.GetFirst();
        if (data.HasValue == false)
        {
            throw new System.NullReferenceException("No Player registration");
        }
        // DBTPlayer is a struct, so callers get a copy; editing it changes nothing in the cache
        // until it is passed to Upsert.
        return (DBTPlayer)data;
    }

    /// <summary>
    /// プレイヤーのデータを初期化する
    /// </summary>
    public void Initialization()
    {
        // Writes a new record with id 1, zero points and every tutorial flag false.
        DBTPlayer param = new DBTPlayer()
        {
            player_id = 1,
            exchange_pt = 0,
            isSeenTutorial=false,
            isSeenBlackBlockTutorial=false,
            isSeenWallBlockTutorial=false,
            isSeenSpikeBlockTutorial=false,
            isSeenKeyBlockTutorial=false,
            isSeenBoxBlockTutorial=false,
            isSeenPistonBlockTutorial=false,
        };

        m_DBTPlayerCache.Upsert(param);
    }

    /// <summary>
    /// プレイヤーの交換所ポイントを取得する
    /// </summary>
    /// <returns>プレイヤーの所持ポイント</returns>
    public int GetPoint()
    {
        DBTPlayer data = GetPlayer();
        return data.exchange_pt;
    }

    /// <summary>
    /// プレイヤーの交換所ポイントを加算する
    /// </summary>
    /// <param name="addPoint">加算するポイント</param>
    public void AddPoint(int addPoint)
    {
        // Zero is accepted here but rejected by UsePoint. Both reject invalid input with
        // NullReferenceException, so that is the type callers must catch.
        if (addPoint < 0)
        {
            throw new System.NullReferenceException("Minus number");
        }

        DBTPlayer data = GetPlayer();
        data.exchange_pt += addPoint;
        m_DBTPlayerCache.Upsert(data);
    }

    /// <summary>
    /// プレイヤーの交換所ポイントを減算する
    /// </summary>
    /// <param name="usePoint">使用するポイント</param>
    public void UsePoint(int usePoint)
    {
        if (usePoint <= 0)
        {
            throw new System.NullReferenceException("Minus number");
        }

        DBTPlayer data = GetPlayer();
        // A withdrawal larger than the balance throws and leaves the balance unchanged: with 30
        // points, using 50 throws, while using 30 leaves 0.
        if (data.exchange_pt < usePoint)
        {
            throw new System.NullReferenceException("Enough point");
        }

        data.exchange_pt -= usePoint;
        m_DBTPlayerCache.Upsert(data);
    }
}
