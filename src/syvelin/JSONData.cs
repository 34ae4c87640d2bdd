namespace syvelin
{
	// A string, number or boolean, kept as its text.
	internal class JSONData : JSONNode
	{
		private readonly string m_value;

		public JSONData(string value) { m_value = value; }

		public override string Value { get { return m_value; } }
	}
}
