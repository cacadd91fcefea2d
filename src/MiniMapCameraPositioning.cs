/*
 * Moves and turns the minimap camera each frame so the map follows the player. The player's world
 * position is first mapped into the game bounds from MinimapControl, then onto the map mesh's
 * bounds, with world z becoming map y, and the camera zooms out as the vehicle speeds up.
 */
using UnityEngine;

public class MiniMapCameraPositioning : MonoBehaviour
{
	public const	float	baseOrtho = 0.1f;
	public Transform player;
	public Transform map;
	private Bounds worldBounds;
	private Bounds mapBounds;
	private Vehicle engine;
	
	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
		MinimapControl mapControl = (MinimapControl)FindObjectOfType(typeof(MinimapControl));
		
		if(mapControl != null)
		{
			worldBounds = new Bounds(mapControl.gameBounds.center, mapControl.gameBounds.size);
		}
		
		mapBounds = map.GetComponent<MeshFilter>().mesh.bounds;
		engine = (Vehicle)player.GetComponent(typeof(Vehicle));
	}
	
	void Update()
	{
		Vector3 mapPos = Utils.TransformToBoundsSpace(player.position, worldBounds);
		mapPos.x = mapBounds.min.x + mapPos.x * mapBounds.size.x;
		mapPos.y = mapBounds.min.y + mapPos.z * mapBounds.size.y;
					
		transform.localPosition = new Vector3(-mapPos.x, -mapPos.y, 0);
		// The orthographic size runs from 0.1 at rest to 0.3 at speed 80 or above; e.g. speed 40
		// gives 0.1 + 0.5 * 0.2 = 0.2.
		camera.orthographicSize = baseOrtho + Mathf.Clamp01(engine.currentSpeed / 80f) * 0.2f;
	
		transform.localRotation = Quaternion.Euler(0, 0, -player.rotation.eulerAngles.y + 180);
	}
}
