/*
 * XORs the payload in place with a keystream seeded from three primer bytes and the payload
 * length, and chains each output byte to the previous input byte.
 */
using System.Management;

internal static class ByteCipher
{
	public static byte[] ApplyKeystream(byte[] primer, byte[] payload)
	{
		byte s1 = primer[1];
		int len = payload.Length;
		byte s2 = (byte)((len + 11) ^ (s1 + 7));
		uint s3 = primer[0] | ((uint)primer[2] << 8);
		s3 += (uint)s2 << 3;
		ushort xras = 0;
		for (int i = 0; i < len; i++)
		{
			if ((i & 1) == 0)
			{
				unchecked
				{
					s3 = s3 * 214013 + 2531011;
				}
				// Each generator step supplies two bytes, low byte first.
				xras = (ushort)(s3 >> 16);
			}
			byte enc = (byte)xras;
			xras >>= 8;
			byte temp = payload[i];
			payload[i] = (byte)(temp ^ s1 ^ (s2 + 3) ^ enc);
			s2 = temp;
		}
		return payload;
	}
}
