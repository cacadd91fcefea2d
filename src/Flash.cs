/*
 * Works as a speed camera. In each physics step it checks whether the player is within
 * flashDistance, at least 7 over the allowed speed, in front of the camera and heading roughly the
 * same way. DoFlash then applies gracePeriod, flashes the screen white, records a speeding
 * violation with the excess speed and plays a sound. It sets the fader back to black after the
 * flash.
 */
using UnityEngine;
using System.Collections;

public class Flash : MonoBehaviour {
    public float flashDistance = 30;
    public float gracePeriod = 10;
    public AudioClip flashSound;
    /// <summary>
    /// Starts far in the past so the first flash is not blocked by the grace period.
    /// </summary>
    float lastFlash = -1000;
    MotorEngineControl player;
    Transform playerT;
    Transform me;
    TrafficViolations trafficViolations;

    void Start() {
        me = transform;
        player = GameObject.FindWithTag("Player").GetComponentInChildren<MotorEngineControl>();
        playerT = player.transform;
        trafficViolations = (TrafficViolations)player.GetComponent(typeof(TrafficViolations));
    }

    IEnumerator DoFlash(float speed) {
        if (Time.time - lastFlash > gracePeriod) {
            lastFlash = Time.time;
            Fader.color = Color.white;
            Fader.Clear();
            Coroutine flash = Fader.FlashTo(0.5f, 0.1f);
            trafficViolations.Add(new Violation(ViolationType.speeding, speed));
            AudioManager.PlayClip(flashSound, 1f, playerT);
            yield return flash;
            Fader.color = Color.black;
        }
    }

    void FixedUpdate() {
        Vector3 vec = playerT.position - me.position;
        if (vec.magnitude < flashDistance && player.currentSpeed - player.allowedSpeed >= 7f && Vector3.Dot(vec, me.forward) >= 0f && Vector3.Dot(playerT.forward, me.forward) >= 0f) {
            // This may start every physics step; the grace check inside DoFlash allows one flash
            // per gracePeriod.
            StartCoroutine(DoFlash(player.currentSpeed - player.allowedSpeed));
        }
    }
}
