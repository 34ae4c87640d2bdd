namespace syvelin.Eden
{
	// A value frame of the gateway: the value of one parameter, held in bufferPtr from dataPtrIndex for dataSize bytes.
	public interface IFrame
	{
		uint parameterID { get; }
		syvelin.EProtocolDataFrameScope scope { get; }
		syvelin.EValue typeValue { get; }
		/// <summary>
		/// The value starts at dataPtrIndex, not at index zero.
		/// </summary>
		byte[] bufferPtr { get; }
		int dataPtrIndex { get; }
		int dataSize { get; }
		string GetAsString();
		byte GetAsUChar();
		uint GetAsUInt();
		float GetAsFloat();
	}
}
