using UnityEngine;
using System.Collections;

public class Coroutines : MonoBehaviour
{
	private static Coroutines _instance = null;
 
    /// <summary>
    /// Finds or creates the single runner lazily; DontDestroyOnLoad keeps it alive across level
    /// loads.
    /// </summary>
    private static Coroutines instance
    {
        get
        {
            // Instance required for the coroutine to start
            if(_instance == null)
            {
                // Lets see if we have Singleton object already
                // (e.g. created by previously called StartCoroutine method)
                _instance = FindObjectOfType(typeof(Coroutines)) as Coroutines;
                if(_instance == null)
                {
                    // We don't have Singleton? Create new gameObject and attach 
                    // Singleton there.
                    GameObject obj = new GameObject("Coroutine Runner");
                    DontDestroyOnLoad(obj);
                                 
                    _instance = obj.AddComponent(typeof(Coroutines)) as Coroutines;
                }
            }
            return _instance;
        }
    }
 
    /// <summary>
    /// Coroutines belong to the shared runner rather than the caller, so they keep running after
    /// the caller is destroyed.
    /// </summary>
    public static Coroutine Run(IEnumerator function)
	{
	    return instance.StartCoroutine(function);
	}
}
