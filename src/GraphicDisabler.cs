/*
 * Turns this object's child renderers on or off by distance to the Player-tagged object and tells
 * the listed scripts through OnCullGraphics, acting only when the in-range state flips.
 */
using UnityEngine;

public class GraphicDisabler : MonoBehaviour
{
		private Renderer[] renderers;
		public MonoBehaviour[] scripts;
		private Transform player;
		public float range =80;
		/// <summary>
		/// Starts true, so nothing is sent until the player is first out of range.
		/// </summary>
		private bool on = true;
		// Use this for initialization
		void Start()
		{
				player = GameObject.FindWithTag("Player").transform; 
				renderers = GetComponentsInChildren<Renderer>();
				
		}
		
		void SetCull(bool on)
		{
				foreach (Renderer childRenderer in renderers)
				{ 
						childRenderer.enabled = on;
				}
				foreach (MonoBehaviour mb in scripts)
        		{
					mb.SendMessage("OnCullGraphics", on, SendMessageOptions.DontRequireReceiver);
        		}
		}
		
		// Update is called once per frame
		void LateUpdate()
		{
				float d = (player.position - transform.position).magnitude;
				bool inRange = d < range;
				if (inRange != on)
				{
						on = inRange;
						SetCull(on);
				}
		}
		
}
