/*
 * Waits frame by frame until the next scene by build index can be loaded, then loads it.
 */
using UnityEngine;
using System.Collections;

public class Dummy : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadNext());
	}
	
	private IEnumerator LoadNext()
	{
		while(!Application.CanStreamedLevelBeLoaded(Application.loadedLevel+1))
		{
			yield return 1;
		}
		Application.LoadLevel(Application.loadedLevel+1);
	}
}
