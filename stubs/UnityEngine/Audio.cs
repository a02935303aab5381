// Stand-in for the engine's audio: AudioClip and AudioSource, with only the members GameSound
// uses. Nothing is heard; a source only keeps its clip, loop flag and volume, and plays from Play
// until Stop. Resources.Load gives a blank AudioClip named after the file (art is not shipped).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		private bool m_playing;

		public bool isPlaying
		{
			get { return m_playing; }
		}

		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}
}
