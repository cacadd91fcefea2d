/*
 * After each level load, makes this object's collider ignore collisions with every other collider
 * that sits on an active game object.
 */
using UnityEngine;

public class IgnoreCollisions : MonoBehaviour
{
	void OnLevelWasLoaded()
	{
		Collider[] allColliders = (Collider[])FindObjectsOfType(typeof(Collider));			
		Collider myCollider = collider;
		
		foreach(Collider c in allColliders)
		{
			if(c != myCollider && c.gameObject.active)
				Physics.IgnoreCollision(c, myCollider);
		}
	}
}
