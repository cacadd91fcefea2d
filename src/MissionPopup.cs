using UnityEngine;
using System.Collections;

public class MissionPopup : LevelPhase 
{
	public string popupText = "Insert Popup Text";
	private PopupHandler handler;
	
	public override void Initialize()
	{
		handler = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PopupHandler>();
	}
	
	public override void OnActivate()
	{
		StartCoroutine("Activate");
	}
	
	IEnumerator Activate()
	{
		// Waits for the game to start so the popup is not shown under the intro.
		while(!MissionControl.gameStarted)
			yield return null;
			
		yield return new WaitForSeconds(0.2f); //To fix clumping with other popups.
		//It's IMPORTANT that popup text is set BEFORE the handler is called.
		MissionControl.currentGoalDescription = popupText;
		handler.PopUp(popupText, 3f,Color.white,PopupType.message);
	}
}
