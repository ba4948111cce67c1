namespace NTag
{
	/// <summary>共通関数</summary>
	internal static class Function
	{
		/// <summary>バイト配列の比較 (長さと内容が一致すれば true)</summary>
		public static bool ByteArrayCompare(byte[] a, byte[] b)
		{
			if (a == null || b == null || a.Length != b.Length)
			{
				return false;
			}
			return ByteArrayCompare(a, 0, b, 0, a.Length);
		}

		/// <summary>バイト配列の部分比較 (a[aOffset..] と b[bOffset..] の length バイト)</summary>
		public static bool ByteArrayCompare(byte[] a, int aOffset, byte[] b, int bOffset, int length)
		{
			if (a == null || b == null || a.Length - aOffset < length || b.Length - bOffset < length)
			{
				return false;
			}
			for (int i = 0; i < length; i++)
			{
				if (a[aOffset + i] != b[bOffset + i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
