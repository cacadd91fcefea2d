/*
 * Serializable inspector data for a selectable car: identifiers, three state icons, a lock flag
 * and a prefab.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCar
{
	public string ID = "CAR ID";
	public string screenName = "SCREEN NAME";
	
	public Texture2D icon_ACTIVE;
	public Texture2D icon_ROLLOVER;
	public Texture2D icon_INACTIVE;
	
	public bool locked;
	
	public GameObject prefab;
}
