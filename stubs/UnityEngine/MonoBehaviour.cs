// Stand-in for UnityEngine.MonoBehaviour: a script component whose Awake/OnEnable/Start/Update/... the frame
// loop (Engine) calls, with coroutines and Invoke timers.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			// Unity reports a coroutine method it cannot find as an error, but this stub writes
			// only a plain log line before returning null.
			if (m == null) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Coroutine.Start(this, e, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == this && c.methodName == methodName) c.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == this && c.stack.Count > 0 && c.stack.ToArray().Last() == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == this) c.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.time + time });
		}
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName); }
	}
}
