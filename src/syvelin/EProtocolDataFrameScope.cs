namespace syvelin
{
	// Why the gateway sent a value frame: a change applied to the plant (to every client), or the answer to a query.
	public enum EProtocolDataFrameScope
	{
		Physical,
		Response
	}
}
