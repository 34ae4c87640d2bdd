// Stand-in for Unity's engine: Texture, Texture2D (PNG/JPG through StbImageSharp), RenderTexture, WebCamTexture (a generated image).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	// Pixels are kept bottom row first, as Unity does.
	public partial class Texture2D : Texture
	{
		Color32[] m_pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			m_pixels = new Color32[width * height];
		}

		public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
		public Color[] GetPixels() { return Array.ConvertAll(m_pixels, p => (Color)p); }
		public void SetPixels(Color[] colors) { m_pixels = Array.ConvertAll(colors, c => (Color32)c); }
		public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { m_pixels = (Color32[])colors.Clone(); }
		public void Apply() { }
		public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color32[w * h]; return true; }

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

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public partial struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	// The camera device: while playing, a fixed gradient image.
	public partial class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera", isFrontFacing = true } }; } }
		public string deviceName { get; set; } = "Camera";
		public bool isPlaying { get; private set; }
		public bool didUpdateThisFrame { get { return isPlaying; } }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }

		public WebCamTexture() : this(640, 480) { }
		public WebCamTexture(int width, int height) { this.width = width; this.height = height; }
		public WebCamTexture(string deviceName, int width, int height) : this(width, height) { this.deviceName = deviceName; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public Color GetPixel(int x, int y) { return new Color((float)x / width, (float)y / height, 0.5f, 1f); }
		public Color[] GetPixels()
		{
			Color[] c = new Color[width * height];
			for (int i = 0; i < c.Length; i++) c[i] = GetPixel(i % width, i / width);
			return c;
		}
		public Color32[] GetPixels32() { return Array.ConvertAll(GetPixels(), p => (Color32)p); }
	}
}
