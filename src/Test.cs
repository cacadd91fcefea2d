/*
 * Builds a string of the characters with codes 0 to 2999, adding a line break after every 32
 * characters. It draws the string in a full-screen box with the piet style.
 */
using UnityEngine;

public class Test : MonoBehaviour {
    string mystr = string.Empty;
    public GUIStyle piet;

    void Start() {
        for (int i = 0; i < 3000; i++) {
            mystr += (char)i;
            if (i % 32 == 31) {
                mystr += "\n";
            }
        }
    }

    void OnGUI() {
        GUI.Box(new Rect(0f, 0f, Screen.width, Screen.height), mystr, piet);
    }
}
