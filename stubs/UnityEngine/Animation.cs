// Stand-in for UnityEngine's Animation (legacy), AnimationState, AnimationClip, Animator, AnimatorStateInfo,
// Avatar and RuntimeAnimatorController. No pose is computed: states keep their time, which runs with game time
// (Time.time) at the state's speed; a clip that does not loop stops at its end (at once for a blank clip of length 0).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal bool enabled;
		float t0;      // time at the anchor
		float anchor;  // game time from which the state runs (later than now while queued)
		float _speed = 1f;

		AnimationState() { }
		internal AnimationState(AnimationClip clip) { this.clip = clip; }

		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get; set; }

		static float Now { get { return Time.time; } }
		bool Loops { get { var m = wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode; return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever; } }
		internal bool running { get { Advance(); return enabled && Now >= anchor; } }

		public float time
		{
			get { Advance(); return enabled && Now >= anchor ? t0 + (Now - anchor) * _speed : t0; }
			set { t0 = value; if (enabled && Now >= anchor) anchor = Now; }
		}

		public float speed
		{
			get { return _speed; }
			set { if (running) { t0 = time; anchor = Now; } _speed = value; }
		}

		internal void Start(float at) { if (running) t0 = time; enabled = true; anchor = at; }
		internal void Stop() { enabled = false; t0 = 0f; }

		// Game time at which this state ends on its own (infinity when it loops or stands still).
		internal float endTime
		{
			get
			{
				Advance();
				if (!enabled) return Now;
				if (Loops || _speed == 0f) return float.PositiveInfinity;
				float start = Math.Max(anchor, Now), t = time;
				return start + Math.Max(0f, _speed > 0f ? (length - t) / _speed : t / -_speed);
			}
		}

		void Advance()
		{
			if (!enabled || Now < anchor || Loops) return;
			float t = t0 + (Now - anchor) * _speed;
			if ((_speed >= 0f && t >= length) || (_speed < 0f && t <= 0f)) Stop();
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// [Serializable] states, so that Instantiate copies them for the clone
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip _clip;

		public AnimationClip clip
		{
			get { return _clip; }
			set { _clip = value; if (value != null && Find(value.name) == null) states.Add(new AnimationState(value)); }
		}

		AnimationState Find(string name)
		{
			foreach (var s in states) if (s.name == name) return s;
			return null;
		}

		// The state of the named clip; a clip the art does not have is made blank (length 0) on first use.
		public AnimationState this[string name]
		{
			get
			{
				var s = Find(name);
				if (s == null) states.Add(s = new AnimationState(new AnimationClip { name = name }));
				return s;
			}
		}

		public bool isPlaying { get { foreach (var s in states) if (s.running) return true; return false; } }
		public bool IsPlaying(string name) { var s = Find(name); return s != null && s.running; }

		public bool Play() { return _clip != null && Play(_clip.name); }
		public bool Play(string animation)
		{
			var target = this[animation];
			foreach (var s in states) if (s != target) s.Stop();
			target.Start(Time.time);
			return true;
		}

		// Starts when every other playing state has ended (never, while one loops).
		public AnimationState PlayQueued(string animation)
		{
			var target = this[animation];
			float end = Time.time;
			foreach (var s in states) if (s != target && s.enabled) end = Math.Max(end, s.endTime);
			if (end <= Time.time) Play(animation);
			else target.Start(end);
			return target;
		}

		public void Stop() { foreach (var s in states) s.Stop(); }
		public void Rewind() { foreach (var s in states) s.time = 0f; }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}

	public sealed class Avatar : Object { }

	// A controller whose graph ships as data (<path>.controller.json under Resources) holds its states and transitions.
	public class RuntimeAnimatorController : Object
	{
		internal string defaultState;
		internal AnimatorGraphState[] states;
		internal AnimatorGraphTransition[] transitions;
	}

	// A state: full name ("Base Layer.idle"), clip length, and the animation events its clip sends (function at time).
	internal class AnimatorGraphState
	{
		internal string name;
		internal float length;
		internal AnimatorGraphEvent[] events;
	}

	internal class AnimatorGraphEvent
	{
		internal float time;
		internal string function;
	}

	// Taken when the bool parameter has the value, or, with no parameter, at the end of the from-state's clip.
	internal class AnimatorGraphTransition
	{
		internal string from;
		internal string to;
		internal string parameter;
		internal bool value;
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		public int nameHash { get { return hash; } }
	}

	// Parameters are kept; the current state is what Play last named, or, when the controller's graph ships as data,
	// where its transitions lead (run each frame after the scripts' Update, sending the clips' events as Unity does).
	public sealed class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		int stateHash;
		float stateTime;
		RuntimeAnimatorController controller;

		public Avatar avatar { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				if (value != null && value.defaultState != null) Play(value.defaultState);
			}
		}

		internal void Step(float dt)
		{
			if (controller == null || controller.states == null) return;
			AnimatorGraphState state = Array.Find(controller.states, s => StringToHash(s.name) == stateHash);
			if (state == null) return;
			float before = stateTime;
			stateTime += dt;
			foreach (var e in state.events ?? new AnimatorGraphEvent[0])
				if (e.time >= before && e.time < stateTime) Engine.Send(gameObject, e.function, null, SendMessageOptions.DontRequireReceiver);
			foreach (var t in controller.transitions)
				if (StringToHash(t.from) == stateHash && (t.parameter == null ? stateTime >= state.length : GetBool(t.parameter) == t.value))
				{
					Play(t.to);
					break;
				}
		}
		public AnimatorCullingMode cullingMode { get; set; }

		// Unity's hash of a name: CRC-32 of its UTF-8 bytes.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) crc = Texture2D.Crc(crc, b);
			return (int)(crc ^ 0xFFFFFFFF);
		}

		T Get<T>(string name) { return parameters.TryGetValue(name, out object v) && v is T t ? t : default(T); }

		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }

		// Full path names as Unity hashes them, e.g. "Base Layer.idle".
		public void Play(string stateName) { stateHash = StringToHash(stateName); stateTime = 0f; }
		public void Play(string stateName, int layer) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash }; }
		public bool IsInTransition(int layerIndex) { return false; }
	}
}
