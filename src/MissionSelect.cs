/*
 * Runs the car and mission selection screen with immediate-mode GUI. Start builds a Mission for
 * each description and one staggered fade-in per mission box, picks the saved car, unlocks the
 * cars when enough missions are done, then fades the screen in. Each OnGUI call draws the car
 * icons with rollover and click handling, and the mission boxes with their results and a
 * description that fades in while one thumbnail stays hovered. Clicking a thumbnail stores its
 * description in currentMissionDescription and fades out to the loading scene. Other code can
 * record results in the static missions list through SetMissionState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionSelect : MonoBehaviour
{
	public Texture2D tableSeparator, tick_pass, tick_fail, selectionSquare;
	/// <summary>
	/// FadeOutAndGo sets this just before the scene loads, so later code can read which mission was
	/// chosen.
	/// </summary>
	public static MissionDescription currentMissionDescription;
	
	/// <summary>
	/// Keeps FadeOutAndGo from starting twice when clicks arrive on several calls or boxes.
	/// </summary>
	private bool loading;
	public string nextLevelName = "_MissionSelect";
	public GUIStyle descriptionStyle, lowerTextStyle;
	public string titleStyleID = "statictext_white_leftAlign";
	
	public enum IconType {
		rollover,
		selected,
		locked,
		inactive
	}
	
	public AlphaAnimation logoAlphaIn, boxAlphaTween;
	
	List<AlphaAnimation> boxAnimations;
	
	public List<MissionDescription> missionDescriptions;
	/// <summary>
	/// Static, so SetMissionState works without an instance. Start replaces it with an empty list
	/// each time the screen opens.
	/// </summary>
	static List<Mission> missions;
	public List<PlayerCar> cars = new List<PlayerCar>(2);
	public static PlayerCar selectedCar;
	/// <summary>
	/// Stored in EncryptedPrefs under _pcar. A read returns the default ID when nothing has been
	/// saved.
	/// </summary>
	public static string selectedCarID {
		get { return EncryptedPrefs.Get("_pcar", "PUNTO"); }
		set { EncryptedPrefs.Set("_pcar", value.ToString()); }
	}
	
	IEnumerator Start() {
		missions = new List<Mission>();
		
		boxAnimations = new List<AlphaAnimation>();
		
		
		// If no car matches the saved ID, selectedCar keeps its earlier static value, which may be
		// null.
		foreach(PlayerCar car in cars) {
			if(car.ID == selectedCarID) {
				selectedCar = car;
				break;
			}
		}
		
		int completed = 0;
		
		for (int i = 0; i < missionDescriptions.Count; i++) {
			MissionDescription md = missionDescriptions[i];
			
			Mission mis = new Mission();
			mis.missionName = md.missionID;
			md.mission = mis;
			
			if(i < 2) {
				md.mission.completed = md.mission.success = true;
			}
			
			if(md.mission.completed && md.mission.success) {
				completed++;
			}
			
			AlphaAnimation boxAnimation = new AlphaAnimation();
			// Box i starts after the base delay plus i intervals; with a base delay of 0.2 and the
			// default interval of 0.1, box 3 starts at 0.5 seconds.
			boxAnimation.delay = boxAlphaTween.delay + boxAlphaDelayInterval * i;
			boxAnimation.easing = boxAlphaTween.easing;
			boxAnimation.startAlpha = boxAlphaTween.startAlpha;
			
			boxAnimations.Add(boxAnimation);
		}
		
		// The unlock needs all but one mission passed; with five descriptions, four are enough.
		if(completed >= missionDescriptions.Count - 1) {
			Debug.Log("Completed " + completed + " of " + missionDescriptions.Count + " missions!");
			UnlockCar();
		}
		
		// The logo and box animations start only after the half-second fade-in has finished.
		yield return Fader.FadeIn(0.5f);
		
		logoAlphaIn.Play();
		boxAlphaTween.Play();
		
		foreach(AlphaAnimation anim in boxAnimations) {
			anim.Play();
		}
	}
	
	/// <summary>
	/// True only in the session that first saved the unlock flag. It drives the pulsing unlock
	/// message and highlight.
	/// </summary>
	bool justUnlocked = false;
	
	void UnlockCar() {
		// The _bcar flag makes the unlock event fire once while the flag stays stored. Later
		// visits unlock the cars without the event.
		if(!EncryptedPrefs.GetBool("_bcar", false)) {
			Debug.Log("This car was just unlocked!");
			GameEventSender.SendEvent(GameEvent.misc, "unlockedcar");
			justUnlocked = true;
			EncryptedPrefs.Set("_bcar", "true");
		}
		// Every car in the list is unlocked, not a single one.
		foreach(PlayerCar car in cars) {
			car.locked = false;
		}
		if(justUnlocked) {
			StartCoroutine("CarAlphaTween");
		}
	}
	
	/// <summary>
	/// Replaces the entry that has the same missionName, or else appends. It creates the list if
	/// called before Start.
	/// </summary>
	public static void SetMissionState(Mission newMission) {
		if(missions == null) {
			missions = new List<Mission>();
		}
		
		bool added = false;
		
		for (int i = 0; i < missions.Count; i++) {
			Mission check = missions[i];
			
			if(check.missionName == newMission.missionName) {
				missions[i] = newMission;
				added = true;
				break;
			}
		}
		
		if(!added) {
			missions.Add(newMission);
		}
	}
	
	/// <summary>
	/// The locked and inactive types share one icon. An IconType not handled here yields null.
	/// </summary>
	Texture2D GetCarTexture(string carName, IconType type) {
		PlayerCar car = null;
		
		foreach(PlayerCar c in cars) {
			if(c.ID == carName) {
				car = c;
				break;
			}
		}
		
		if(type == IconType.selected) {
			return car.icon_ACTIVE;
		}
		else if(type == IconType.rollover) {
			return car.icon_ROLLOVER;
		}
		else if(type == IconType.locked || type == IconType.inactive) {
			return car.icon_INACTIVE;
		}
		
		return null;
	}
	
	public float boxAlphaDelayInterval = 0.1f;
	/// <summary>
	/// Mission ID hovered on the previous OnGUI call, compared with the current one to reset or
	/// grow guiAlpha.
	/// </summary>
	string newMissionBut = string.Empty;
	
	float guiAlpha = 0f;
	private string description = string.Empty;
	private string clickText = string.Empty;
	
	/// <summary>
	/// Fades carAlpha up over one second and down over half a second, then starts itself again, so
	/// the pulse repeats while the component keeps running coroutines.
	/// </summary>
	IEnumerator CarAlphaTween() {
		Timer timer = new Timer(1f);
		carAlpha = 0f;
		while(timer) {
			carAlpha = Mathf.Lerp(0f, 1f, timer.progress);
			yield return null;
		}
		timer = new Timer(0.5f);
		while(timer) {
			carAlpha = Mathf.Lerp(1f, 0f, timer.progress);
			yield return null;
		}
		StartCoroutine("CarAlphaTween");
	}
	
	float carAlpha = 1f;
	
	
	void OnGUI()
	{
		Master2D.Image("BACKGROUND");

		logoAlphaIn.BeginAnimate();
		Master2D.Image("LOGO");
		logoAlphaIn.EndAnimate();
		
		boxAlphaTween.BeginAnimate();
		Master2D.Image("TITLE");
		Master2D.TextWithOutline(Master2D.Rectangle("TITLE"), "   Kies een missie", GUIStyles.GetStyle("statictext_white_left_18"), Color.black, new Vector2(1f, 1f));
		
		Master2D.Image("TITLE_CAR");
		Master2D.TextWithOutline(Master2D.Rectangle("TITLE_CAR"), "   Kies een auto", GUIStyles.GetStyle("statictext_white_left_18"), Color.black, new Vector2(1f, 1f));
		
		Master2D.Image("CARSELECT_BG");
		
		foreach(PlayerCar car in cars) {
			Master2D.TextWithOutline(Master2D.Rectangle("NAME_" + car.ID), car.screenName, GUIStyles.GetStyle("statictext_white_leftAlign"), Color.black, new Vector2(1f, 1f));	//name text

			string name = car.ID;
			string carIconName = "ICON_" + name;
			Rect rect = Master2D.Rectangle(carIconName);
			
			bool rollover = false;
			bool clicked = false;
			
			if(selectedCar == car) {
				GUI.DrawTexture(rect, GetCarTexture(name, IconType.selected));
			}
			else {
				Master2D.Image(carIconName);
			}
			
			if(!car.locked) {
				//car is unlocked for use
				Color oldColour = GUI.color;
				// The button is drawn fully transparent over the icon so it only detects clicks.
				// The old colour is restored right after.
				GUI.color = Color.white * 0f;
				if (ButtonManager.Button(carIconName, new GUIContent())) {		//clickability
					clicked = true;
				}
				GUI.color = oldColour;
				
				if (ButtonManager.ButtonOver(carIconName))
				{
					rollover = true;
				}
				else if(Master2D.Rectangle(carIconName).Contains(Event.current.mousePosition) && ButtonManager.activeButton == null)
				{
					rollover = true;
				}
				// The unlock message and highlight appear for this one car ID only. Their alpha is
				// multiplied by the box tween's progress, so they fade in with the boxes.
				if(justUnlocked && car.ID == "MCLAREN") {
					Color oldc = GUI.color;
					GUI.color = new Color(1f, 1f, 1f, carAlpha * boxAlphaTween.progress);
					Master2D.TextWithOutline(Master2D.Rectangle("UNLOCKED_MCLAREN"), "Je hebt de " + car.screenName + " vrijgespeeld!", GUIStyles.GetStyle("statictext_white"));
					GUI.DrawTexture(rect, GetCarTexture(name, IconType.selected));
					GUI.color = oldc;
				}
				
				if(rollover) {
					GUI.DrawTexture(rect, GetCarTexture(name, IconType.rollover));
				}
				if(clicked) {
					// The choice is saved in the static field and in EncryptedPrefs.
					selectedCar = car;
					selectedCarID = car.ID;
				}
			}
			else {
				//car is locked
				Master2D.Image(car.ID + "_LOCKED");
			}
		}
		

		boxAlphaTween.EndAnimate();
		
		// Stays empty unless a thumbnail is hovered during this call. If several are, the last box
		// checked wins.
		string newMission = string.Empty;
		
		for (int boxCount = 0; boxCount < missionDescriptions.Count; boxCount++) {
			MissionDescription md = missionDescriptions[boxCount];
			AlphaAnimation a = boxAnimations[boxCount];
			
			a.BeginAnimate();
			
			string missionName = md.rectName;
			string missionText = md.buttonText;
			
			Master2D.Image("GREY_" + missionName);
			Master2D.Image("THUMB_" + missionName);
			 
			Master2D.TextWithOutline(Master2D.Rectangle("TITLE_" + missionName), missionText,
			                        GUIStyles.GetStyle("statictext_white_left_18"), Color.black, new Vector2(0.5f, 0.5f));	//name text
			
			string tableName = "TABLE_" + missionName;
			int rows = Master2D.GetRowCount("TABLE_" + missionName);
			for (int rowCount = 0; rowCount < rows; rowCount++)
			{
				// The separator goes on each even row; a five-row table gets it on rows 0, 2 and
				// 4.
				if (rowCount % 2 == 0)
				{
					Rect rect = Master2D.RectangleRow(tableName, rowCount);
					GUI.DrawTexture(rect, this.tableSeparator);
				}
			}
			Master2D.TextWithOutline(Master2D.Rectangle(tableName, 0, 1), "Tijd:", GUIStyles.GetStyle("statictext_white_leftAlign"), Color.black, new Vector2(0.5f, 0.5f));
			Master2D.TextWithOutline(Master2D.Rectangle(tableName, 0, 3), "Boete:", GUIStyles.GetStyle("statictext_white_leftAlign"), Color.black, new Vector2(0.5f, 0.5f));
			
			Rect thumb = Master2D.Rectangle("THUMB_" + missionName); //thumbnail rect
			
			bool rollover = false;
			bool clicked = false;
			Color oldColour = GUI.color;
			GUI.color = Color.white * 0.0f;
			if (ButtonManager.Button("THUMB_" + missionName, new GUIContent())) {	
				clicked = true;
			}
			GUI.color = oldColour;
			
			if(ButtonManager.ButtonOver("THUMB_" + missionName)) {
				rollover = true;
			}
			else if(thumb.Contains(Event.current.mousePosition) && ButtonManager.activeButton == null) {
				rollover = true;
			}
			if(rollover) {
				GUI.DrawTexture(thumb, this.selectionSquare);
				// A mouse press while hovering also counts as a click, beside the transparent
				// button.
				if(Input.GetMouseButtonDown(0)) {
					clicked = true;
				}
				description = md.description;
				clickText = "Klik om de missie te starten";
				newMission = md.missionID;
			}
			if(clicked) {
				if(!loading) {
					StartCoroutine("FadeOutAndGo", md);
				}
				loading = true;
			}
			
			Texture2D tick = null;
			
			string timeText = "---";
			string amountText = "---";
			
			// Results appear only for completed missions. Failed ones show the fail tick with
			// dashes for time and money.
			if(md.mission != null && md.mission.completed) {
				if(md.mission.success) {
					tick = this.tick_pass;
					timeText = Utils.FormatTime(md.mission.result);
					amountText = "€" + md.mission.money.ToString();
				}
				else {
					tick = this.tick_fail;
				}
			}
			Master2D.TextWithOutline(Master2D.Rectangle(tableName, 1, 1), timeText,
			                        GUIStyles.GetStyle("statictext_white_rightAlign"), Color.black, new Vector2(1f, 1f));
			Master2D.TextWithOutline(Master2D.Rectangle(tableName, 1, 3), amountText,
			                        GUIStyles.GetStyle("statictext_white_rightAlign"), Color.black, new Vector2(1f, 1f));
			if(tick != null)  {
				GUI.DrawTexture(Master2D.Rectangle("TICK_" + missionName), tick);
			}
			
			a.EndAnimate();
		}
		
		GUI.color = Color.white * guiAlpha;
		Master2D.TextWithOutline(Master2D.Rectangle("MISSIONDESCRIPTION"), this.description,
			                        GUIStyles.GetStyle("statictext_white"), Color.black, new Vector2(1f, 1f));	//description text
		Master2D.TextWithOutline(Master2D.Rectangle("CLICKTOSTART"), clickText,
			                        GUIStyles.GetStyle("statictext_yellow"), Color.black, new Vector2(1f, 1f));
		GUI.color = Color.white;
		
		// A new hover target resets alpha to 0, the same target adds 0.05 and no target subtracts
		// 0.05, clamped to the range 0 to 1. A full fade therefore takes 20 OnGUI calls, and OnGUI
		// can run several times per frame.
		if(newMission != string.Empty) {
			if(newMission != this.newMissionBut) {
				guiAlpha = 0f;
			}
			else {
				guiAlpha += 0.05f;
			}
		}
		else {
			guiAlpha -= 0.05f;
		}
		guiAlpha = Mathf.Clamp(guiAlpha, 0f, 1f);
		
		this.newMissionBut = newMission;
	}
	
	/// <summary>
	/// Sets loading again so a start from elsewhere also blocks repeats. It then clears the fader,
	/// waits for a half-second fade-out and loads the loading scene.
	/// </summary>
	IEnumerator FadeOutAndGo(MissionDescription md) {
		loading = true;
		
		currentMissionDescription = md;
		
		Fader.Clear();
		yield return Fader.FadeOut(0.5f);
		Utils.LoadScene("04_LoadingLevel");
	}
}
