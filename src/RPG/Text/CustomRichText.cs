using UnityEngine;
using System.Globalization;

namespace RPG.Text
{
	/// <summary>
	/// Rich-text tags for RPGTextMesh: &lt;tag&gt;word&lt;/tag&gt; or &lt;tag=options&gt;word&lt;/tag&gt;,
	/// e.g. &lt;b&gt;bold&lt;/b&gt;, &lt;color=#FF8000&gt;orange&lt;/color&gt;,
	/// &lt;gradient=#FFFFFF,#000000&gt;shaded&lt;/gradient&gt;. Tags of the same name may nest.
	/// </summary>
	public static class CustomRichText
	{
		/// <summary>
		/// When a complete tag element named tag starts at text[index], gives its inner text in word
		/// and the text after '=' in options ("" when none), moves index to the last character of
		/// the closing tag, and returns true. Otherwise changes nothing and returns false.
		/// </summary>
		public static bool findTextIndex(string text, string tag, ref int index, ref string word, ref string options)
		{
			if (!IsOpenTag(text, index, tag))
			{
				return false;
			}

			int afterName = index + 1 + tag.Length;
			int openEnd = text.IndexOf('>', afterName);
			if (openEnd < 0)
			{
				return false;
			}

			string closeTag = "</" + tag + ">";
			int depth = 1;
			int pos = openEnd + 1;
			while (pos < text.Length)
			{
				if (string.CompareOrdinal(text, pos, closeTag, 0, closeTag.Length) == 0)
				{
					depth--;
					if (depth == 0)
					{
						options = (text[afterName] == '=') ? text.Substring(afterName + 1, openEnd - afterName - 1) : string.Empty;
						word = text.Substring(openEnd + 1, pos - openEnd - 1);
						index = pos + closeTag.Length - 1;
						return true;
					}
					pos += closeTag.Length;
				}
				else if (IsOpenTag(text, pos, tag))
				{
					depth++;
					pos++;
				}
				else
				{
					pos++;
				}
			}

			return false;
		}

		/// <summary>
		/// A colour from "#RRGGBB" or "#RRGGBBAA" (the '#' may be left out). Anything else gives
		/// white.
		/// </summary>
		public static Color ConvertColor(string s)
		{
			if (s == null)
			{
				return new Color(1f, 1f, 1f, 1f);
			}

			string value = s.Trim();
			if (value.StartsWith("#"))
			{
				value = value.Substring(1);
			}

			if (value.Length != 6 && value.Length != 8)
			{
				return new Color(1f, 1f, 1f, 1f);
			}

			float[] channel = new float[4] { 1f, 1f, 1f, 1f };
			for (int c = 0; c < value.Length / 2; c++)
			{
				int b;
				if (!int.TryParse(value.Substring(c * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
				{
					return new Color(1f, 1f, 1f, 1f);
				}
				channel[c] = b / 255f;
			}
			return new Color(channel[0], channel[1], channel[2], channel[3]);
		}

		// "<tag>" or "<tag=" at pos (so "<b" does not match "<bi>").
		private static bool IsOpenTag(string text, int pos, string tag)
		{
			int after = pos + 1 + tag.Length;
			if (pos < 0 || after >= text.Length || text[pos] != '<')
			{
				return false;
			}
			if (string.CompareOrdinal(text, pos + 1, tag, 0, tag.Length) != 0)
			{
				return false;
			}
			return text[after] == '>' || text[after] == '=';
		}
	}
}
