/*
 * Updates the exchange table for one goods id: RegisterGoods marks goods as unlocked and
 * ExchangeGoods marks them as obtained. Both require the id in the exchange master and leave a
 * record that has reached Get unchanged.
 */
using System;
using UnityEngine;
using static DBMStage;

/// <summary>
/// 衣装開放クラス
/// </summary>
public class ExchangeModel : SingletonBase<ExchangeModel>
{
    DBTExchangeCache m_DBTExchangeCache;

    protected override void OnInit()
    {
        base.OnInit();
        m_DBTExchangeCache = DBModel.Instance.dbtExchangeCache;
    }

    /// <summary>
    /// 商品の開放処理
    /// </summary>
    /// <param name="goodsID">商品ID</param>
    public void RegisterGoods(int goodsID)
    {
        var fetch_exchange = DBModel.Instance.dbmExchangeCache.Find(goodsID);
        // An id missing from the master throws before the table is read or changed.
        if (!fetch_exchange.HasValue)
        {
            throw new NullReferenceException("m_exchange not found");
        }
        
        // Goods already obtained stay obtained.
        if (m_DBTExchangeCache.Find(goodsID)?.state >= (int)DBTExchange.GoodsState.Get)
        {
            return;
        }

        // Reached when no table record exists, since the lifted comparison with null is false, or
        // when its state is Lock or Unlock; the upsert then stores Unlock.
        DBTExchange record;
        record.goods_id = fetch_exchange.Value.goods_id;
        record.state = (int)DBTExchange.GoodsState.Unlock;
        m_DBTExchangeCache.Upsert(record);
    }
    
    /// <summary>
    /// 衣装交換
    /// </summary>
    /// <param name="goodsID">商品ID</param>
    public void ExchangeGoods(int goodsID)
    {
        var fetch_exchange = DBModel.Instance.dbmExchangeCache.Find(goodsID);
        if (!fetch_exchange.HasValue)
        {
            throw new NullReferenceException("m_exchange not found");
        }
        
        var dbt = DBModel.Instance.dbtExchangeCache.Find(goodsID);
        if (dbt.HasValue && dbt.Value.state >= (int)DBTExchange.GoodsState.Get)
        {
            return;
        }
        
        // Absent, Lock and Unlock records all become Get, so goods can be obtained without first
        // being registered.
        DBTExchange record;
        record.goods_id = fetch_exchange.Value.goods_id;
        record.state = (int)DBTExchange.GoodsState.Get;
        m_DBTExchangeCache.Upsert(record);
    }
}
