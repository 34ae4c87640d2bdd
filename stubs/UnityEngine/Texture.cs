// Stand-in for Unity's engine: Texture, Texture2D (PNG/JPG through StbImageSharp), RenderTexture, WebCamTexture (a generated image).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum TextureWrapMode { Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	// Pixels are kept bottom row first, as Unity does.
	public class Texture2D : Texture
	{
		Color32[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored, and pixels are always stored as Color32,
		/// whereas Unity keeps the requested format and mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			m_pixels = new Color32[width * height];
		}

		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
		public void SetPixels32(Color32[] colors) { m_pixels = (Color32[])colors.Clone(); }
		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = img.Width; height = img.Height;
			m_pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					m_pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 p = m_pixels[y * width + x];
					int i = ((height - 1 - y) * width + x) * 4;
					data[i] = p.r; data[i + 1] = p.g; data[i + 2] = p.b; data[i + 3] = p.a;
				}
			MemoryStream ms = new MemoryStream();
			new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	// The camera device: while playing, a fixed gradient image.
	public class WebCamTexture : Texture
	{
		public bool isPlaying { get; private set; }

		public WebCamTexture(int width, int height) { this.width = width; this.height = height; }
		public WebCamTexture(int width, int height, int requestedFPS) : this(width, height) { }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public Color32[] GetPixels32()
		{
			Color32[] c = new Color32[width * height];
			for (int i = 0; i < c.Length; i++) c[i] = new Color((float)(i % width) / width, (float)(i / width) / height, 0.5f, 1f);
			return c;
		}
	}
}
