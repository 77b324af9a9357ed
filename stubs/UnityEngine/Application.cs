// Stand-in for Unity 4's Application (Android, LoadLevel at frame end, Quit/OpenURL recorded) and AndroidJavaObject/Class: empty shells, only reached on paths the game guards; calls answer default.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		/// <summary>
		/// Always reports Android, unlike Unity, which reports the platform that is actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel => EngineHost.s_loadLevel >= 0 || EngineHost.s_loading;

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		public static void LoadLevel(int _index)
		{
			if (_index < 0 || EngineHost.LevelNames != null && _index >= EngineHost.LevelNames.Length)
			{
				Debug.LogError("Level " + _index + " couldn't be loaded because it is not in the build settings.");
				return;
			}
			EngineHost.s_loadLevel = _index;
		}

		public static void LoadLevel(string _name) => LoadLevel(EngineHost.LevelNames == null ? -1 : Array.IndexOf(EngineHost.LevelNames, _name));
		public static void Quit() => EngineHost.QuitRequested = true;
		/// <summary>
		/// This only records the URL, and Quit only sets a flag, whereas Unity opens the URL and
		/// closes the player.
		/// </summary>
		public static void OpenURL(string _url) => EngineHost.LastOpenedUrl = _url;
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string _className, params object[] _args)
		{
		}

		public void Call(string _methodName, params object[] _args)
		{
		}

		public T Call<T>(string _methodName, params object[] _args) => default;
		public T CallStatic<T>(string _methodName, params object[] _args) => default;

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className)
		{
		}
	}
}
