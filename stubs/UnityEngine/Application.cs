// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Application, RuntimePlatform, Time, Debug.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public sealed class Application
	{
		/// <summary>EngineHost.PersistentDataPath; the folder is made if it is not there.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = EngineHost.PersistentDataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The game is an Android build.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string version { get { return EngineHost.Version; } }

		public static string productName { get { return EngineHost.ProductName; } }

		public static bool isPlaying { get { return true; } }

		/// <summary>EngineHost.Run paces its frames to it (60 when not set).</summary>
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>No browser here: the address is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Ends EngineHost.Run after the current frame.</summary>
		public static void Quit()
		{
			EngineHost.s_QuitRequested = true;
		}

		/// <summary>At the end of this frame every object not kept by DontDestroyOnLoad is destroyed and the scene is built.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineHost.QueueSceneLoad(levelName);
		}

		public static void LoadLevel(string name)
		{
			EngineHost.QueueSceneLoad(name);
		}
	}

	public sealed class Time
	{
		/// <summary>Scaled seconds since the start, at the beginning of this frame.</summary>
		public static float time { get; internal set; }

		/// <summary>Scaled seconds since the last frame (real time, or EngineHost.FixedTimeStep).</summary>
		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; internal set; }

		public static float realtimeSinceStartup { get { return (float)EngineHost.s_Clock.Elapsed.TotalSeconds; } }
	}

	/// <summary>Log to the console: Log to standard output; warnings, errors and exceptions to standard error.</summary>
	public sealed class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception.ToString());
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
