/*
 * Instantiates the car chosen in mission select, or the default prefab, at the origin. It then
 * tags the car Player and sets the static initialised flag.
 */
using UnityEngine;

public class SpawnPlayerCar : MonoBehaviour
{
	public static bool initialised		= false;
	public GameObject defaultCar;
	
	void Awake()
	{
		if(MissionSelect.selectedCar != null && MissionSelect.selectedCar.prefab != null)
		{
			defaultCar = MissionSelect.selectedCar.prefab;
		}
		
		GameObject car = (GameObject)Instantiate(defaultCar, Vector3.zero, Quaternion.identity);
		car.tag	 = "Player";
		
		initialised = true;
	}
}
