/*
 * Streams the next level behind a screen with the logo, a control table and a rotating car, and
 * loads the level automatically once it is ready. Start polls streaming progress, pads short loads
 * with FakeProgress and then sets loadingFinished. Until then OnGUI draws the bar; after that it
 * starts FadeOutAndLoad once, guarded by completed.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{

    public string nextLevelName = "03_MissionSelect";
    float minLoadingTime = 0.5f;

    public Texture2D barFG;

    bool loadingFinished;

    public Texture2D icon_goFullScreen, icon_goWindowed;
    public RenderTexture showroomTexture;

    float progress = 0;

    public FlyInAnimation buttonFly;

    public AlphaAnimation logoAlphaIn;
    public Transform voiture;

    /// <summary>
    /// One table row per entry, drawn in order; the empty entry leaves a blank row.
    /// </summary>
    string[] controlTableContent = new string[]
    {
        "Gas geven",
        "Sturen",
        "Remmen",
        string.Empty,
        "Camerastandpunt",
        "Knipperlicht links",
        "Knipperlicht rechts",
        "Pause"
    };

    bool completed = false;

    IEnumerator Start()
    {
        logoAlphaIn.Play();

        float time = Time.time;
        while (!Application.CanStreamedLevelBeLoaded(nextLevelName))
        {
            progress = Application.GetStreamProgressForLevel(nextLevelName);
            yield return null;
        }

        if (Time.time - time < minLoadingTime)
            yield return StartCoroutine("FakeProgress");

        buttonFly.Play();
        progress = 1.0f;
        loadingFinished = true;
    }

    IEnumerator FakeProgress()
    {
        Timer timer = new Timer(minLoadingTime);

        while (timer)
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

    void Update()
    {
        // Turns the showroom car 15 degrees per second around its Y axis, whatever the frame rate.
        voiture.Rotate(0, Time.deltaTime * 15, 0);
    }

    void OnGUI()
    {
        Master2D.Image("BACKGROUND");

        logoAlphaIn.BeginAnimate();
        Master2D.Image("LOGO");

        Master2D.Image("PAUSE_CONTROLS");
        Master2D.Image("PAUSE_CAR_VIEW");

        for (int i = 0; i < controlTableContent.Length; i++)
        {
            // Uses row i of the table layout, so each label sits on its own line.
            Rect r = Master2D.Rectangle("PAUSE_CONTROLTABLE", 0, i);
            Master2D.TextWithOutline(r, controlTableContent[i], GUIStyles.GetStyle("white_topLeft"), Color.black, new Vector2(1, 1));
        }

        logoAlphaIn.EndAnimate();

        if (loadingFinished)
        {
            // OnGUI can run several times per frame, so completed keeps the fade coroutine from
            // starting more than once.
            if (!completed)
                StartCoroutine("FadeOutAndLoad");
            completed = true;
        }
        else
        {
            Master2D.Image("LOADINGBAR");
            Utils.SimpleStatBar(Master2D.Rectangle("LOADINGBAR"), barFG, progress, DrainDirection.left);
        }
    }
}
