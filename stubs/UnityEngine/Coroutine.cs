// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine): a running iterator that
// waits a frame for null or a number, scaled seconds for WaitForSeconds, a WWW until it is done, and
// another Coroutine (or a nested IEnumerator) until it ends.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly IEnumerator routine;
		internal bool done;
		int resumeFrame;
		float resumeTime;
		WWW waitWWW;
		Coroutine waitCoroutine;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (Engine.frameCount < resumeFrame) return false;
			if (waitWWW != null) return waitWWW.isDone;
			if (waitCoroutine != null) return waitCoroutine.done;
			return Engine.time >= resumeTime;
		}

		internal void Advance()
		{
			waitWWW = null;
			waitCoroutine = null;
			resumeTime = 0f;
			bool more;
			try { more = routine.MoveNext(); }
			catch (System.Exception e) { Engine.LogException(e); more = false; }
			if (!more || done) { Stop(); return; }
			resumeFrame = Engine.frameCount + 1;
			object y = routine.Current;
			if (y is WaitForSeconds w) resumeTime = Engine.time + w.seconds;
			else if (y is WWW www) waitWWW = www;
			else if (y is Coroutine c) waitCoroutine = c;
			else if (y is IEnumerator nested) waitCoroutine = Engine.StartCoroutine(owner, nested, null);
		}
	}
}
