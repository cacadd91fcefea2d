/*
 * Base class for HUD readouts. Start calls the subclass's Init, and DrawHUD draws bgImage and then
 * the text with the subclass's value through Master2D. BlinkContent hides the value on and off for
 * a while.
 */
using UnityEngine;
using System.Collections;

public abstract class HUDDisplay : HUDElement {
    public string bgImage;
    public string text;
    public GUIStyle numberStyle;
    bool showContent = true;

    public void BlinkContent(float freq, float dur) {
        StartCoroutine(Blink(freq, dur));
    }

    IEnumerator Blink(float freq, float dur) {
        float startTime = Time.time;
        while (Time.time - startTime < dur) {
            // Visible for the first half of each 2 * freq period, keyed to global time. With freq
            // 0.1 that is 0.1 s on, 0.1 s off. The value is shown again when the blink ends.
            showContent = (Time.time % (freq * 2f)) < freq;
            yield return 1;
        }
        showContent = true;
    }

    void Start() {
        Init();
    }
    protected virtual void Init() {}

    protected override void DrawHUD() {
        string displayVal = GetDisplayValue();
        Master2D.Image(bgImage);
        // The background is drawn even while the value is hidden.
        if (showContent) {
            Master2D.TextWithDropShadow(text, displayVal, numberStyle, Color.black, new Vector2(1f, 2f));
        }
    }

    protected abstract string GetDisplayValue();
}
