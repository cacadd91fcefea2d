// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and WrapMode (Unity engine): named
// states whose time and weight advance with game time (Time.timeScale applies); no pose is computed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		public WrapMode wrapMode = WrapMode.Default;

		List<AnimationState> states;
		float syncedAt;

		/// <summary>Adds a state named newName that plays clip (the host does what the inspector did).</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			Sync();
			m_Clips.Add(clip);
			m_Names.Add(newName);
			states.Add(new AnimationState(this, clip, newName));
		}

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string name]
		{
			get
			{
				Sync();
				foreach (AnimationState s in states) if (s.name == name) return s;
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			Sync();
			return states.ToArray().GetEnumerator();
		}

		/// <summary>Fades the state in and every other playing state out over fadeLength; faded-out states stop.</summary>
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState target = Get(animation);
			if (target == null) return;
			foreach (AnimationState s in states)
			{
				if (s == target) continue;
				if (s.enabled) s.FadeTo(0f, fadeLength, true);
			}
			if (!target.enabled)
			{
				target.enabled = true;
				target.weight = 0f;
			}
			target.FadeTo(1f, fadeLength, false);
		}

		/// <summary>Fades the state's weight to targetWeight over fadeLength, leaving the other states alone.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState target = Get(animation);
			if (target == null) return;
			if (!target.enabled)
			{
				target.enabled = true;
				target.weight = 0f;
			}
			target.FadeTo(targetWeight, fadeLength, false);
		}

		/// <summary>Stops the state and rewinds it.</summary>
		public void Stop(string name)
		{
			AnimationState s = Get(name);
			if (s != null) s.Stop();
		}

		AnimationState Get(string name)
		{
			AnimationState s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
			return s;
		}

		/// <summary>Brings every state up to the current game time (the engine advances them each frame).</summary>
		internal void Sync()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				for (int i = 0; i < m_Clips.Count; i++) states.Add(new AnimationState(this, m_Clips[i], m_Names[i]));
				syncedAt = Engine.time;
			}
			float dt = Engine.time - syncedAt;
			syncedAt = Engine.time;
			if (dt <= 0f || !enabled || gameObject == null || !gameObject.activeInHierarchy) return;
			foreach (AnimationState s in states) s.Step(dt);
		}

		internal bool Holds(AnimationState s) { return !destroyed && states != null && states.Contains(s); }
	}

	public sealed class AnimationState
	{
		readonly Animation owner;
		readonly AnimationClip m_Clip;
		readonly string m_Name;
		bool m_Enabled;
		float m_Time, m_Weight, m_Speed = 1f;
		WrapMode m_WrapMode;
		float fadeTarget, fadeRate;
		bool fading, stopWhenFaded;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			m_Clip = clip;
			m_Name = name;
			m_WrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
		}

		/// <summary>False once the state's Animation is gone.</summary>
		public static implicit operator bool(AnimationState s) { return s != null && s.owner.Holds(s); }

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip == null ? 0f : m_Clip.length; } }
		public bool enabled { get { owner.Sync(); return m_Enabled; } set { owner.Sync(); m_Enabled = value; } }
		public float time { get { owner.Sync(); return m_Time; } set { owner.Sync(); m_Time = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get { owner.Sync(); return m_Speed; } set { owner.Sync(); m_Speed = value; } }
		public float weight { get { owner.Sync(); return m_Weight; } set { owner.Sync(); m_Weight = value; fading = false; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { owner.Sync(); m_WrapMode = value; } }

		internal void FadeTo(float target, float fadeLength, bool stop)
		{
			owner.Sync();
			stopWhenFaded = stop;
			if (fadeLength <= 0f)
			{
				m_Weight = target;
				fading = false;
				if (stop && target <= 0f) Stop();
				return;
			}
			fadeTarget = target;
			fadeRate = Mathf.Abs(target - m_Weight) / fadeLength;
			fading = true;
		}

		internal void Stop()
		{
			owner.Sync();
			m_Enabled = false;
			m_Time = 0f;
			fading = false;
		}

		/// <summary>Once (and Default) stops and rewinds at the end; ClampForever holds the last frame; Loop and
		/// PingPong run on, so normalizedTime passes 1, as in the engine.</summary>
		internal void Step(float dt)
		{
			if (!m_Enabled) return;
			if (fading)
			{
				m_Weight = Mathf.MoveTowards(m_Weight, fadeTarget, fadeRate * dt);
				if (m_Weight == fadeTarget)
				{
					fading = false;
					if (stopWhenFaded && m_Weight <= 0f) { m_Enabled = false; m_Time = 0f; return; }
				}
			}
			m_Time += dt * m_Speed;
			float len = length;
			if (m_WrapMode == WrapMode.Once || m_WrapMode == WrapMode.Default)
			{
				if (m_Time >= len || m_Time < 0f) { m_Enabled = false; m_Time = 0f; }
			}
			else if (m_WrapMode == WrapMode.ClampForever)
				m_Time = Mathf.Clamp(m_Time, 0f, len);
		}
	}
}
