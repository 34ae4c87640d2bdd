using System.Globalization;
using UnityEngine;

// Colour and geometry helpers of the toolkit.
public static class syvelinMathUtility
{
	// "RRGGBBAA" or "RRGGBB" (alpha FF), with or without '#'; other text gives Color.clear.
	public static Color ColorFromHex(string hex)
	{
		hex = (hex ?? string.Empty).Replace("#", string.Empty);
		uint v;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return Color.clear;
		if (hex.Length == 6) v = v << 8 | 0xFF;
		return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
	}
	public static string ColorToHex(Color color)
	{
		Color32 c = color;
		return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
	}
	// The gateway's colour value: 0xRRGGBB.
	public static Color ColorFromUint32(uint value)
	{
		return new Color32((byte)(value >> 16), (byte)(value >> 8), (byte)value, 255);
	}
	public static uint ColorUint32FromColor(Color color)
	{
		Color32 c = color;
		return (uint)(c.r << 16 | c.g << 8 | c.b);
	}
	public static Color CreateRandomColor()
	{
		return new Color(Random.value, Random.value, Random.value, 1f);
	}
	public static float CreateRandomFloat(float min, float max)
	{
		return Random.Range(min, max);
	}
	// count samples of a sine wave in [0,1] making the given number of periods.
	public static float[] CreateWave(int count, int periods)
	{
		float[] wave = new float[count];
		for (int i = 0; i < count; i++) wave[i] = 0.5f + 0.5f * Mathf.Sin(2f * Mathf.PI * periods * i / count);
		return wave;
	}
	// The colour at t of a gradient of colours placed at ascending positions (a repeated position is a hard step).
	public static Color Gradient(Color[] colors, float[] positions, float t)
	{
		int i = 1;
		while (i < positions.Length - 1 && t > positions[i]) i++;
		float span = positions[i] - positions[i - 1];
		return Color.Lerp(colors[i - 1], colors[i], span > 0f ? (t - positions[i - 1]) / span : 1f);
	}
	// The size of an image fitted inside a box, keeping its aspect ratio.
	public static Vector3 LetterBox(Vector3 box, Vector3 image)
	{
		if (box.x * image.y <= box.y * image.x) return new Vector3(box.x, box.x * image.y / image.x, box.z);
		return new Vector3(box.y * image.x / image.y, box.y, box.z);
	}
}
