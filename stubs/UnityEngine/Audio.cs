// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity engine): no sound is made, but a
// source plays its clip in real time (pitch sets the rate) until stopped or, unless looping, until the
// clip's length has passed.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float m_Length;
		/// <summary>The host makes the clips the scenes refer to; WWW makes downloaded ones.</summary>
		public AudioClip(string name, float length) { this.name = name; m_Length = length; }
		/// <summary>Seconds.</summary>
		public float length { get { return m_Length; } }
		/// <summary>Clips here are always loaded.</summary>
		public bool isReadyToPlay { get { return true; } }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public int priority = 128;
		public float dopplerLevel = 1f;

		bool playing, paused;
		float position;   // seconds into the clip
		float settledAt;  // Time.realtimeSinceStartup when position was last brought up to date

		/// <summary>Changing the clip stops the source.</summary>
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (ReferenceEquals(value, m_Clip)) return;
				Stop();
				m_Clip = value;
			}
		}
		public float pitch { get { return m_Pitch; } set { Settle(); m_Pitch = value; } }
		public bool isPlaying { get { Settle(); return playing && !paused; } }

		/// <summary>Starts the clip from the beginning, or resumes it after Pause.</summary>
		public void Play()
		{
			if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			Settle();
			if (!paused) position = 0f;
			paused = false;
			playing = m_Clip != null;
		}
		public void Stop()
		{
			playing = paused = false;
			position = 0f;
			settledAt = Engine.realtime;
		}
		public void Pause()
		{
			Settle();
			if (playing) paused = true;
		}

		/// <summary>Play on awake: the engine calls this when the source awakes.</summary>
		internal void OnAwake()
		{
			if (playOnAwake) Play();
		}

		void Settle()
		{
			float now = Engine.realtime;
			if (playing && !paused)
			{
				if (destroyed || !enabled || gameObject == null || !gameObject.activeInHierarchy || m_Clip == null) { Stop(); return; }
				position += (now - settledAt) * Mathf.Abs(m_Pitch);
				float length = m_Clip.length;
				if (position >= length)
				{
					if (!loop) { Stop(); return; }
					position = length > 0f ? position % length : 0f;
				}
			}
			settledAt = now;
		}
	}

	/// <summary>Where the scene is heard from.</summary>
	public class AudioListener : Behaviour { }
}
