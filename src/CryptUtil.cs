using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encodings of the protocol and of the game's saved data. Text is UTF-8. AES is AES-256-CBC
/// under the game's fixed key and IV, so the same input always gives the same output (saved keys
/// depend on that); a string form is the Base64 of the bytes.
/// </summary>
public static class CryptUtil
{
	// The game's own setting for locally kept data.
	const string AESKey = "local-data-key:0123456789abcdef!";
	const string AESIV = "local-data-iv:01";

	/// <summary>The session's packet key, from the PreLogin reply; it masks the battle log.</summary>
	public static string packetKey = string.Empty;
	/// <summary>The key the server announced for the next session.</summary>
	public static string nextPacketKey = string.Empty;

	public static string Base64Encode(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
	}

	/// <summary>Null or empty text comes back as it is.</summary>
	public static string Base64Decode(string base64)
	{
		if (string.IsNullOrEmpty(base64))
			return base64;
		return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
	}

	/// <summary>Base64 with '-' and '_' for '+' and '/', and no '=' padding, for URLs.</summary>
	public static string EncodeUrlSafeBase64(byte[] data)
	{
		return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	public static byte[] DecodeUrlSafeBase64(string text)
	{
		string base64 = text.Replace('-', '+').Replace('_', '/');
		return Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
	}

	/// <summary>
	/// The text's bytes XORed with the packet key (with the AES key before a session has one),
	/// URL-safe Base64, to go into a query string.
	/// </summary>
	public static string XOREncode(string text)
	{
		byte[] key = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(packetKey) ? AESKey : packetKey);
		byte[] data = Encoding.UTF8.GetBytes(text);
		for (int i = 0; i < data.Length; i++)
			data[i] ^= key[i % key.Length];
		return EncodeUrlSafeBase64(data);
	}

	public static byte[] AESEncrypt(byte[] data)
	{
		using (Aes aes = CreateAes())
			return aes.EncryptCbc(data, aes.IV);
	}

	public static byte[] AESDecrypt(byte[] data)
	{
		using (Aes aes = CreateAes())
			return aes.DecryptCbc(data, aes.IV);
	}

	public static string AESEncrypt(string text)
	{
		return Convert.ToBase64String(AESEncrypt(Encoding.UTF8.GetBytes(text)));
	}

	/// <summary>An empty text (nothing saved) decrypts to an empty text.</summary>
	public static string AESDecrypt(string base64)
	{
		if (string.IsNullOrEmpty(base64))
			return string.Empty;
		return Encoding.UTF8.GetString(AESDecrypt(Convert.FromBase64String(base64)));
	}

	static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes(AESKey);
		aes.IV = Encoding.ASCII.GetBytes(AESIV);
		return aes;
	}
}
