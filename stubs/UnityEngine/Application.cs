// Stand-in for Unity's engine: Application, Debug, Time, Screen, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public enum DeviceType { Desktop }

	public static class Application
	{
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
		// EDEN_USER_DATA if set, else <program folder>/UserData.
		public static string persistentDataPath
		{
			get { return Environment.GetEnvironmentVariable("EDEN_USER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "UserData"); }
		}
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	// Fixed frame time: each frame lasts 1/30 s.
	public static class Time
	{
		const float FrameTime = 1f / 30f;
		public static float deltaTime { get { return FrameTime; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return time; } }
	}

	// Screen size in pixels: 1024x768.
	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}
}
