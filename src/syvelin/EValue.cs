namespace syvelin
{
	// The type of a parameter value carried by a frame of the Eve gateway.
	public enum EValue
	{
		UChar,
		UInt,
		Float,
		CharString,
		BinaryData
	}
}
