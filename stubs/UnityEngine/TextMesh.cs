// Stand-in for Unity's engine: TextMesh, Font and the text enums.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAlignment { Left }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float offsetZ { get; set; }
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
		public Color color { get; set; } = Color.white;
		public FontStyle fontStyle { get; set; }
		public bool richText { get; set; } = true;

		// Fixed-advance estimate: a line is characterSize * fontSize / 10 high (fontSize 0 counts as 16),
		// each character half a line wide; the box sits on the anchor at the local origin.
		internal Bounds LocalBounds()
		{
			string t = richText ? Regex.Replace(text ?? "", "<[^>]*>", "") : text ?? "";
			string[] lines = t.Split('\n');
			int chars = 0;
			foreach (string l in lines) chars = Math.Max(chars, l.Length);
			float line = characterSize * (fontSize > 0 ? fontSize : 16) / 10f;
			float w = chars * line * 0.5f, h = lines.Length * line * lineSpacing;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			return new Bounds(new Vector3(w * (0.5f - col * 0.5f), h * (row * 0.5f - 0.5f), offsetZ), new Vector3(w, h, 0f));
		}
	}
}
