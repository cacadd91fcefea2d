/*
 * Posts game events to the highscore server as a pipe-joined string with a keyed hash,
 * rate-limited by static state. Each accepted send starts a 5-second cooldown and counts toward a
 * cap of 8, and sends made while either limit applies are dropped until the cooldown ends or Reset
 * clears them.
 */
using UnityEngine;
using System.Collections;

public class GameEventSender
{
	private static int maxEvents = 8;
	private static int events = 0;
	private static float cooldownPeriod = 5f;
	private static bool cooldown = false;
	private static bool canSend
	{
		get
		{
			return !cooldown && events < maxEvents;
		}
	}

	public static void Reset()
	{
		events = 0;
		cooldown = false;
	}

	public static void SendEvent(GameEvent gameEvent, string violationType, string collidee)
	{
		SendEvent(new string[]{gameEvent.ToString(), violationType, collidee});
	}

	public static void SendEvent(GameEvent gameEvent, string violationType, float speedExcess, float speedLimit)
	{
		SendEvent(new string[]{gameEvent.ToString(), violationType, speedExcess.ToString(), speedLimit.ToString()});
	}

	public static void SendEvent(GameEvent gameEvent)
	{
		SendEvent(new string[]{gameEvent.ToString()});
	}

	public static void SendEvent(GameEvent gameEvent, string extraInfo)
	{
		SendEvent(new string[]{gameEvent.ToString(), extraInfo});
	}

	private static void SendEvent(params string[] parameters)
	{
		// A blocked event is dropped, not queued.
		if(!canSend) return;

		Coroutines.Run(SubmitEvent(parameters));
		Coroutines.Run(CoolDown());
	}

	private static IEnumerator SubmitEvent(params string[] parameters)
	{
		events++;
		string evtString = string.Empty;
		System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();


		// Example: mission 3 with event E and extra info "x" gives "3|E|x", and "0" is used when
		// no mission is set.
		string mission = (MissionSelect.currentMissionDescription != null)? MissionSelect.currentMissionDescription.numID.ToString(): "0";
		sBuilder.Append(mission + "|");

		for(int i = 0; i < parameters.Length; ++i)
		{
			sBuilder.Append(parameters[i]);
			if(i < parameters.Length-1)
			{
				sBuilder.Append("|");
			}
		}
		evtString = sBuilder.ToString();
		Debug.Log(evtString);

		// The shared hash key is swapped only for this hash and then restored, so other GetHash
		// callers keep their key.
		string savedHashKey = Support.hashKey;
		Support.hashKey	= "YOUR_EVENT_HASH_KEY";
		string hash = Support.GetHash(evtString);
		Support.hashKey = savedHashKey;
		
		string myurl = Highscores.location+"?action=submitevent";
		WWWForm form = new WWWForm();
		form.AddField("string", evtString);
		form.AddField("val", hash);
		
		WWW subm = new WWW(myurl, form);
		// The server response is not inspected.
		yield return subm;
	}

	private static IEnumerator CoolDown()
	{
		cooldown = true;
		yield return new WaitForSeconds(cooldownPeriod);
		cooldown = false;
	}
}
