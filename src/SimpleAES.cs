using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption of saved keys and values (AES-256, CBC, PKCS7). Key and IV are fixed, so the same
/// text always encrypts to the same output: msystem looks saved values up by encrypting the key
/// again. Output is Base64 text; Decrypt takes that text back to the original string.
/// </summary>
public class SimpleAES
{
	// Fixed key and IV, derived from two plain phrases.
	private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("SimpleAES local save key"));
	private static readonly byte[] Vector = Sub16(SHA256.HashData(Encoding.UTF8.GetBytes("SimpleAES local save iv")));

	public string Encrypt(string plain)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			byte[] data = Encoding.UTF8.GetBytes(plain);
			return Convert.ToBase64String(aes.EncryptCbc(data, Vector, PaddingMode.PKCS7));
		}
	}

	public string Decrypt(string cipher)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			byte[] data = Convert.FromBase64String(cipher);
			return Encoding.UTF8.GetString(aes.DecryptCbc(data, Vector, PaddingMode.PKCS7));
		}
	}

	private static byte[] Sub16(byte[] bytes)
	{
		byte[] result = new byte[16];
		Array.Copy(bytes, result, 16);
		return result;
	}
}
