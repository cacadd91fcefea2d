/*
 * Marks the current mission as finished and successful when this phase activates, stops its timer,
 * then fades the screen out and loads the game-over scene.
 */
using UnityEngine;
using System.Collections;

public class EndMission : LevelPhase
{
	public override void OnActivate()
	{
		MissionControl.StopMissionTimer();
		MissionControl.currentMissionCompleted = true;
		MissionControl.currentMissionSuccess = true;
		StartCoroutine("FadeOutAndGo");
	}
	
	IEnumerator FadeOutAndGo()
	{
		Fader.Clear();
		yield return Fader.FadeOut(0.5f);
		Application.ExternalCall("SetGameActive", "false");
		Utils.LoadScene("06_GameOver");
	}
}
