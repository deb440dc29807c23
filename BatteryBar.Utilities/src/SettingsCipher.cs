/*
 * Encrypts and decrypts settings strings as base64 with one Rijndael cipher in CBC mode using a
 * fixed key and IV, and hashes strings to hex. Encrypt puts a four-character random prefix before
 * the data so that equal inputs give different output, and DecryptWith strips it again. Both
 * return null when the cipher step fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using BatteryBar.Utilities;

internal static class SettingsCipher
{
	#region Encrypted String Methods

	private static readonly string Key = "pLaE5hldCyJoz6fSgwajLA==";
	private static readonly string IV = "dNSp7d2ui86zBngOGUA21A==";
	private static SymmetricAlgorithm _SaAlgorithm = null;
	/// <summary>
	/// Built on first access and reused by every later call.
	/// </summary>
	private static SymmetricAlgorithm SaAlgorithm
	{
		get
		{
			if (_SaAlgorithm != null) return _SaAlgorithm;

			_SaAlgorithm = new RijndaelManaged();
			_SaAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
			_SaAlgorithm.IV = Convert.FromBase64String(IV);
			_SaAlgorithm.Key = Convert.FromBase64String(Key);
			_SaAlgorithm.Padding = PaddingMode.ISO10126;
			return _SaAlgorithm;
		}
	}

	public static string Decrypt(string CipherText)
	{
		return DecryptWith(CipherText, SaAlgorithm);
	}
	public static string DecryptWith(string CipherText, SymmetricAlgorithm SAlgo)
	{
		string Text = null;
		try
		{
			// Only CryptographicException is caught out here; a FormatException from bad base64
			// reaches the caller.
			using (MemoryStream instream = new System.IO.MemoryStream(Convert.FromBase64String(CipherText)))
			using (System.Security.Cryptography.CryptoStream stream = new CryptoStream(instream, SAlgo.CreateDecryptor(), CryptoStreamMode.Read))
			using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
			{
				try
				{
					Text = reader.ReadToEnd().TrimEnd('\0');
					// Two random bytes encode to four base64 characters ending in '=', which is
					// how the prefix is found. A text shorter than four characters makes Text[3]
					// throw; the inner catch logs it, and the trimmed text is returned unstripped.
					if (Text[3] == '=') Text = Text.Substring(4);
				}
				catch (Exception ex) { DebugLog.LogException(DebugLog.LogLevel.Warning, ex, null); }
			}

			if (!string.IsNullOrEmpty(Text))
				return Text;
		}
		catch (CryptographicException CryptEx) { DebugLog.LogException(DebugLog.LogLevel.Warning, CryptEx, null); }
		return null;
	}

	public static string Encrypt(string Data)
	{
		try
		{
			string Text;
			MemoryStream instream;
			CryptoStream stream;
			SymmetricAlgorithm SAlgo = SaAlgorithm;
			using (instream = new System.IO.MemoryStream(Data.Length))
			using (stream = new CryptoStream(instream, SAlgo.CreateEncryptor(), CryptoStreamMode.Write))
			using (System.IO.StreamWriter writer = new StreamWriter(stream))
			{
				byte[] rndbts = new byte[2];
				using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
					rng.GetBytes(rndbts);
				Data = Convert.ToBase64String(rndbts) + Data;
				try
				{
					writer.Write(Data);
				}
				catch (Exception ex)
				{
					DebugLog.LogException(DebugLog.LogLevel.Critical, ex, null);
					return null;
				}
				finally
				{
					// Closing flushes the final padded block, and MemoryStream.ToArray still works
					// on the closed stream.
					writer.Close();
					stream.Close();
					instream.Close();
				}

				Text = Convert.ToBase64String(instream.ToArray());
			}
			return Text;
		}
		catch (CryptographicException CryptEx)
		{
			DebugLog.LogException(DebugLog.LogLevel.Critical, CryptEx, null);
		}
		return null;
	}
	#endregion

	public static string ComputeMd5Hex(string input)
	{
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
		// Non-ASCII characters become '?' before hashing, and the 16-byte digest gives 32
		// lowercase hex characters.
		byte[] data = md5.ComputeHash(Encoding.ASCII.GetBytes(input));

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < data.Length; i++)
			sb.Append(data[i].ToString("x2"));

		return sb.ToString();
	}
}
