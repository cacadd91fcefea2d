/*
 * Ends the game with type "Road" when the Player-tagged object enters this trigger.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			TrafficViolations.TriggerGameOver("Road");
		}
	}
}
