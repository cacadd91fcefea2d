/*
 * Pressing Space turns this HUD element's attached camera on or off.
 */
using UnityEngine;

public class ToggleRearViewMirror : HUDElement
{

	protected override void GetInput ()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			camera.enabled = !camera.enabled;
		}
	}
}
