// Stand-in for the Unity engine: time, input, screen, application, saved preferences, resources and scenes,
// as a 720 x 1280 phone would give them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, time;
		internal static float fixedTime;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		internal static void Reset() { deltaTime = unscaledDeltaTime = time = fixedTime = 0f; timeScale = 1f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch? finger;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static int touchCount { get { return finger.HasValue ? 1 : 0; } }
		/// <summary>
		/// The index is ignored, so every index gives the one finger, while Unity throws for an
		/// index not below touchCount. With no finger, reading Value throws here.
		/// </summary>
		public static Touch GetTouch(int index) { return finger.Value; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		/// <summary>The host's finger: down, moved or lifted at a screen point.</summary>
		internal static void SetTouch(Vector2 screen, TouchPhase phase) { finger = new Touch { position = screen, phase = phase }; }

		/// <summary>After a frame a new or moved finger rests, and a lifted one is gone.</summary>
		internal static void EndFrame()
		{
			if (!finger.HasValue) return;
			Touch t = finger.Value;
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) finger = null;
			else { t.phase = TouchPhase.Stationary; finger = t; }
		}

		internal static void Reset() { finger = null; keys.Clear(); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout;
	}

	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		public static int targetFrameRate;
		public static bool isEditor { get { return false; } }
		/// <summary>The device's language: English unless the setting GAME_LANGUAGE names another.</summary>
		public static SystemLanguage systemLanguage
		{
			get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English; }
		}
		/// <summary>Where saves go: the folder the setting GAME_DATA_PATH names, else one under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ballgame");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>The pages the device opened, in order.</summary>
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("[device] open " + url); }
		public static void Quit() { Runtime.QuitRequested = true; Debug.Log("[device] the app quits"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				string file = FilePath;
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once. Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the app quits, and this stub has no Save.
		/// </summary>
		static void Set(string key, string typed) { Values[key] = typed; File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }
		static string Get(string key, char type) { return Values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null; }

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); File.WriteAllText(FilePath, "{}"); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Text assets from the shipped Resources folder, the prefab stand-ins, and blank audio clips.</summary>
		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object o)) return o;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".xml", ".txt", ".json" })
				if (File.Exists(file + ext)) o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
			if (o == null && path.StartsWith("Audio/")) o = new AudioClip { name = Path.GetFileName(path) };
			if (o == null)
			{
				Runtime.BuildingAsset = true;
				try { o = Scenes.Prefabs.Build(path); }
				finally { Runtime.BuildingAsset = false; }
			}
			if (o != null) loaded[path] = o;
			return o;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame, as Unity does.</summary>
		public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
	}
}
