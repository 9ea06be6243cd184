/*
 * Turns a string into Base64 text of its AES-encrypted UTF-8 bytes, and back. Both directions
 * build the cipher through CreateAes with the same key and IV, so Decrypt only restores text made
 * by Encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// Encrypts the save file's XML with AES (fixed key and IV) to Base64 text, and back.
public static class DecryptEncrypt
{
	private static readonly byte[] Key = Encoding.UTF8.GetBytes("Hoops-AllStarBasketball-SaveKey!");
	private static readonly byte[] IV = Encoding.UTF8.GetBytes("Hoops-SaveIV-016");

	public static string Encrypt(string s)
	{
		using (Aes aes = CreateAes())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			byte[] plain = Encoding.UTF8.GetBytes(s);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	public static string Decrypt(string s)
	{
		using (Aes aes = CreateAes())
		using (ICryptoTransform decryptor = aes.CreateDecryptor())
		{
			// Input that is not Base64 throws here; ciphertext that is not a whole number of AES
			// blocks throws in TransformFinalBlock.
			byte[] cipher = Convert.FromBase64String(s);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = Key;
		aes.IV = IV;
		return aes;
	}
}
