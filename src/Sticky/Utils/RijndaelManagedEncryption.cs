using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Sticky.Utils
{
	/// <summary>
	/// Keeps short texts such as saved credentials unreadable: AES (Rijndael with 128-bit blocks) in CBC
	/// mode under a key derived from the key text and salt, a fresh IV before each ciphertext, all as
	/// Base64.
	/// </summary>
	public static class RijndaelManagedEncryption
	{
		public static string EncryptRijndael(string text, string salt, string key)
		{
			using (Aes aes = CreateAes(salt, key))
			{
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
				return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
			}
		}

		public static string DecryptRijndael(string encryptedText, string salt, string key)
		{
			byte[] bytes = Convert.FromBase64String(encryptedText);
			using (Aes aes = CreateAes(salt, key))
			{
				int ivLength = aes.BlockSize / 8;
				return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(ivLength), bytes.AsSpan(0, ivLength)));
			}
		}

		private static Aes CreateAes(string salt, string key)
		{
			Aes aes = Aes.Create();
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(key, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 32);
			return aes;
		}
	}
}
