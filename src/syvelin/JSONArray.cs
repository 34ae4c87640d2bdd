/*
 * A JSON array holding its items in parse order; an out-of-range index reads as the nothing node.
 */
using System.Collections.Generic;

namespace syvelin
{
	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> m_items = new List<JSONNode>();

		public override JSONNode this[int index] { get { return index >= 0 && index < m_items.Count ? m_items[index] : none; } }
		public override int Count { get { return m_items.Count; } }
		public List<JSONNode>.Enumerator GetEnumerator() { return m_items.GetEnumerator(); }
	}
}
