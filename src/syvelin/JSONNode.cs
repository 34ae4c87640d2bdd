using System.Globalization;

namespace syvelin
{
	// A JSON value. This base node itself stands for "nothing" (a missing key, an index out of range, null):
	// it reads as "", 0, false and an empty array, indexes to nothing again and equals null.
	public class JSONNode
	{
		internal static readonly JSONNode none = new JSONNode();

		public virtual JSONNode this[string key] { get { return none; } }
		public virtual JSONNode this[int index] { get { return none; } }
		public virtual string Value { get { return string.Empty; } }
		public virtual int Count { get { return 0; } }

		public int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsFloat;
			}
		}
		public float AsFloat
		{
			get
			{
				float v;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
			}
		}
		public bool AsBool
		{
			get
			{
				bool v;
				return bool.TryParse(Value, out v) ? v : AsFloat != 0f;
			}
		}
		// a missing array reads as an empty one; a value that is not an array as null (the callers check it)
		public JSONArray AsArray { get { return this as JSONArray ?? (IsNone(this) ? new JSONArray() : null); } }

		public static implicit operator string(JSONNode node) { return node is null ? null : node.Value; }
		public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || IsNone(a) && IsNone(b); }
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		private static bool IsNone(object o) { return o == null || o.GetType() == typeof(JSONNode); }
	}
}
