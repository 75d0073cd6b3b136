// Stand-in for the Unity engine API (AudioSource, AudioListener): no sound is played. A source keeps its settings
// and clip; Play makes it playing until Stop, or until a clip of known length (over 0 s) has run out of game time
// when not looping.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		private bool playing, paused;
		private float playStartTime, startOffset;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float spread { get; set; }

		/// <summary>True from Play until Stop, or until a non-looping clip of known length has run out.</summary>
		public bool isPlaying {
			get {
				if (playing && !loop && clip != null && clip.length > 0f && Time.time - playStartTime >= clip.length)
					playing = false;
				return playing;
			}
		}

		/// <summary>The play position in seconds: game time since Play, wrapped by a looping clip's length.</summary>
		public float time {
			get {
				if (!isPlaying)
					return startOffset;
				float elapsed = Time.time - playStartTime;
				return loop && clip != null && clip.length > 0f ? elapsed % clip.length : elapsed;
			}
			set {
				if (playing)
					playStartTime = Time.time - value;
				else
					startOffset = value;
			}
		}

		/// <summary>Starts from the position set while stopped, else from the start.</summary>
		public void Play() {
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay) {
			paused = false;
			playing = clip != null;
			playStartTime = Time.time + delay - startOffset;
			startOffset = 0f;
		}

		/// <summary>Plays nothing: a one-shot doesn't change the source's own clip or state.</summary>
		public void PlayOneShot(AudioClip clip) {
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
		}

		public void Stop() {
			playing = paused = false;
			startOffset = 0f;
		}

		/// <summary>Holds the play position until UnPause.</summary>
		public void Pause() {
			if (!isPlaying)
				return;
			startOffset = Time.time - playStartTime;
			playing = false;
			paused = true;
		}

		public void UnPause() {
			if (!paused)
				return;
			paused = false;
			PlayDelayed(0f);
		}
	}

	public class AudioListener : Behaviour {
		/// <summary>The global volume, kept.</summary>
		public static float volume { get; set; } = 1f;
	}
}
