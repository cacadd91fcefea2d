/*
 * A full-screen sepia image effect whose strength fades. Setting showEffect starts a fade in or a
 * fade out. The component is enabled before fading in and disabled only after a fade out
 * completes.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Image Effects/Sepia Tone")]
[ExecuteInEditMode]
public class SepiaToneEffect : ImageEffectBase
{
	
	public Vector4 sepiaColor = new Vector4 (0.191f, -0.054f, -0.221f, 0.0f);
	
	private float blend;
	
	public float fadeInTime = 0.5f;
	public float fadeOutTime = 0.5f;
	
	private bool _showEffect = false;

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat ("_Blend", blend);
		material.SetVector ("_Color", sepiaColor);
		Graphics.Blit (source, destination, material);
	}
	
	public bool showEffect{
		get{ return _showEffect; }
		set{
			if(value != _showEffect){
				_showEffect = value;
				if(_showEffect){
					SwitchOn();
				}else{
					SwitchOff();
				}
			}
		}
	}
	
	public void SwitchOn(){
		enabled = true;
		// Any running fade is stopped first, so two fades cannot write blend at the same time.
		StopAllCoroutines();
		StartCoroutine(FadeTo(1f, fadeInTime));
	}
	
	public void SwitchOff(){
		StopAllCoroutines();
		StartCoroutine(FadeOut());
	}
	
	IEnumerator FadeOut(){
		yield return StartCoroutine(FadeTo(0f, fadeOutTime));
		enabled = false;
	}
	
	IEnumerator FadeTo(float to, float duration){
		float from = blend;
		// The duration scales with the distance left to go. For example, fading from 0.4 to 1 with
		// fadeInTime 0.5 takes 0.3 s.
		Timer timer = new Timer(Mathf.Abs(to - from) * duration, true);
		while(timer){
			blend = Mathf.Lerp(from, to, timer.progress);
			yield return null;
		}
		// Snaps to the exact target once the timer ends.
		blend = to;
	}
}
