/*
 * Gives objects a looping positional sound picked from weighted clips, with a static registry of
 * all instances used to meet minimum counts per clip. Awake picks a clip, possibly none, and
 * registers the instance. One second later, Start lets an instance without sound take the first
 * clip whose atLeast count is still unmet across the registry, then starts playback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class AudioPick
{
	public AudioClip clip;
	public float odds = 0.02f;
	public int atLeast = 1;
}

public class RandomAudioSource : MonoBehaviour {

	public AudioPick[] picks;
	AudioClip[] clips;
	float[] odds;
	static List<RandomAudioSource> sources = new List<RandomAudioSource>();
	AudioSource src;
	Transform player;
	bool inside = false;

	void Awake()
	{
		clips = new AudioClip[picks.Length];
		odds = new float[picks.Length];
		for(int i=0; i < picks.Length; i++)
		{
			clips[i] = picks[i].clip;
			odds[i] = picks[i].odds;
		}
		AudioClip toLoad = (AudioClip)Utils.PickRandom(clips, odds);
		MakeAudio(toLoad);
		sources.Add(this);
	}

	void MakeAudio(AudioClip p)
	{
		if(p != null)
		{
			src = AudioManager.PlayClip(p, 0.9f, transform);
			src.dopplerLevel = 2f;
			src.loop = true;
			src.minDistance = 2f;
			src.maxDistance = 13f;
			src.Stop();
			player = GameObject.FindWithTag("Player").transform;
		}
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(1);
		if(src == null)
		{
			int[] cntrs = new int[clips.Length];
			foreach(var ras in sources)
			{
				if(ras.src != null)
				{
					// Clips of sources with other lists are not counted here.
					int idx = Array.IndexOf(clips, ras.src.clip);
					if(idx >= 0) cntrs[idx]++;
				}
			}
			for(int i=0; i < cntrs.Length; i++)
			{
				if(cntrs[i] < picks[i].atLeast)
				{
					MakeAudio(clips[i]);
					break;
				}
			}
		}
		if(src != null)
			src.Play();
	}

	void OnDisable()
	{
		// This clears the shared static list, which removes every instance, not only this one.
		sources.Clear();
	}

	void SetSound(bool on)
	{
		if(on)
			src.Play();
		else
			src.Pause();
	}

	void ManageAudio()
	{
		// Sound plays within 30 units of the player and pauses outside, switching only when the
		// state changes.
		bool isIn = (player.position - transform.position).magnitude < 30;
		if(isIn != inside)
		{
			inside = isIn;
			SetSound(isIn);
		}
	}
}
