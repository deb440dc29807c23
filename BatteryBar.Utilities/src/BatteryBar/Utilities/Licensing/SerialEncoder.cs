/*
 * Turns a string into Base64 text by DES-encrypting its ASCII bytes with a fixed key and IV, and
 * reverses that process. EncodeString appends a zero byte after the text, and DecodeString stops
 * reading at the first zero byte, so that marker decides where the decoded text ends. Both methods
 * catch and log exceptions instead of throwing; EncodeString then returns null, and DecodeString
 * returns null or whatever text it had read so far.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BatteryBar.Utilities.Licensing
{
    internal static class SerialEncoder
    {
        static readonly byte[] _key = Encoding.ASCII.GetBytes("YOUR_KEY");
        static readonly byte[] _IV = Encoding.ASCII.GetBytes("YOUR_IV_");
        /// <summary>
        /// DES needs an 8-byte key and an 8-byte IV; any other length makes the Key or IV setter
        /// throw.
        /// </summary>
        static SymmetricAlgorithm CreateAlgorithm()
        {
            SymmetricAlgorithm algorithm = new DESCryptoServiceProvider();
            algorithm.IV = _IV;
            algorithm.Key = _key;
            return algorithm;
        }

        public static string DecodeString(string encoded)
        {
            MemoryStream stream = null;
            CryptoStream cryptoStream = null;
            StringBuilder sb = null;
            try
            {
                stream = new MemoryStream(Convert.FromBase64String(encoded));

                SymmetricAlgorithm algorithm = CreateAlgorithm();
                cryptoStream = new CryptoStream(stream, algorithm.CreateDecryptor(), CryptoStreamMode.Read);
                sb = new StringBuilder();
                // stream.Length is the ciphertext length, an upper bound on the number of
                // plaintext bytes, and the zero marker normally ends the loop sooner. Without a
                // marker, ReadByte returns -1 at the end, Convert.ToChar throws, and the text read
                // so far is returned. Each byte becomes one char, matching the ASCII encoding.
                for (int i = 0; i < stream.Length; i++)
                {
                    int c = cryptoStream.ReadByte();
                    if (c == 0)
                        break;
                    sb.Append(Convert.ToChar(c));
                }
            }
            catch (Exception ex)
            {
                DebugLog.LogException(ex);
            }
            finally 
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return sb == null ? null : sb.ToString();
        }

        public static string EncodeString(string value)
        {
            MemoryStream stream = null;
            CryptoStream cryptoStream = null;
            try
            {
                // The capacity is only a starting size, and the stream grows as ciphertext is
                // written. A null value throws here, and the method returns null.
                stream = new MemoryStream(value.Length);

                SymmetricAlgorithm algorithm = CreateAlgorithm();
                cryptoStream = new CryptoStream(stream, algorithm.CreateEncryptor(_key, _IV), CryptoStreamMode.Write);

                byte[] valueToEncode = Encoding.ASCII.GetBytes(value);

                cryptoStream.Write(valueToEncode, 0, valueToEncode.Length);
                cryptoStream.WriteByte(0);
            }
            catch (Exception ex)
            {
                DebugLog.LogException(ex);
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
            finally
            { 
                // Closing the CryptoStream writes the final padded block into the memory stream,
                // so it must happen before ToArray. MemoryStream.ToArray still works after the
                // stream is closed.
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }

                if (stream != null )
                {
                    stream.Close();
                }
            }
            return stream == null ? null : Convert.ToBase64String(stream.ToArray());
        }
    }
}
