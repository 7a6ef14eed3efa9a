// Stand-in for the Unity engine (not Unity's code): audio sources, clips and mixers that keep time
// and values but make no sound.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Silent placeholder art of a given length in seconds.</summary>
	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		/// <summary>Seconds into the clip; advances by Time.deltaTime each frame while playing.</summary>
		public float time;
		bool playing, paused;

		public bool isPlaying => playing;

		/// <summary>Starts the clip from the beginning (or goes on after Pause); nothing without a clip.</summary>
		public void Play()
		{
			if (clip is null) return;
			if (!paused) time = 0;
			playing = true;
			paused = false;
		}

		public void Stop()
		{
			playing = paused = false;
			time = 0;
		}

		public void Pause()
		{
			if (playing) paused = true;
			playing = false;
		}

		public void PlayOneShot(AudioClip clip) { }

		/// <summary>A clip stops at its end; time then stays at its length.</summary>
		internal void Advance(float dt)
		{
			if (!playing || clip is null) return;
			time += dt;
			if (time < clip.length) return;
			time = clip.length;
			playing = false;
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>Keeps exposed parameters by name (new AudioMixer()).</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		/// <summary>False (and 0) for a name never set.</summary>
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
