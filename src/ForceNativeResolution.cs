using UnityEngine;

public class ForceNativeResolution : MonoBehaviour
{
	Resolution[] resolutions;
	Resolution nativeResolution;
	Resolution windowedResolution;

	// Use this for initialization
	void Start () {
		resolutions = Screen.resolutions;
		windowedResolution = new Resolution();
		// Size used for windowed mode; kept here but not applied in this class.
		windowedResolution.width = 928; //hopefully gets the highest resolution playable in windowed mode
		windowedResolution.height = 522;
		// Assumes Screen.resolutions is ordered ascending and non-empty.
		nativeResolution = resolutions[resolutions.Length-1]; //Highest supported resolution of display
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Screen.fullScreen)
		{
			Resolution curRes = Screen.currentResolution;
			// Resets when the width or the height differs from native.
			if(curRes.width != nativeResolution.width || curRes.height != nativeResolution.height)
			{
				Screen.SetResolution(nativeResolution.width, nativeResolution.height, true);
			}
		}
	}
}
