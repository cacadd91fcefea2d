/*
 * Groups coroutines so a caller can yield until all of them finish. Run starts each routine plus a
 * watcher that marks its CoSet completed. WaitForCompletion polls those flags once per frame, then
 * empties the set.
 */
using UnityEngine;
using System.Collections;

class CoSet
{
	public Coroutine func;
	public bool completed;
}

public class CoroutineSet
{
	ArrayList routines = new ArrayList();

	IEnumerator Wait()
	{
		bool comp;
		do
		{
			comp = true;

			foreach(CoSet c in routines)
				comp = c.completed && comp;
			yield return 1;
		}
		while(!comp);

		routines.Clear();
	}

	IEnumerator Check(CoSet c)
	{
		yield return c.func;
		c.completed = true;
	}

	public void Run(IEnumerator function)
	{
		CoSet c = new CoSet();
		c.func = Coroutines.Run(function);
		Coroutines.Run(Check(c));
		routines.Add(c);
	}

	public Coroutine WaitForCompletion()
	{
		return Coroutines.Run(Wait());	
	}
	
}
