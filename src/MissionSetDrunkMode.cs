/*
 * On activation, sets the player's drunken flag. Over the next frames it forces the camera to the
 * wide third-person view and then to first person, and one second later sets the music volume to
 * full.
 */
using UnityEngine;
using System.Collections;

public class MissionSetDrunkMode : LevelPhase 
{
	AlcoholicInfluence alco;
	public CameraSwitch camSwitch;
	
	public override void OnActivate()
	{
		alco = GameObject.FindGameObjectWithTag("Player").GetComponent<AlcoholicInfluence>();
		alco.drunken = true;
		
		StartCoroutine("ToggleThroughViews");
	}
	
	IEnumerator ToggleThroughViews()
	{
		yield return null;
		camSwitch.ForceCameraStatus(CameraStatus.thirdPersonWide);
		yield return null;
		camSwitch.ForceCameraStatus(CameraStatus.firstPerson);
		yield return new WaitForSeconds(1f);
		AudioManager.SetMasterVolume(AudioLayer.music, 1f);
	}
}
