/*
 * Keeps one marker object under the minimap camera for each tracked transform. Each frame,
 * positions are mapped into worldBounds space, flattened to x/z, taken relative to the player,
 * rotated by the player's facing and clamped into the camera's view, shrunk by half a marker plus
 * borderOffset. Markers pushed to the edge become a rotated pointer; the rest show the indicator.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniMapMarker : MonoBehaviour
{
	float baseScale;
	public Texture2D indicator;
	public Texture2D pointer;

	List<Marker> markers;
	public float scale = 0.04f;
	public GameObject prefab;
	public Transform player;
	Camera cam;
	Texture2D currentTexture;
	Bounds worldBounds;

	public Vector2 borderOffset = new Vector2(8,8);
	
	void Awake()
	{	
		// The parent must carry the minimap camera. Its starting orthographic size is the
		// reference for scaling, so doubling the size later doubles marker scale and keeps the
		// on-screen size.
		cam = (Camera)transform.parent.GetComponent(typeof(Camera));
		baseScale = cam.orthographicSize;
		
		MinimapControl minimap = (MinimapControl)FindObjectOfType(typeof(MinimapControl));
		if (minimap != null)
		{
			worldBounds = new Bounds(minimap.gameBounds.center, minimap.gameBounds.size);
		}

		markers = new List<Marker>();
	}
	
	public void AddMarker(Transform t, Color c)
	{
		GameObject obj = (GameObject)Instantiate(prefab,Vector3.zero, Quaternion.identity);
		obj.renderer.material.color = c;
		obj.transform.parent =        transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		// Uses the same layer as this object so the minimap camera renders the marker.
		obj.layer =                   gameObject.layer;
		Marker m = new Marker(t, obj.transform);
		markers.Add(m);
		SetTexture(m, pointer);
	}

	/// <summary>
	/// currentTexture is one field shared by all markers, so it records whichever marker was set
	/// last; each marker's own texture is read from its material.
	/// </summary>
	void SetTexture(Marker m, Texture2D t)
	{
		currentTexture = t;
		m.mark.renderer.material.mainTexture = t;
	}

	
	public void RemoveMarker(Transform t)
	{
		Marker tar = null;
		foreach (Marker m in markers)
		{
			// Keeps the last match, so only one marker is removed per call.
			if (m.source == t)
			{
				tar = m;
			}
		}
		
		if (tar != null)
		{
			Destroy(tar.mark.gameObject);
			markers.Remove(tar);
		}
	}
	
	Vector3 BoxClamp(Vector3 v, Vector2 box, out bool clamped)
	{
		// Scales the vector uniformly by the smallest ratio needed to fit the box, keeping its
		// direction: (10, 2) in box (5, 5) gives 0.5, so the result is (5, 1) and clamped is true.
		float zScale = 1.0f;
		if (v.x > box.x)
		{
			zScale = Mathf.Min(box.x / v.x,zScale);
		}
		 
		if (v.y > box.y)
		{
			zScale = Mathf.Min(box.y / v.y,zScale);
		}
		 
		if (v.x < -box.x)
		{
			zScale = Mathf.Min(-box.x / v.x,zScale);
		}
		 
		if (v.y < -box.y)
		{
			zScale = Mathf.Min(-box.y / v.y,zScale);
		}

		clamped = zScale < 1.0f;
		return v * zScale;
	}

	void Update()
	{
		if (player == null)
		{
			GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
			if (playerObject != null) player = playerObject.transform;
		}
		if (player == null) return;

		bool clamped;
		float playerFacing = player.rotation.eulerAngles.y;
		Vector3 playerPoint = Utils.TransformToBoundsSpace(player.position, worldBounds);
		playerPoint = new Vector3(playerPoint.x, playerPoint.z, 0); // Project to 2d

		foreach (Marker m in markers)
		{
			Vector3 markerPoint = Utils.TransformToBoundsSpace(m.source.position, worldBounds);
			markerPoint = new Vector3(markerPoint.x, markerPoint.z, 0); // Project to 2d
			Vector3 relativePos = markerPoint - playerPoint;
			Vector3 minimapPos = Quaternion.Euler(0,0,playerFacing) * relativePos;
			
			// Constrain visibility to the map bounds.
			float camSize = cam.orthographicSize;
			float ar = cam.aspect;
			
			// Half the last-set texture plus border, taken as a fraction of viewport width, pulls
			// the clamp box inward so markers stay fully visible.
			float xOffset = ((currentTexture.width + borderOffset.x) / 2.0f) / cam.pixelRect.width;
			float yOffset = ((currentTexture.height + borderOffset.y) / 2.0f) / cam.pixelRect.height;
			
			m.mark.transform.localPosition = BoxClamp(minimapPos, new Vector2(
				camSize * ar * (1.0f - xOffset), 
				camSize * (1.0f - yOffset)), 
				out clamped);
			
			// Cope with differently sized minimaps
			m.mark.localScale = new Vector3(scale,scale,scale) * (cam.orthographicSize / baseScale);
			
			// Display markers differently when they are off the map.
			if (clamped)
			{
				// Off-map markers rotate to point along their direction from the player.
				m.mark.transform.localRotation = Quaternion.Euler(0,0, Utils.FullAngle(minimapPos, Vector3.up, -Vector3.right));
				if (m.mark.renderer.material.mainTexture != pointer)
				{
					SetTexture(m, pointer);
				}
			}
			else
			{
				if (m.mark.renderer.material.mainTexture != indicator)
				{
					SetTexture(m, indicator);
				}
			}
		}
	}
}
