using UnityEngine;

/// <summary>
/// Fits this camera's viewport to a fixed aspect once, before other scripts read the rect.
/// </summary>
public class SetViewportAspect : MonoBehaviour
{
	public KeepSide keep;	//Keep a side size defining aspect
	public float aspect = 2; //Aspect raltion
	public AspectAlign alignX = AspectAlign.center; //Align view on X axis
	public AspectAlign alignY = AspectAlign.center; //Align view on Y axis

	// Use this for initialization
	void Awake()
	{
		// Screen size at Awake is used; later resolution changes are not followed.
		camera.rect = AspectOld.ChangeNormalizedRect(aspect, keep, alignX, alignY, camera.rect);
	}
}
