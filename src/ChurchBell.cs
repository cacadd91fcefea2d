/*
 * Stops the bell on load and waits 10 s. After that it loops: it plays for four clip lengths, then
 * stays silent for 30 s.
 */
using UnityEngine;
using System.Collections;

public class ChurchBell : MonoBehaviour {
    IEnumerator Start() {
        audio.Stop();
        yield return new WaitForSeconds(10f);
        while (true) {
            audio.Play();
            yield return new WaitForSeconds(audio.clip.length * 4);
            audio.Stop();
            yield return new WaitForSeconds(30);
        }
    }
}
