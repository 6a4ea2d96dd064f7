using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// マスターキャッシュ 抽象クラス
/// </summary>
/// <typeparam name="TKey"></typeparam>
/// <typeparam name="TValue"></typeparam>
public abstract class CacheMaster<TKey, TValue>
	where TValue : struct, ICache<TKey> 
{
	/// <summary>
	/// Both the plain and the encrypted loaders read from this same Resources folder.
	/// </summary>
	const string DBMPath = "Master/";
	const string EncDBMPath = "Master/";
	
	/// <summary>
	/// DBMロード可能かどうか
	/// </summary>
	/// <value>The exportable.</value>
	public bool IsMaster { get{ return m_KVRecords != null; } }
	
	/// <summary>
	/// ToDictionary throws on a duplicate key, so a master with a repeated key fails to import.
	/// </summary>
	private CacheMaster<TKey, TValue> Import(byte[] buff)
	{
		m_Records = JsonParser.DecodeList<TValue>(buff);
		m_KVRecords = m_Records.ToDictionary(r => r.ToKey());
		OnAfterImport();
		return this;
	}
	
	private CacheMaster<TKey, TValue> Import(string json)
	{
		m_Records = JsonParser.DecodeList<TValue>(json);
		m_KVRecords = m_Records.ToDictionary(r => r.ToKey());
		OnAfterImport();
		return this;
	}
	
	protected virtual void OnAfterImport() { }
	
	/// <summary>
	/// m_Recordsを読み込む
	/// </summary>
	/// <returns>this</returns>
	[System.Obsolete("Use DecryptImport()")]
	public CacheMaster<TKey, TValue> Import()
	{
		// A missing asset returns null and leaves the records untouched.
		var recordBlob = UnityEngine.Resources.Load<TextAsset>(DBMPath + TableFileName);
		if (recordBlob != null)
		{
			Import(recordBlob.bytes);
			UnityEngine.Resources.UnloadAsset(recordBlob);
			return this;
		}
		return null;
	}
	
	/// <summary>
	/// 復号化してm_recordsを読み込む
	/// </summary>
	/// <returns>The import.</returns>
	/// <param name="enckey">Enckey.</param>
	public CacheMaster<TKey, TValue> DecryptImport(string enckey)
	{
		var encBlob = UnityEngine.Resources.Load<TextAsset>(DBMPath + TableFileName);
		if (encBlob != null)
		{
			// The asset text is Base64 of UTF-8 JSON holding iv and encrypt. Only the inner
			// payload is AES-decrypted.
			var bytes = Convert.FromBase64String(encBlob.text);
			var secret = UnityEngine.JsonUtility.FromJson<CryptData>(System.Text.Encoding.UTF8.GetString(bytes));
			var decryptJson = CryptUtil.DecryptAESBase64(secret.encrypt, enckey, secret.iv);
			Import(decryptJson);
			UnityEngine.Resources.UnloadAsset(encBlob);
			return this;
		}
        return null;
	}
	
	/// <summary>
	/// 件数を返す
	/// </summary>
	/// <returns>The count.</returns>
	public int RecordCount
	{
		get 
		{
			// Guards against a decode that produced no list.
			if (m_Records == null) return 0;
			return m_Records.Count; 
		}
	}

	protected abstract string TableFileName { get; }
	protected List<TValue> m_Records = new List<TValue>();
	protected Dictionary<TKey, TValue> m_KVRecords;
	
	/// <summary>
	/// すべてのレコードを返す
	/// </summary>
	/// <returns>The all records.</returns>
	public List<TValue> GetAllRecords()
	{
		// Returns a new list, so callers can reorder or filter it without touching the cache.
		return m_Records.ToList();
	}
	
	/// <summary>
	/// 指定したキーが存在するかどうか
	/// </summary>
	/// <returns><c>true</c>, if record was hased, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public bool HasRecord(TKey key)
	{
		// Tables filled through Load never build the dictionary, so they use a linear scan.
		if (m_KVRecords != null)
			return m_KVRecords.ContainsKey(key);
		return m_Records.Any(v => v.IsEqualKey(key));
	}
	
	/// <summary>
	/// 指定したキーのレコードを返す
	/// </summary>
	/// <returns>The find.</returns>
	/// <param name="key">Key.</param>
	public TValue? Find(TKey key)
	{
		try {
			// First throws when nothing matches. The catch turns that, and any other failure, into
			// null.
			return m_KVRecords != null 
				? (m_KVRecords.ContainsKey(key) ? m_KVRecords[key] : (TValue?)null)
				: m_Records?.First(v => v.IsEqualKey(key));
		}catch {
			return default(TValue?);
		}
	}

	/// <summary>
	/// The first record in file order, not the smallest key.
	/// </summary>
	public TValue? GetFirst() { return RecordCount > 0 ? m_Records[0] : (TValue?)null;}
}

