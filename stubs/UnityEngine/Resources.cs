// Stand-in for Unity's engine: Resources (files of the Resources/ folder beside the program).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
		internal static void Clear() { s_cache.Clear(); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// <program folder>/Resources/<path>.<any extension>; a path that is not there gives null.
		// Texture2D from an image; Material and Font named after the path (a Material takes the image as its texture).
		public static Object Load(string path, Type type)
		{
			if (s_cache.TryGetValue((path, type), out Object cached) && cached) return cached;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = null;
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
					if (!f.EndsWith(".cs") && !f.EndsWith(".meta")) { file = f; break; }
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			Object o = null;
			if (type.IsAssignableFrom(typeof(Texture2D)) && image)
			{
				Texture2D t = new Texture2D(2, 2);
				if (t.LoadImage(File.ReadAllBytes(file))) o = t;
			}
			else if (type == typeof(Material))
				o = new Material(Shader.Find("Diffuse")) { mainTexture = image ? Load(path, typeof(Texture2D)) as Texture : null };
			else if (type == typeof(Font)) o = new Font();
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			return s_cache[(path, type)] = o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
