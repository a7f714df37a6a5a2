using System;
using System.Globalization;
using System.Text;

namespace Syderex.CodeExtensions
{
	/// <summary>
	/// Conversions of table cells and settings (always text) to numbers and flags. A cell that is
	/// not a number (the table's "-" for none, an empty or a missing value) reads as 0 / false.
	/// Numbers are read with the invariant culture, so "1.5" is one and a half on every device.
	/// </summary>
	public static class OwlStringExtensions
	{
		public static int ToInt(this string s)
		{
			int value;
			int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static long ToInt64(this string s)
		{
			long value;
			long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static float ToSingle(this string s)
		{
			float value;
			float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static double ToDouble(this string s)
		{
			double value;
			double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			return value;
		}

		/// <summary>
		/// "1" and "true" (any case) are true; "0", "false" and anything else are false.
		/// </summary>
		public static bool ToBoolean(this string s)
		{
			if (s == null)
				return false;

			string t = s.Trim();
			if (t == "1")
				return true;
			if (t == "0")
				return false;

			bool value;
			bool.TryParse(t, out value);
			return value;
		}

		// Delete Space : removes every white-space character, also inside the text.
		public static string ToReplaceNoneSpace(this string s)
		{
			if (s == null)
				return null;

			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if (!char.IsWhiteSpace(s[i]))
					sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}
