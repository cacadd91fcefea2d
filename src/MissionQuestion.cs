/*
 * On activation, sends the victory game event and shows the question from the pause menu's
 * Questions component. The phase completes once what Pop returns has finished.
 */
using UnityEngine;
using System.Collections;

public class MissionQuestion : LevelPhase
{
	Questions questions;
	
	public override void OnActivate()
	{
		GameEventSender.SendEvent(GameEvent.victory);
		
		questions = GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<Questions>();
		StartCoroutine("PopQuestion");
	}
	
	IEnumerator PopQuestion()
	{
		Debug.Log("Popping the question - waiting for an answer!");
		yield return questions.Pop();
		Debug.Log("Answer was given - ending level.");
		completed = true;
	}
}
