/// <summary>
/// Hashes each UTF-16 char, not each byte, with 32-bit FNV-1a; a null string yields 0.
/// </summary>
internal sealed class Fnv1aHasher
{
	internal static uint ComputeHash(string s)
	{
		uint h = 0u;
		if (s != null)
		{
			h = 2166136261u;
			for (int i = 0; i < s.Length; i++)
			{
				h = (s[i] ^ h) * 16777619u;
			}
		}

		return h;
	}
}
