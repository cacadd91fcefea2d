/*
 * Records driving violations with penalty points and fines, and ends the mission with a game-over
 * sequence. A Violation fills in its text, points and fine from its type, reading fines from the
 * translator loaded by TrafficViolations. Add usually records the violation, reports it as a game
 * event and shows a popup. For speeding over the hard threshold it starts GameOver instead, which
 * runs once, shows a message, fades out and loads the game-over scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Violation {

    public ViolationType type;
    public string description, feeMessage;
    /// <summary>
    /// penalty is in points, with bonuses negative, and fine is in euros. param is the number given
    /// at construction, and limit is the speed limit at that moment.
    /// </summary>
    public float penalty, fine, param, limit;

    public Violation(ViolationType t) {
        SetDataFor(t, 0);
    }

    public Violation(ViolationType t, float num) {
        SetDataFor(t, num);
    }
	
	private float GetFine(string key){
		string translated = TrafficViolations.translator.Translate(key);
		// A translation equal to its own key is treated as missing and gives no fine; otherwise
		// the text must parse as a number, or float.Parse throws.
		if(translated == key) return 0;
		else return float.Parse(translated);
	}
	
	private void SetDataFor(ViolationType t, float num){
		type = t;
		param = num;
		limit = MotorEngineControl.speedLimit;
		string fineKey = string.Empty;
        switch(t) {
            case ViolationType.zebra:
                description = "JE REED GEVAARLIJK OVER HET ZEBRAPAD!";
                penalty = 25f;
                fine = 0;
                break;
            case ViolationType.directions:
                penalty = 3;
                fine = GetFine("directions");
                description = "GEEF TIJDIG EN CORRECT RICHTING AAN!";
                break;
            case ViolationType.redLight:
                penalty = 25f;
                fine = GetFine("redLight");
                description = "JE REED DOOR ROOD!";
                break;
            case ViolationType.bonus:
                description = string.Empty;
                // A bonus stores -num as its penalty, so it lowers the total returned by
                // SumCurrent.
                penalty = -num;
                fine = 0;
                break;
            case ViolationType.rightOvertake:
                penalty = 25f;
                fine = GetFine("rightOvertake");
                description = "JE HEBT RECHTS INGEHAALD!";
                break;
            case ViolationType.damage:
                description = "JE HEBT BLIKSCHADE VEROORZAAKT!";
                penalty = 0f;
                fine = 0f;
                break;
            case ViolationType.speeding:
                // num loses a margin of 4 when above 100 and 3 otherwise. For example, num 15
                // becomes 12, which gives 24 points and, with a limit of 50, the fine key
                // speed_50_12.
                num -= num > 100 ? 4 : 3;
                penalty = 2f * num;
                fineKey = "speed_" + limit.ToString("F0") + "_" + num.ToString("F0");
                fine = GetFine(fineKey);
                Debug.Log("Find fine for '" + fineKey + "': " + fine);
                description = "JE BENT GEFLITST EN REED " + num.ToString("F0") + " KM/U TE SNEL!";
                break;
            case ViolationType.speedingHidden:
                 num -= num > 100 ? 4 : 3;
                penalty = 2f * num;
                fineKey = "speed_" + limit.ToString("F0") + "_" + num.ToString("F0");
                fine = GetFine(fineKey);
                Debug.Log("Find fine for '" + fineKey + "': " + fine);
                description = "JE BENT GEFLITST DOOR EEN MOBIELE BRIGADE EN REED " + num.ToString("F0") + " KM/U TE SNEL!";
                break;
            case ViolationType.pedestrianCrossing:
                description = "PAS OP VOOR OVERSTEKENDE VOETGANGERS BINNEN DE BEBOUWDE KOM!";
                penalty = 0f;
                fine = 0f;
                break;
        }
		
		// Set fee message
		feeMessage = null;
		
		// Only a positive fine gets a message; a fine of 90 gives the euro sign followed by ' 90
		// BOETE'.
		if(fine > 0) feeMessage = '\u20AC' + " " + fine + " BOETE";
	}
}

public class TrafficViolations : MonoBehaviour, MissionListener {

    /// <summary>
    /// Static, so recorded violations are reachable without a reference; Awake replaces the list
    /// with an empty one.
    /// </summary>
    public static List<Violation> violations;
	public static Translator translator;
	
    public bool popUp = true, enableGameOver = true;
    private PopupHandler handler;
	public bool toggleList = false;
	public bool gameOver = false;
	[HideInInspector]
    public bool speeding = false;
	public static string gameOverType;

    void Awake() {
        handler = (PopupHandler)FindObjectOfType(typeof(PopupHandler));
        violations = new List<Violation>();
		MiniMapMark.listeners.Add(this);
		StartCoroutine("GetTranslator");
		GameEventSender.Reset();
    }
	
	private IEnumerator GetTranslator(){
		// The language is set before the translator is requested, so fines are looked up for
		// Dutch.
		Languages.language = "dutch";
		translator = Languages.GetTranslator("fines2012");
		yield return Languages.WaitForTranslator();
	}
	
	public void MissionComplete(string missionName) {
		Debug.Log("Mission complete!!!!");
	}

    public float SumCurrent() {
        float result = 0;

        foreach(Violation v in violations) {
            result += v.penalty;
        }

        return result;
    }
	
	private IEnumerator GameOver(string tag, params string[] parameters) {
		// Game over is skipped in the editor when enableGameOver is off, and the gameOver flag
		// lets the sequence run only once.
		if(!enableGameOver && Application.isEditor) yield break;
		if(gameOver) yield break;
		
		string mission = MissionControl.currentMission.missionName;
		
		// Reports the game over, with the mission name and tag, to the page hosting the player.
		Application.ExternalCall("pageTracker._trackEvent", 
		                         "mission", 
		                         "gameover", 
		                         mission + ": " + tag, 
		                         0);
		
		gameOver = true;
		
		string message = string.Empty;
		float time = 2.6f;
		GetComponent<MotorEngineControl>().disableControls = true;
		
		switch(tag) {
		case "Car": message = "JE HEBT EEN ZWARE BOTSING VEROORZAAKT!"; break;
		case "Solid": message = "JE HEBT EEN OBSTAKEL AANGEREDEN!"; break;
		case "Pedestrian": message = "JE HEBT EEN VOETGANGER AANGEREDEN!"; break;
		case "Cyclist": message = "JE HEBT EEN FIETSER AANGEREDEN!"; break;
		case "Road": message = "JE BENT VAN DE WEG GERAAKT!"; break;
		// Speeding waits twice as long, 5.2 seconds instead of 2.6, before fading; any tag not
		// listed leaves the message empty.
		case "Speed": time *= 2.0f; message = "JE REED VEEL TE SNEL!"; speeding = true; break;
		}
		
		gameOverType = tag;
		
		handler.PopUp(message, 3.0f, Color.white, PopupType.gameover);
		
		yield return new WaitForSeconds(time);
		// The fader starts from transparent black, then fades out over 0.4 seconds.
		Fader.color = new Color(0f, 0f, 0f, 0f);
		yield return Fader.FadeOut(0.40f);
		
		// Marks the mission as finished and failed before the game-over scene loads.
		MissionControl.currentMission.completed = true;
		MissionControl.currentMission.success = false;
		Application.ExternalCall("SetGameActive", "false");
		Application.LoadLevel("06_GameOver");
	}
	
	public static Coroutine TriggerGameOver(string tag) {
		TrafficViolations tv = (TrafficViolations)FindObjectOfType(typeof(TrafficViolations));
		// Runs the coroutine on the scene's TrafficViolations instance, so a static caller can
		// start it.
		return tv.StartCoroutine(tv.GameOver(tag));
	}

    public void Add(Violation v) {
		// Speeding more than 20 ends the game instead of being recorded. Param 25 sends a
		// game-over event with speed 22 (25 minus 3), while param 18 is recorded and reported as
		// 15.
		if((v.type == ViolationType.speeding || v.type == ViolationType.speedingHidden) && v.param > 20)
		{
			float newSpeed = v.param;
			newSpeed -= newSpeed > 100 ? 4 : 3;
			GameEventSender.SendEvent(GameEvent.gameover, v.type.ToString(), newSpeed, v.limit);
			TriggerGameOver("Speed");
		} else {
			violations.Add(v);
			if(v.type == ViolationType.speeding || v.type == ViolationType.speedingHidden) {
				float newSpeed = v.param;
				newSpeed -= newSpeed > 100 ? 4 : 3;
				GameEventSender.SendEvent(GameEvent.violation, v.type.ToString(), newSpeed, v.limit);
			} else {
				Debug.Log("Sending param: " + v.param);
				GameEventSender.SendEvent(GameEvent.violation, v.type.ToString());
			}
			
			// Hidden speeding and bonuses are recorded without a popup.
			if(v.type != ViolationType.speedingHidden && v.type != ViolationType.bonus)
				handler.PopUp(v.description, 3.0f, Color.white, PopupType.violation, v.feeMessage);
		}
    }

}
