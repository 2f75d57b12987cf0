// Stand-in for Unity's audio (AudioSource, AudioClip, UnityEngine.Audio's AudioMixer and AudioMixerSnapshot):
// nothing is heard. A source keeps its play state (a one-shot clip ends after its length, in unscaled time); a
// mixer keeps its float parameters.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		bool playing;
		float startTime;

		// Without a clip, or looping, it plays until stopped.
		public bool isPlaying {
			get {
				if (playing && !loop && clip != null && Time.realtimeSinceStartup - startTime >= clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)) {
					playing = false;
				}
				return playing;
			}
		}

		public void Play() {
			playing = true;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			parameters[name] = value;
			return true;
		}
	}

	public class AudioMixerSnapshot : Object {
		public void TransitionTo(float timeToReach) {
		}
	}
}
