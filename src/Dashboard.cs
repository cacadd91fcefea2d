/*
 * Draws the driving HUD on every OnGUI pass from components on the Player-tagged object. It shows
 * a mirrored rear view (swapped for a flashing police image in a speeding game over), the minimap
 * viewport, speed and brake readouts, blinking indicators, and a timer showing mission time plus
 * the current violation cost. A change in that cost starts a Blink coroutine that flashes the
 * timer, and prev and wasGameover carry state from one frame to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dashboard : MonoBehaviour
{
	private MotorEngineControl player;
	private Vehicle master;

	bool showTimer = true;

	public Texture2D indicatorLeft;
	public Texture2D indicatorRight;
	public Texture2D stop;
	public Texture2D politie;
	public RenderTexture mirrorTexture;
	public Camera mirrorCam;
	public Camera minimapCam;
	
	TrafficViolations viols;
	float gameOverStart;
	Texture2D policePic;
	
	void Start() {
		player = GameObject.FindWithTag("Player").GetComponent<MotorEngineControl>();
		master = player;
		viols = GameObject.FindWithTag("Player").GetComponent<TrafficViolations>();
		policePic = stop;
	}
	
	void OnGUI () {
		Rect mirror = Master2D.Rectangle("DASH_MIRROR");

		if (!viols.gameOver || !viols.speeding) {
			// Mirroring X about the rect's centre flips the image in place; resetting the matrix
			// keeps later draws unflipped.
			GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), Utils.Center(mirror));
			GUI.DrawTexture(mirror, mirrorTexture, ScaleMode.StretchToFill, false);
			GUI.matrix = Matrix4x4.identity;
		} else {
			GUI.DrawTexture(mirror, policePic, ScaleMode.StretchToFill, false);
		}
		
		// render minimap to Dashboard
		Rect minimap = Master2D.Rectangle("DASH_NAV");

		// GUI rects count y from the top and camera pixel rects from the bottom, so on a 600 px
		// screen a rect at y 20 with height 100 becomes y 480.
		minimap.y = Screen.height - (minimap.y + minimap.height);
		minimapCam.pixelRect = minimap;
		
		
		Master2D.Image("DASH_BG"); // Dashboard container
		Master2D.Image("DASH_INDI_LEFT"); // Left indicator inactive
		Master2D.Image("DASH_INDI_RIGHT"); // Right indicator inactive
		
		// code for speed text:
		Master2D.Image("SpeedMeter"); // SpeedMeter
		GUI.Label(Master2D.Rectangle("SpeedMeterText")                 // Speed Digital number
			, player.currentSpeed.ToString("F0")
			, GUIStyles.GetStyle("digital_KM"));
		
		Master2D.Image("BrakeMeter"); // BrakeMeter
		GUI.Label(Master2D.Rectangle("BrakeMeterText") // Brake Digital number
			, player.currentBrakeDistance.ToString("F0")
			, GUIStyles.GetStyle("digital_Brake"));

		// Time stuff
		GUI.Label(Master2D.Rectangle("DASH_TIMER", 0, 0 ) // column1 row1
			, "TIJD:"
			, GUIStyles.GetStyle("digital_TimeLabel"));
		
		// indicators
		if (Time.time % .5f > .25f)
		{
			if (master.leftDirectionOn)
			{
				GUI.DrawTexture(Master2D.Rectangle("DASH_INDI_LEFT"), indicatorLeft);
			}
			
			if (master.rightDirectionOn)
			{
				GUI.DrawTexture(Master2D.Rectangle("DASH_INDI_RIGHT"), indicatorRight);
			}
		}
		
		float violCost = viols.SumCurrent();
		
		// See if an element needs to flash because of some event.
		if (violCost != prev)
		{
			// Any change in cost, up or down, flashes the timer every 0.1 s for 3 s; prev must be
			// updated only after this check.
			BlinkContent(0.1f, 3f);
		}
		
		prev = violCost;
		
		string timeText = (MissionControl.missionTime + violCost).ToString("F0");
		if (showTimer)
		{
			GUI.Label(Master2D.Rectangle("DASH_TIMER", 1, 0), timeText, GUIStyles.GetStyle("digital_Time"));
		}
		
		// Mission goal info
		GUI.Label(Master2D.RectangleRow("DASH_TIMER", 1),       MissionControl.currentGoalDescription
		                       , GUIStyles.GetStyle("digital_Mission"));
		
		// game over?
		if (viols != null) {
			// Marks the first speeding game-over frame, so each 2.5 s cycle shows stop for 1.25 s
			// and then politie; the mirror picks up the new image on the next frame.
			if (!wasGameover && viols.gameOver && viols.speeding) {
				gameOverStart = Time.time;
			}
			
			float flashInterval = 2.5f;
			
			if (viols.gameOver && viols.speeding) {
				policePic = stop;
				float d = Time.time - gameOverStart;
				if (d % flashInterval > flashInterval * 0.5f) {
					policePic = politie;
				}
			}
			
			wasGameover = viols.gameOver;
		}
	}
	
	// Keep the previous violation state so we can see changes.
	float prev;
	bool wasGameover;
	
	public void BlinkContent(float freq, float dur)
	{
		StartCoroutine(Blink(freq, dur));
	}
	
	IEnumerator Blink(float freq, float dur)
	{
		float startTime = Time.time;
		while (Time.time - startTime < dur)
		{
			// Each call runs its own coroutine, and the first one to finish sets showTimer back to
			// true.
			showTimer = ((Time.time % (freq * 2.0f)) < freq); 
			yield return 1;
		}
		
		showTimer = true;
	}
}
