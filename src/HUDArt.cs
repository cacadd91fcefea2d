using UnityEngine;

// A display for HUD elements that do not require any data, but are
// simply there to look pretty.
public class HUDArt : HUDDisplay {
	protected override string GetDisplayValue() {
		// Null text; HUDDisplay still draws the background image.
		return null;
	}
}
