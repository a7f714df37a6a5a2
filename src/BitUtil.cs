using System.Collections.Generic;

public static class BitUtil
{
	/// <summary>
	/// Appends the low bitCount bits of chunk to list, lowest bit first (bit n of the chunk is
	/// entry n of the chunk's block).
	/// </summary>
	public static void ToList(ref List<bool> list, long chunk, int bitCount)
	{
		for (int i = 0; i < bitCount; i++)
		{
			list.Add(((chunk >> i) & 1L) != 0);
		}
	}
}
