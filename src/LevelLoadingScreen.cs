/*
 * Shows the selected mission's briefing while the next level streams in, then offers a start
 * button that fades out and loads the level. Start picks the mission or defaultMission, waits for
 * the translations and fades in. It then polls streaming into the shared progress field. OnGUI
 * draws the background, story and title, plus a progress bar until loadingFinished is set and the
 * animated start button after that, and completed keeps the load from being triggered twice.
 */
using UnityEngine;
using System.Collections;

public class LevelLoadingScreen : MonoBehaviour
{

    public string nextLevelName = "05_Level_Uitwerking";
    /// <summary>
    /// Lower bound in seconds on how long the bar is shown; shorter real loads are padded by
    /// FakeProgress.
    /// </summary>
    float minLoadingTime = 1.0f;
    public string titleStyleID = "statictext_white";
    public string storyStyleID = "statictext_white_wrap";

    public Texture2D barFG;

    bool loadingFinished;

    MissionDescription missionDescription;

    float progress = 0;

    Translator translator;

    public FlyInAnimation buttonFly;

    public MissionDescription defaultMission;

    bool completed = false;

    IEnumerator Start()
    {
        missionDescription = MissionSelect.currentMissionDescription;

        if(missionDescription == null)
            missionDescription = defaultMission;

        Languages.language = "dutch";
        translator = Languages.GetTranslator("missions2012");

        // The story is translated only after the translator reports ready, since Translate needs
        // the loaded texts.
        yield return Languages.WaitForTranslator();
        missionDescription.story = translator.Translate(missionDescription.storyID);

        Fader.Maxxed();
        yield return Fader.FadeIn(0.5f);

        float time = Time.time;
        
		while(!Application.CanStreamedLevelBeLoaded(nextLevelName))
		{
			progress = Application.GetStreamProgressForLevel(nextLevelName);
			yield return null;
        }

        // Example: if streaming finishes after 0.3 s, the bar replays over the full minLoadingTime
        // of 1 s, not over the remaining 0.7 s.
        if(Time.time - time < minLoadingTime)
            yield return StartCoroutine("FakeProgress");
        
        buttonFly.Play();
        progress = 1.0f;
        loadingFinished = true;

    }

    IEnumerator FakeProgress()
    {
        Timer timer = new Timer(minLoadingTime);

        // Loops while the Timer converts to true, copying its progress into the bar each frame.
        while(timer)
        {
            progress = timer.progress;
            yield return null;
        }
    }

    IEnumerator FadeOutAndLoad()
    {
        completed = true;
		float fadeTime = 0.5f;
		Fader.Clear();
		yield return Fader.FadeOut(fadeTime);
		yield return null;

        Application.LoadLevel(nextLevelName);
    }

    void OnGUI()
    {
        // Background
        if(missionDescription != null)
            GUI.DrawTexture(Master2D.Rectangle("BACKGROUND"), missionDescription.missionBackground);
        else Master2D.Image("BACKGROUND");

        // Foreground image
        if(missionDescription != null)
            GUI.DrawTexture(Master2D.Rectangle("MUG"), missionDescription.missionForeground);
        else Master2D.Image("MUG");

        // Image and text on the left side of the screen
        Master2D.Image("STORYBG");
        if(missionDescription != null)
            Master2D.TextWithOutline(Master2D.Rectangle("STORYTEXT"),
                                     missionDescription.story,
                                     GUIStyles.GetStyle("statictext_white_leftAlign"),
                                     Color.black,
                                     new Vector2(1, 1));

        // Image at the bottom of the screen
        Master2D.Image("TITLE");

        // Static textfield at bottom of the screen, with the buttonText of the description
        Master2D.TextWithOutline(Master2D.Rectangle("TITLE"), "   De " + missionDescription.buttonText + " wordt geladen...", GUIStyles.GetStyle("statictext_white_left_18"), Color.black, new Vector2(1, 1));
        
        // Image at right bottom of the screen
        Master2D.Image("LOGO");
        
        // Image at bottom right under the logo
        Master2D.Image("CONTROLS");

        if(loadingFinished)
        {
            // The button is drawn between BeginAnimate and EndAnimate, so the fly-in started by
            // buttonFly.Play in Start applies to it.
            buttonFly.BeginAnimate();

            ButtonManager.activeButton = "STARTBUTTON";
            // Because of the !completed check and completed being set on both sides, only the
            // first click starts the fade-and-load.
            if(ButtonManager.Button("STARTBUTTON", new GUIContent("Start Missie")) && !completed)
            {
                StartCoroutine("FadeOutAndLoad");
                completed = true;
            }

            buttonFly.EndAnimate();
        }
        else
        {
            Master2D.Image("LOADINGBAR");
            Utils.SimpleStatBar(Master2D.Rectangle("LOADINGBAR"), barFG, progress, DrainDirection.left);
        }
    }
}
