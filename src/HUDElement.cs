/*
 * Base class for OnGUI HUD elements. It sends key events to GetInput and repaint events to
 * DrawHUD, and skips everything while show is false.
 */
using UnityEngine;

public abstract class HUDElement : MonoBehaviour {
	public bool show = true;
	
	void Awake() {
		// Turns off GUILayout for this element.
		useGUILayout = false;
	}
	
	void OnGUI() {
		if (!show) {
            return;
        }
		if (Event.current.type == EventType.KeyDown || Event.current.type == EventType.KeyUp) {
            GetInput();
        }
		if (Event.current.type == EventType.Repaint) {
            DrawHUD();
        }
	}
	
	protected virtual void DrawHUD() {
		// Draw the GUI here.
	}
	
	protected virtual void GetInput() {
	}
}
