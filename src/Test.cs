using UnityEngine;

public class Test : MonoBehaviour {
    string mystr = string.Empty;
    public GUIStyle piet;

    void Start() {
        // Builds one string of consecutive character codes, with a line break after every 32nd
        // one.
        for (int i = 0; i < 0xbb8; i++) {
            mystr += (char)i;
            if (i % 32 == 0x1f) {
                mystr += "\n";
            }
        }
    }

    void OnGUI() {
        GUI.Box(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), mystr, piet);
    }
}
