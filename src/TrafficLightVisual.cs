/*
 * Shows one traffic light's current colour on a model. At Start it finds its TrafficLight by
 * number under the control transform, and after that it copies the light's colour into a texture
 * and glow whenever the colour changes.
 */
using UnityEngine;

public class TrafficLightVisual : MonoBehaviour {

    private TrafficLight target;
    public Transform control, barPivot;
    public int positioning, number;
    public Texture[] lightTextures;
	public Renderer[] glows;

    private LightColor currentColor = LightColor.red;
	private bool visible = true;

	private void Start() {
		// Calculate barPivot
		if(barPivot != null) {
			Vector3 off = barPivot.position - transform.position;
			float l = off.magnitude;
			
			// Raises barPivot's x scale to at least its distance from this object; a larger
			// existing scale is kept.
			if(barPivot.localScale.x < l)
				barPivot.localScale = new Vector3(l, barPivot.localScale.y, barPivot.localScale.z);
		}

		// The target comes from a child whose name ends in this visual's number; if several match,
		// the last one wins.
		foreach(Transform tl in control) {
			string[] split = tl.name.Split(' ');
			int lightNumber;
			
			if(int.TryParse(split[split.Length - 1], out lightNumber)) {
				if(lightNumber == number) {
					target = (TrafficLight)tl.GetComponentInChildren(typeof(TrafficLight));
				}
			}
		}
		currentColor = target.color;
		SetColor(currentColor);
	}

	private void SetColor(LightColor set) {
		// Entries 0, 1 and 2 of lightTextures and glows stand for red, orange and green; a glow is
		// switched on only while the light is visible.
		switch(set) {
		case LightColor.red: 
			renderer.material.SetTexture("_MainTex", lightTextures[0]);
			glows[0].enabled = visible;
			glows[1].enabled = false;
			glows[2].enabled = false;
			break;
		case LightColor.orange: 
			renderer.material.SetTexture("_MainTex", lightTextures[1]);
			glows[0].enabled = false;
			glows[1].enabled = visible;
			glows[2].enabled = false;
			break;
		case LightColor.green: 
			renderer.material.SetTexture("_MainTex", lightTextures[2]);
			glows[0].enabled = false;
			glows[1].enabled = false;
			glows[2].enabled = visible;
			break;
		}
	}

	/// <summary>
	/// The current colour is reapplied, so the glows are off while culled and on when visible again.
	/// </summary>
	private void OnCullGraphics(bool on) {
		visible = on;
		SetColor(currentColor);
	}

    void Update() {
		// The new colour is always recorded but applied only while visible; OnCullGraphics applies
		// it later.
		if(currentColor != target.color){
			currentColor = target.color;		
			if(visible) SetColor(currentColor);
		}
    }


}
