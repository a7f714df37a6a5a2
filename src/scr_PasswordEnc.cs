using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Password (and secret answer) as sent to the server: the SHA-256 of its UTF-8 bytes, as 64
/// lower-case hex digits. The plain text never leaves the device.
/// </summary>
public static class scr_PasswordEnc
{
	public static string GetEncPassword(string plain)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(plain));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
