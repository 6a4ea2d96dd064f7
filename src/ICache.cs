/// <summary>
/// キャッシュ用のキー
/// </summary>
/// <typeparam name="TKey"></typeparam>
public interface ICache<TKey>
{
	/// <summary>
	/// Produces the key that identifies this entry in a cache.
	/// </summary>
	TKey ToKey();
	bool IsEqualKey(TKey key);
}
