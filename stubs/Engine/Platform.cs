// Stand-in for the Unity engine: application, input, time, screen, system and device services, fed and set by the player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, Android = 11 }

	public static class Application
	{
		// Folders on disk under Root (default: the current directory's "appdata"); each is made when first asked for.
		public static string Root { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "appdata");
		public static string persistentDataPath => Dir("persistent");
		public static string temporaryCachePath => Dir("cache");
		// The game's data folder; unset, "data" under Root.
		public static string DataPath { get; set; }
		public static string dataPath => DataPath ?? Dir("data");
		public static string streamingAssetsPath => Dir("streaming");
		static string Dir(string sub) { string d = Path.Combine(Root, sub); Directory.CreateDirectory(d); return d; }

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		// The application's identifier (its package name on Android), set by the build; a plain one by default.
		public static string identifier { get; set; } = "com.example.game";

		// The last URL opened, and whether the game asked to quit; both read by the player and tests.
		public static string LastOpenedURL { get; set; }
		public static bool QuitRequested { get; set; }

		public static void OpenURL(string url) { LastOpenedURL = url; }
		public static void Quit() { QuitRequested = true; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase) { this.fingerId = fingerId; this.position = position; this.phase = phase; }
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	// Unity's key numbers (ASCII for characters); the game also casts plain numbers, e.g. 27 for the back key.
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27,
		A = 97, B = 98, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112,
		R = 114, T = 116, U = 117, V = 118, X = 120, Y = 121,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, Menu = 319,
	}

	// Reads what the player feeds. Feed before the frame's Update: SetKey/SetButton hold until changed ("Down" and "Up"
	// answer for the frame where the state changed); SetAxis holds its value; SetTouches gives this frame's touches,
	// and at Engine.Step a Began or Moved touch carries on as Stationary and an Ended or Canceled one is dropped.
	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touches = new Touch[0];

		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetButton(string buttonName, bool down) { if (down) buttons.Add(buttonName); else buttons.Remove(buttonName); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetTouches(params Touch[] current) { touches = current ?? new Touch[0]; }
		// Characters typed this frame ("\n" for Return, "\b" for backspace), as Unity's Input.inputString.
		public static string inputString { get; set; } = "";

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
		public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
		public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName) && !lastButtons.Contains(buttonName);
		public static bool GetButtonUp(string buttonName) => !buttons.Contains(buttonName) && lastButtons.Contains(buttonName);
		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		internal static void Reset()
		{
			keys.Clear(); lastKeys.Clear(); buttons.Clear(); lastButtons.Clear(); axes.Clear();
			touches = new Touch[0];
			inputString = "";
		}

		internal static void EndFrame()
		{
			lastKeys = new HashSet<KeyCode>(keys);
			lastButtons = new HashSet<string>(buttons);
			inputString = "";
			List<Touch> next = new List<Touch>();
			foreach (Touch t in touches)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) next.Add(new Touch(t.fingerId, t.position, TouchPhase.Stationary));
			touches = next.ToArray();
		}
	}

	// Advanced by Engine.Step: deltaTime is the last step, time and realtimeSinceStartup the sum of steps.
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	// Screen size in pixels, set by the player (cameras take their pixel size from it).
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
		public static string graphicsDeviceName { get; set; } = "None";
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { AspectFill = 2, Fill = 3 }

	// No device: vibration and movies are only counted.
	public static class Handheld
	{
		public static int VibrateCount { get; set; }
		public static string LastMovie { get; set; }
		public static void Vibrate() { VibrateCount++; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { LastMovie = path; return true; }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	// Values kept in PlayerPrefs.json under Application.persistentDataPath, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}
		static void Put(string key, string value) { Values[key] = value; Save(); }

		public static void SetInt(string key, int value) => Put(key, value.ToString());
		public static void SetFloat(string key, float value) => Put(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Put(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out string s) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string s) ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	// No Java here: calls do nothing and give defaults (a blank object where one is asked for, so chains of calls go on).
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T Get<T>(string fieldName) => Blank<T>();
		public T GetStatic<T>(string fieldName) => Blank<T>();
		public T Call<T>(string methodName, params object[] args) => Blank<T>();
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
		static T Blank<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
