/*
 * Inspector settings for a HUD element: hull texture, camera and two texture corner points.
 */
using UnityEngine;


public class HullPlacer : HUDElement
{
    public Texture2D hull;
    public Camera source;
    public Vector2 topLeftPointInTexture = new Vector2(10f, 10f);
    public Vector2 bottomRightPointInTexture = new Vector2(246f, 246f);
}
