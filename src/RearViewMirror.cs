using UnityEngine;

public class RearViewMirror : MonoBehaviour
{
	private Camera mirrorCam;
	public string mirrorRect;

    // Use this for initialization
    void Start ()
	{
        mirrorCam = gameObject.GetComponent<Camera>();
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Master2D rects are measured from the top; pixelRect is from the bottom, so Y is flipped,
		// e.g. y 10, height 100 on a 600 screen gives 490.
		Rect r = Master2D.Rectangle(mirrorRect);
		r.y = Screen.height-(r.y+r.height);
		mirrorCam.pixelRect = r;
    }
}