/// <summary>
/// ローカルキャッシュ テーブル抽象クラス
/// </summary>
/// <typeparam name="TKey"></typeparam>
/// <typeparam name="TValue"></typeparam>
public abstract class CacheTable<TKey, TValue> : CacheMaster<TKey, TValue> 
	where TValue : struct, ICache<TKey>, ICloneableCache<TValue>
{
	/// <summary>
	/// 現在のm_recordsをバイナリで書き出す
	/// </summary>
	/// <returns>The encode.</returns>
	public byte[] Export()
	{
		// Serializes the records in their current list order.
		return JsonParser.EncodeToBytes(m_Records);
	}

	public bool IsLoaded { get; private set; }
	public CacheTable<TKey, TValue> Load(byte[] buff)
	{
		// A null buffer keeps the existing records and leaves IsLoaded unchanged.
		if (buff == null) return this;
		// Replaces the whole list. No key dictionary is built, so lookups scan.
		m_Records = JsonParser.DecodeList<TValue>(buff);
		IsLoaded = true;
		return this;
	}

	/// <summary>
	/// キー指定して同じレコードが存在したらメモリだけ置換する
	/// </summary>
	/// <param name="value">Value.</param>
	public bool Set(TValue value)
	{
		// Only the first record with the key is replaced. A copy is stored, not the caller's
		// value.
		if (RecordCount > 0)
		{
			var key = value.ToKey();
			var index = m_Records.FindIndex(v => v.IsEqualKey(key));
			if (index >= 0)
			{
				m_Records[index] = DeepCopy(value);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// レコードがひとつだけの場合 置換する
	/// </summary>
	/// <returns><c>true</c>, if only unique was set, <c>false</c> otherwise.</returns>
	/// <param name="value">Value.</param>
	public bool SetOnlyUnique(TValue value)
	{
		// Replaces the single record whatever its key.
		if (RecordCount == 1)
		{
			m_Records[0] = DeepCopy(value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// キー指定して同じレコードが存在したらメモリだけ置換するが
	/// なかった場合は追加する
	/// </summary>
	/// <param name="value">Value.</param>
	public void Upsert(TValue value)
	{
		// New records are appended at the end of the list.
		if (!Set(value))
		{
			// ない場合は追加する
			m_Records.Add(DeepCopy(value));
		}
	}

	/// <summary>
	/// 指定したレコードを削除する
	/// </summary>
	/// <returns><c>true</c>, if was deleted, <c>false</c> otherwise.</returns>
	/// <param name="value">Value.</param>
	public bool Delete(TValue value)
	{
		if (RecordCount > 0)
		{
			var key = value.ToKey();
			var index = m_Records.FindIndex(v => v.IsEqualKey(key));
			if (index >= 0)
			{
				m_Records.RemoveAt(index);
				return true;
			}
		}
		return false;
	}

	TValue DeepCopy(TValue value)
	{
		return value.DeepCopy();
	}
}
