using System.Collections.Generic;

namespace syvelin
{
	// A JSON object. Keys are plain: "gui/components" is one key.
	internal class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> m_items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				return key != null && m_items.TryGetValue(key, out node) ? node : none;
			}
		}
		public override int Count { get { return m_items.Count; } }
	}
}
