// Stand-in for the Unity engine (device side: Application, QualitySettings, Debug printing to standard output, Input fed by the host's taps).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, OSXWebPlayer, WindowsWebPlayer, IPhonePlayer, Android }

	public enum SystemLanguage { English, Japanese }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static NetworkReachability internetReachability
		{
			get { return EngineHost.Reachability; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return EngineHost.Language; }
		}

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(EngineHost.DataPath).FullName; }
		}

		public static string unityVersion
		{
			get { return "5.6.1f1"; }
		}

		public static string version
		{
			get { return EngineHost.Version; }
		}

		public static string identifier
		{
			get { return EngineHost.Identifier; }
		}

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only prints the URL; Unity would open it with the system's handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL " + url);
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}
	}

	public static class Input
	{
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && (EngineHost.frame == EngineHost.tapFrame || !EngineHost.inStep && EngineHost.frame + 1 == EngineHost.tapFrame);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && EngineHost.frame == EngineHost.tapFrame + 1;
		}
	}
}
