// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame and AsyncOperation:
// an IEnumerator that the frame loop resumes when what it yielded is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		float waitUntil;
		int waitFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, methodName = methodName };
			if (routine == null) { c.done = true; return c; }
			if (!owner.gameObject.inScene || !owner.gameObject.activeInHierarchy)
			{
				// Unity logs this refusal as an error, but this stub writes it as a plain log line
				// and returns a Coroutine that is already marked done.
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}

		internal bool waitsForEndOfFrame { get { return wait is WaitForEndOfFrame; } }

		// Whether what it waits for is over (WaitForEndOfFrame is resumed by the loop's end-of-frame step).
		internal bool Ready()
		{
			if (wait is WaitForEndOfFrame) return false;
			if (wait is Coroutine c) return c.done;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is WWW www) return www.isDone;
			if (Time.frameCount <= waitFrame) return false;
			return !(wait is WaitForSeconds) || Time.time >= waitUntil;
		}

		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0 || !owner || !owner.gameObject) { Stop(); return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				wait = y;
				waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				return;
			}
		}
	}
}
