// Stand-in for UnityEngine audio (AudioSource, AudioClip, AudioListener); no sound is made (Unity engine is not on this machine).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		/// <summary>Seconds: samples / frequency.</summary>
		public float length => (float)samples / frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	/// <summary>Plays its clip until the clip's length has passed, or until Stop when looping.</summary>
	public class AudioSource : Behaviour
	{
		bool _started;
		float _start;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		public void Play() { _started = true; _start = Time.time; }
		public void Stop() { _started = false; }

		/// <summary>True from Play until the clip ends; a looping source plays until stopped.</summary>
		public bool isPlaying => _started && clip != null && (loop || Time.time < _start + clip.length);
	}

	public class AudioListener : Behaviour
	{
		static AudioListener() { Player.onReset += () => volume = 1f; }
		/// <summary>Master volume (back to 1 on Player.Reset).</summary>
		public static float volume { get; set; } = 1f;
	}
}
