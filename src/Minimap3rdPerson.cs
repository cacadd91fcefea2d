/*
 * Draws the minimap frame on every GUI pass and fits the map camera into the frame. The y value is
 * flipped because GUI space is top-down while pixelRect is bottom-up.
 */
using UnityEngine;

public class Minimap3rdPerson : MonoBehaviour
{
	public Camera mapCam;
	
	void Start()
	{
	}
	
	void OnGUI(){
		Master2D.Image("MINIMAP_HULL");
		Rect viewport = Master2D.Rectangle("MINIMAP_VIEWPORT");
		viewport.y = Screen.height - (viewport.y + viewport.height);
		mapCam.pixelRect = viewport;
	}
}
