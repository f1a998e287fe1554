// Stand-in for the Unity engine: the frame step that the player calls, running coroutines and advancing time and input.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// The player's entry: after calling the game's Update each frame, call Engine.Step().
	public static class Engine
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		// Meshes handed to the (absent) renderer: one per sub-mesh set. The player or tests may reset it.
		public static int DrawCalls { get; set; }

		// Number of coroutines still running.
		public static int CoroutineCount => running.Count;

		// Ends one frame: resumes each coroutine whose wait is over, then rolls input and advances time by deltaTime.
		public static void Step(float deltaTime = 1f / 60f)
		{
			foreach (Coroutine c in running.ToArray()) {
				if (c.owner.destroyed) c.done = true;
				else if (c.Ready()) c.Advance();
			}
			running.RemoveAll(c => c.done);
			Input.EndFrame();
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.frameCount++;
		}

		// A fresh scene, as when a player starts: no objects, coroutines, input or time left from before.
		public static void Reset()
		{
			GameObject.live.Clear();
			running.Clear();
			Input.Reset();
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			DrawCalls = 0;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			c.Advance();
			if (!c.done) running.Add(c);
			return c;
		}
	}

	// Named by the engine's type list; the game draws through meshes only (counted in Engine.DrawCalls).
	public static class GL
	{
	}

	public static class Graphics
	{
	}

	public class YieldInstruction
	{
	}

	// Holds the coroutine to the first step at which Time.time has moved on by seconds.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running routine: nested IEnumerators run inside it; null, numbers and WaitForEndOfFrame wait one step,
	// WaitForSeconds its time, a WWW until done, another Coroutine until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float until;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		internal bool Ready()
		{
			switch (wait) {
			case WaitForSeconds _: return Time.time >= until;
			case WWW w: return w.isDone;
			case Coroutine c: return c.done;
			default: return true;
			}
		}

		internal void Advance()
		{
			while (stack.Count > 0) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (System.Exception e) {
					// As in Unity: the exception is logged and only this coroutine stops.
					Debug.LogError(e);
					done = true;
					return;
				}
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				if (y is WaitForSeconds s) until = Time.time + s.seconds;
				return;
			}
			done = true;
		}
	}
}
