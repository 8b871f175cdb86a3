using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts text kept on the device with AES. The result is Base64 of the IV and the cipher text.
/// </summary>
public class Encryptor
{
	static readonly byte[] KEY = Encoding.UTF8.GetBytes("Sg4mKq9Xv2Lr7Tz1Wb5Nc8Hd3Jf6Pe0Y");

	public string Encrypt(string plainText)
	{
		using (var aes = Aes.Create())
		{
			aes.Key = KEY;
			var cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
			return Convert.ToBase64String(aes.IV.Concat(cipherText).ToArray());
		}
	}

	public string Decrypt(string encrypted)
	{
		var bytes = Convert.FromBase64String(encrypted);
		using (var aes = Aes.Create())
		{
			aes.Key = KEY;
			return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
		}
	}
}
