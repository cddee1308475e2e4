// Stand-in for Unity's Application, Screen, Time, Debug and the Header attribute (engine not available here).
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_loadedLevelName = "";

		// The scene's root objects not kept with DontDestroyOnLoad go at the end of the frame.
		public static void LoadLevel (string name)
		{
			EngineLoop.s_levelToLoad = name;
		}

		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate { get; set; }
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsEditor,
		IPhonePlayer,
		LinuxPlayer
	}

	public static class Screen
	{
		static int setting (string c_name, int c_default)
		{
			int v;
			return int.TryParse (Environment.GetEnvironmentVariable (c_name), out v) ? v : c_default;
		}

		public static int width { get { return setting ("SCREEN_WIDTH", 1920); } }
		public static int height { get { return setting ("SCREEN_HEIGHT", 1080); } }
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.Error.WriteLine (message);
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}
}
