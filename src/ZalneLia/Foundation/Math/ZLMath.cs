namespace ZalneLia.Foundation.Math
{
	/// <summary>
	/// 数値計算
	/// </summary>
	public static class ZLMath
	{
		/// <summary>
		/// インデックスを 0～max（max を含む）の範囲に循環させる
		/// max を超えると 0 に、0 未満は max になる
		/// </summary>
		public static int IndexOperation(int index, int max)
		{
			if (index > max)
			{
				return 0;
			}
			if (index < 0)
			{
				return max;
			}
			return index;
		}
	}
}
