// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: no sound is made, only the state kept.
// A source plays from Play until Stop; a looping one goes on, a one-shot ends when its clip's length has passed
// in real time (at once for a blank clip of length 0).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float startTime;
		float _volume = 1f;

		AudioClip _clip;

		// A new clip stops the one playing, as in Unity.
		public AudioClip clip { get { return _clip; } set { if (!ReferenceEquals(value, _clip)) playing = false; _clip = value; } }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

		public bool isPlaying
		{
			get
			{
				if (!playing) return false;
				if (loop) return true;
				float len = clip == null ? 0f : clip.length;
				if ((Time.realtimeSinceStartup - startTime) * Mathf.Abs(pitch) >= len) playing = false;
				return playing;
			}
		}

		public void Play() { playing = clip != null; startTime = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }

		// A one-shot mixes over the source's own clip and leaves its state alone.
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}
