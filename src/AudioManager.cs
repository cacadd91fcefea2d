/*
 * Plays and scales game audio by layer. A clip's layer comes from substrings in its name, and each
 * layer has a pooled Channel of reusable AudioSources under one persistent root, plus a per-layer
 * volume factor. A source's volume is the layer factor times the caller's desired volume times the
 * static masterVolume, and SetVolumeFor reapplies it whenever a layer level changes. Pooled
 * sources are told apart from sources already in the scene by a name prefix, and scene sources
 * keep their first-seen volume in a cache so rescaling does not compound. The singleton builds
 * itself on first access to instance, and fades run as coroutines on it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

internal class Channel
{
	private static GameObject _root;
	/// <summary>
	/// The root is created lazily and kept across scene loads, so pooled sources parented to it
	/// survive level changes.
	/// </summary>
	public static GameObject objectRoot
	{
		get
		{
			if(_root == null)
			{
				_root = new GameObject("AudioChannels");
				GameObject.DontDestroyOnLoad(_root);
			}
			return _root;
		}
	}

	/// <summary>
	/// AudioManager searches object names for this prefix to keep pooled sources out of the
	/// scene-source handling.
	/// </summary>
	internal static readonly string channelNamePrefix = "__AudioChannel__ ";
	private Transform[] objects;
	public AudioSource[] sources;
	/// <summary>
	/// These are unscaled volumes parallel to sources, reapplied whenever the layer level changes.
	/// </summary>
	public float[] desiredVolumes;
	/// <summary>
	/// This is the round-robin index of the next slot Play tries.
	/// </summary>
	private int current;
	private AudioLayer audioLayer;
	private bool loop;
	/// <summary>
	/// FadeMasterVolume sets this so that only one fade runs on a layer at a time.
	/// </summary>
	public bool fading = false;

	public Channel (AudioLayer l, int count, bool looping)
	{
		audioLayer = l;
		current = 0;
		objects = new Transform[count];
		sources = new AudioSource[count];
		desiredVolumes = new float[count];
		loop = looping;
		for(int i = 0; i < sources.Length; ++i)
		{
			CreateAudioSource(i);
		}
	}

	/// <summary>
	/// Besides filling the pool, this rebuilds a slot whose object was destroyed, for example
	/// together with a transform it had been parented to by Play.
	/// </summary>
	private AudioSource CreateAudioSource(int index)
	{
		objects[index] = new GameObject(channelNamePrefix + audioLayer + " " + index).transform;
		objects[index].parent = objectRoot.transform;
		sources[index] = (AudioSource)objects[index].gameObject.AddComponent(typeof(AudioSource));
		sources[index].loop = loop;
		sources[index].playOnAwake = false;
		if(loop)
		{
			sources[index].minDistance = 
			sources[index].maxDistance = 0;
		}
		return sources[index];
	}

	public void StopAll()
	{
		for(int i = 0; i < sources.Length; ++i)
		{
			AudioSource src = sources[i];
			if(!src) src = CreateAudioSource(i);
			src.Stop();
		}
	}

	public AudioSource Play(AudioClip clip, float desiredVolume, float pitch, Transform trans)
	{
		AudioSource src = null;
		// Advances current past playing sources and stops on the first idle one, checking at most
		// one full round. Example: with 3 sources, slot 1 playing and slot 2 idle, current ends at
		// 2 and the remaining pass re-reads slot 2.
		for(int i = 0; i < sources.Length; ++i)
		{
			src = sources[current];
			if(!src) src = CreateAudioSource(current);
			if(src.isPlaying)
			{
				current ++;
				if(current >= sources.Length) current = 0;
			}
		}
		// When every slot is busy nothing plays, a warning lists each clip, and the error
		// channel's source is returned instead.
		if(src.isPlaying)
		{
			string s = string.Empty;
			foreach(AudioSource a in sources)
				s += a.clip.name + " is " + a.isPlaying + "\n";
			Debug.LogWarning("Source already playing ("+src.clip.name+"). Create more channels? " + clip.name + " failed.\n" + s);
			return AudioManager.instance.error.sources[0];
		}

		desiredVolumes[current] = desiredVolume;

		// The pooled object moves to trans and is parented to it so the sound follows it; the
		// PlayClip overloads without a transform pass the shared root.
		objects[current].position = trans.position;
		objects[current].parent = trans;

		src.clip = clip;
		src.loop = loop;
		src.pitch = pitch;
		src.volume = AudioManager.GetVolumeFor(audioLayer, desiredVolume);
		
		// A clip that is not ready is assigned but not started, and its slot is still consumed
		// below.
		if(clip.isReadyToPlay)
		{
			src.Play();
		}

		// Advances past this slot so the next Play starts its search after it.
		current ++;
		if(current >= sources.Length) current = 0;
		
		return src;
	}
}

public class AudioManager : MonoBehaviour
{
	private static AudioManager _instance;
	
	/// <summary>
	/// A one-source channel used for the unknown layer and returned by Channel.Play when a pool is
	/// full.
	/// </summary>
	internal Channel error;
	/// <summary>
	/// Both arrays are indexed by the integer value of AudioLayer.
	/// </summary>
	private float[] layerToVolume;
	private Channel[] layerToChannel;
	// The volume each scene source was given, before any layer scaling.
	private Dictionary<AudioSource, float> sceneVolumes = new Dictionary<AudioSource, float>();
	public static readonly string musicPrefix = "music";
	public static readonly string effectPrefix = "sfx";
	public static readonly string envPrefix = "environment";
	public static readonly string voicePrefix = "voice";
	public static readonly string menuPrefix = "menu";
	public static readonly string miscPrefix = "misc";
	/// <summary>
	/// This is a global multiplier; changing it does not touch sources until the next SetVolumeFor
	/// or Play.
	/// </summary>
	public static float masterVolume = 1f;

	public static AudioManager instance
	{
		get 
		{
			// _instance is assigned before Initialize, so calls to instance made inside Initialize
			// return this object instead of building another.
			if(_instance == null)
			{
				GameObject go = new GameObject("AudioManager");
				_instance = (AudioManager)go.AddComponent(typeof(AudioManager));
				DontDestroyOnLoad(go);
				DontDestroyOnLoad(_instance);
				_instance.Initialize();
			}
			return _instance;
		}
	}

	internal void Initialize()
	{
		// Index 0 starts as null, and its volume factor below starts at 0.
		layerToChannel = new Channel[] {
						 null,
				new Channel(AudioLayer.music, 100, true),
				new Channel(AudioLayer.effects, 100, false),
				new Channel(AudioLayer.environment, 3, false),
				new Channel(AudioLayer.voice, 1, false),
				new Channel(AudioLayer.menu, 1, false),
				new Channel(AudioLayer.misc, 1, false)};
		layerToVolume = new float[] {0, 1, 1, 1, 1, 1, 1};
		
		// This runs before the error channel is stored, and null channel entries are skipped.
		ModifyAudioInScene();
		// The error channel overwrites the entry at the unknown layer's index.
		error = new Channel(AudioLayer.unknown, 1, false);
		layerToChannel[(int)AudioLayer.unknown] = error;
		
	}

	private static void ModifyAudioInScene()
	{
		AudioSource[] asources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource a in asources)
		{
			// Scene sources are rescaled from their cached original volume, and pooled sources
			// from their stored desired volumes.
			if(a.name.IndexOf(Channel.channelNamePrefix) == -1)
			{
				SetVolumeFor(a, SceneVolume(a));
			}
		}
		foreach(Channel c in instance.layerToChannel)
		{
			if(c != null)
				for(int i = 0; i < c.sources.Length; ++i)
				{
					SetVolumeFor(c.sources[i], c.desiredVolumes[i]);
				}
		}
	}
	
	/// <summary>
	/// The first match wins, checked in this order with case-sensitive substring search, so a name
	/// such as "sfx_music_hit" maps to effects.
	/// </summary>
	public static AudioLayer MapFileNameToLayer(string audioFileName)
	{
		if(audioFileName.IndexOf(effectPrefix) >= 0)
			return AudioLayer.effects;
		if(audioFileName.IndexOf(musicPrefix) >= 0)
			return AudioLayer.music;
		if(audioFileName.IndexOf(voicePrefix) >= 0)
			return AudioLayer.voice;
		if(audioFileName.IndexOf(envPrefix) >= 0)
			return AudioLayer.environment;
		if(audioFileName.IndexOf(menuPrefix) >= 0)
			return AudioLayer.menu;
		if(audioFileName.IndexOf(miscPrefix) >= 0)
			return AudioLayer.misc;

		Debug.LogWarning("Warning> "+ audioFileName + " could not be assigned a layer! Make sure it uses one of the following prefixes: "+ musicPrefix +", "+ effectPrefix +" or "+ voicePrefix);
		return AudioLayer.unknown;
	}
	
	/// <summary>
	/// Example: with the layer set to 0.3, a scene source first seen at 0.8 and masterVolume 1
	/// becomes 0.24, and setting the layer back to 1 restores 0.8.
	/// </summary>
	public static void SetMasterVolume(AudioLayer al, float volume)
	{
		instance.layerToVolume[(int)al] = volume;
		
		AudioSource[] allSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource aus in allSources)
		{
			// Skips pooled sources, sources without a clip, and clips that belong to another
			// layer.
			if(aus.name.IndexOf(Channel.channelNamePrefix) == -1 && aus.clip != null && MapFileNameToLayer(aus.clip.name) == al)
			{
				// Scales the source's own volume, so repeated calls do not compound.
				SetVolumeFor(aus, SceneVolume(aus));
			}
		}
		// The pooled channel is refreshed as well, so playing sources pick up the new layer level.
		Channel c = instance.layerToChannel[(int)al];
		for(int i = 0; i < c.sources.Length; ++i)
		{
			SetVolumeFor(c.sources[i], c.desiredVolumes[i]);
		}
	}
	
	public static float GetMasterVolume(AudioLayer al)
	{	
		return instance.layerToVolume[(int)al];
	}
	
	public static Coroutine FadeVolumeTo(AudioLayer al, float to, float time)
	{
		// The from value is the layer level read at the time of this call.
		return instance.StartCoroutine(instance.FadeMasterVolume(al, instance.layerToVolume[(int)al], to, time));
	}
	
	private IEnumerator FadeMasterVolume(AudioLayer al, float from, float to, float time)
	{
		Channel chan = layerToChannel[(int)al];
		// Waits for any fade already running on this layer to finish before starting.
		while(chan.fading)
			yield return 1;
		chan.fading = true;
		
		//Try to reuse this in the loop
		AudioSource[] allSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		ArrayList layerSources = new ArrayList();
		foreach(AudioSource aud in allSources)
		{
			if(aud.clip != null)
				if(MapFileNameToLayer(aud.clip.name) == al)
				{
					layerSources.Add(aud);
				}
		}
		
		// Real time is used, so the fade still progresses when the time scale is 0.
		float startTime = Time.realtimeSinceStartup;
		
		// If time is 0 or less, the loop is skipped and the layer jumps straight to the target.
		while(Time.realtimeSinceStartup - startTime < time)
		{
			// Example: fading from 1 to 0 over 2 seconds gives 0.75 after 0.5 seconds.
			layerToVolume[(int)al] = Mathf.Lerp(from, to, (Time.realtimeSinceStartup - startTime) / time);
			foreach(AudioSource aud in layerSources)
			{
				// Sources destroyed since the search are skipped by the implicit bool check.
				if(aud && aud.name.IndexOf(Channel.channelNamePrefix) == -1)
				{
					SetVolumeFor(aud, SceneVolume(aud));
				}
			}
			
			for(int i = 0; i<chan.sources.Length;++i)
			{
				SetVolumeFor(chan.sources[i], chan.desiredVolumes[i]);
			}
			
			yield return 1;
		}
		// Snaps to the exact target, because the last loop step stops short of it.
		layerToVolume[(int)al] = to;
		for(int i = 0; i < layerSources.Count; ++i)
		{
			AudioSource aud = layerSources[i] as AudioSource;
			// Scene sources end at their own volume under the end level; pooled ones at their desired volume.
			if(aud && aud.name.IndexOf(Channel.channelNamePrefix) == -1)
				SetVolumeFor(aud, SceneVolume(aud));
		}
		for(int i = 0; i<chan.sources.Length;++i)
		{
			SetVolumeFor(chan.sources[i], chan.desiredVolumes[i]);
		}
		
		// Releases the layer so that waiting fades can start.
		chan.fading = false;
	}
	public static AudioSource PlayClip(AudioClip clip, float desiredVolume)
	{
		return PlayClip(clip, desiredVolume, 1f, Channel.objectRoot.transform);
	}
	
	public static AudioSource PlayClip(AudioClip clip, float desiredVolume, float pitch)
	{
		return PlayClip(clip, desiredVolume, pitch, Channel.objectRoot.transform);
	}
	
	public static AudioSource PlayClip(AudioClip clip, float desiredVolume, Transform trans)
	{
		return PlayClip(clip, desiredVolume, 1f, trans);
	}
	
	public static AudioSource PlayClip(AudioClip clip, float desiredVolume, float pitch, Transform trans)
	{
		// The layer comes from the clip name, and unknown names go to the error channel.
		AudioLayer l = MapFileNameToLayer(clip.name);
		Channel c = instance.layerToChannel[(int)l];
		return c.Play(clip, desiredVolume, pitch, trans);
	}
	
	internal static float GetVolumeFor(AudioLayer l, float desiredVolume)
	{
		float layerVolume = instance.layerToVolume[(int)l];
		return layerVolume * desiredVolume * AudioManager.masterVolume;
	}
	
	private static float SceneVolume(AudioSource src)
	{
		// The first call stores the source's current volume, and later calls return that stored
		// value even after SetVolumeFor has changed the source.
		if(!instance.sceneVolumes.ContainsKey(src))
			instance.sceneVolumes[src] = src.volume;
		return instance.sceneVolumes[src];
	}
	
	/// <summary>
	/// Destroyed or null sources and sources without a clip are ignored, and the layer comes from
	/// the clip name, not from the owning channel.
	/// </summary>
	public static void SetVolumeFor(AudioSource src, float desiredVolume)
	{
		if(!src) return;
		if(src.clip != null)
		{
			AudioLayer l = MapFileNameToLayer(src.clip.name);
			src.volume = GetVolumeFor(l, desiredVolume);
		}
	}
	
	/// <summary>
	/// Stops the layer's pooled sources, recreating any that were destroyed, and every scene source
	/// whose clip maps to the layer.
	/// </summary>
	public static void StopAll(AudioLayer l)
	{
		Channel c = instance.layerToChannel[(int)l];
		c.StopAll();
		AudioSource[] allSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource aus in allSources)
		{
			if(aus.clip != null && MapFileNameToLayer(aus.clip.name) == l)
			{
				aus.Stop();
			}
		}
	}

	/// <summary>
	/// Effects are stopped on every scene load.
	/// </summary>
	void OnLevelWasLoaded()
	{
		StopAll(AudioLayer.effects);
	}

	private IEnumerator WaitForFadeImpl(AudioLayer l)
	{
		// Finishes only once the layer level reaches 0 or below; otherwise it keeps yielding
		// indefinitely.
		while(instance.layerToVolume[(int)l] > 0f)
		{
			yield return 1;
		}
	}

	public static Coroutine WaitForFade(AudioLayer l)
	{
		return instance.StartCoroutine(instance.WaitForFadeImpl(l));
	}


}
