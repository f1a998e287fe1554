// Stand-in for Unity's player: makes the camera and the game object, adds gameSystem, calls its messages in Unity's
// order each frame, runs the coroutines, feeds Input from arguments or an input file, and stops after the frames asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Player
{
	public readonly gameSystem Game;
	public int Frame { get; private set; }
	// The last exception a message threw; Unity logs it and goes on with the next frame, and so does the player.
	public Exception LastError { get; private set; }

	readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch>();
	readonly Dictionary<int, List<string>> script = new Dictionary<int, List<string>>();

	public Player(int width = 640, int height = 960)
	{
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		Game = camera.AddComponent<gameSystem>();
	}

	// Input lines: "FRAME touch down|move|up X Y [FINGER]", "FRAME key KEYCODE down|up", "FRAME button NAME down|up",
	// "FRAME text WORDS" (typed, then Return), "FRAME axis NAME VALUE" (a pad axis, held at VALUE, -1 to 1);
	// X and Y are screen pixels from the bottom left, as Unity gives them.
	public void Load(IEnumerable<string> lines)
	{
		foreach (string line in lines) {
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length < 3 || w[0].StartsWith("#")) continue;
			int frame = int.Parse(w[0]);
			if (!script.ContainsKey(frame)) script[frame] = new List<string>();
			script[frame].Add(string.Join(" ", w, 1, w.Length - 1));
		}
	}

	public void Touch(string action, float x, float y, int finger = 0)
	{
		TouchPhase phase = action == "down" ? TouchPhase.Began : action == "move" ? TouchPhase.Moved : TouchPhase.Ended;
		fingers[finger] = new Touch(finger, new Vector2(x, y), phase);
		Input.SetTouches(new List<Touch>(fingers.Values).ToArray());
		if (phase == TouchPhase.Ended) fingers.Remove(finger);
	}

	public void Key(string key, bool down)
	{
		Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true), down);
	}

	// Typed text for the next frame; "\n" ends it as the Return key would.
	public void Text(string text)
	{
		Input.inputString += text;
	}

	void Apply(string command)
	{
		string[] w = command.Split(' ');
		switch (w[0]) {
		case "touch": Touch(w[1], float.Parse(w[2]), float.Parse(w[3]), w.Length > 4 ? int.Parse(w[4]) : 0); break;
		case "key": Key(w[1], w[2] == "down"); break;
		case "button": Input.SetButton(w[1], w[2] == "down"); break;
		case "axis": Input.SetAxis(w[1], float.Parse(w[2])); break;
		case "text": Text(command.Substring(5) + "\n"); break;
		}
	}

	void Send(string message)
	{
		MethodInfo m = typeof(gameSystem).GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (m == null) return;
		try {
			m.Invoke(Game, null);
		} catch (TargetInvocationException e) {
			LastError = e.InnerException;
			Debug.LogError(message + ": " + e.InnerException);
		}
	}

	// One frame in Unity's order: Awake and Start before the first Update, then Update, LateUpdate, coroutines.
	public void Step()
	{
		if (script.TryGetValue(Frame, out List<string> commands))
			foreach (string c in commands) Apply(c);
		if (Frame == 0) {
			Send("Awake");
			Send("Start");
		}
		Send("Update");
		Send("LateUpdate");
		Engine.Step();
		Frame++;
	}

	public void Run(int frames)
	{
		for (int i = 0; i < frames; i++) Step();
	}

	// dotnet run --project stubs/Player -- [--frames N] [--size WxH] [--input FILE] [--fps N] [--platform NAME]
	// NAME is a UnityEngine.RuntimePlatform (Android by default: pad buttons; WindowsPlayer: the keyboard).
	public static int Main(string[] args)
	{
		int frames = 60, width = 640, height = 960, fps = 60;
		string input = null;
		if (Directory.Exists("data")) Application.DataPath = Path.GetFullPath("data");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
			case "--frames": frames = int.Parse(args[i + 1]); break;
			case "--size": string[] s = args[i + 1].Split('x'); width = int.Parse(s[0]); height = int.Parse(s[1]); break;
			case "--input": input = args[i + 1]; break;
			case "--fps": fps = int.Parse(args[i + 1]); break;
			case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true); break;
			}
		}
		Player player = new Player(width, height);
		if (input != null) player.Load(File.ReadAllLines(input));
		// Frames are paced as Unity paces them (60 a second by default; 0 runs them as fast as possible), so downloads
		// and other real-time waits take the frames they would take on a device.
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < frames; i++) {
			player.Step();
			if (fps > 0) {
				int ahead = (int)((i + 1) * 1000L / fps - clock.ElapsedMilliseconds);
				if (ahead > 0) System.Threading.Thread.Sleep(ahead);
			}
		}
		Console.WriteLine("ran " + player.Frame + " frames" + (player.LastError != null ? "; last error: " + player.LastError.GetType().Name + ": " + player.LastError.Message : ""));
		return 0;
	}
}
