/// <summary>
/// Two uint halves laid out sequentially, LowPart before HighPart.
/// </summary>
internal struct UInt32Pair
{
	public uint LowPart;
	public uint HighPart;
}
