using System.Text;

public static class MD5
{
	// Lowercase hex MD5 of the string's UTF-8 bytes (the save file's value hashes).
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hash = global::System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		return global::System.Convert.ToHexString(hash).ToLowerInvariant();
	}
}
