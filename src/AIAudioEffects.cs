/*
 * Plays horn and brake sounds for an AI car by reading the AIControl component on the same object.
 * Update polls that car's braking, speed and waiting state each frame and starts coroutines for
 * the sounds. The running and runningBrake flags, and the AudioSource references that stay set
 * while a clip plays, stop a sound from being started again while it is pending or playing.
 * Honking stays off for 3 seconds after PickupBase.mostRecentStartTime.
 */
using UnityEngine;
using System.Collections;

public class AIAudioEffects : MonoBehaviour {
    /// <summary>
    /// Speed drop per second that counts as hard braking. PlayFastBrake compares it, scaled by
    /// Time.deltaTime, with the drop over one frame.
    /// </summary>
    const float brakeDecelleration = 100;
    const float endBrakeSpeed = 20;
    public bool debug;
    public AudioClip horn;
    public AudioClip fastBrake;
    public AudioClip endBrake;
    float hornPitch;
    AIControl master;
    bool running;
    AudioSource brakeEffect;
    AudioSource fastBrakeEffect;
    bool runningBrake;

    void Start() {
        // Each car gets its own horn pitch.
        hornPitch = Random.Range(0.7f, 1.3f);
        master = GetComponent<AIControl>();
    }

    /// <summary>
    /// Waits 0.5–1.5 s and honks only if the car is still waiting. It then keeps running true for
    /// another 0.5–5 s, which spaces out repeated honks.
    /// </summary>
    IEnumerator Honk() {
        running = true;
        yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
        if (master.waiting) {
            AudioManager.PlayClip(horn, 1f, hornPitch, transform);
            yield return new WaitForSeconds(Random.Range(0.5f, 5f));
        }
        running = false;
    }

    IEnumerator PlayEndBrake() {
        brakeEffect = AudioManager.PlayClip(endBrake, 1f, transform);
        brakeEffect.minDistance = 3f;
        brakeEffect.maxDistance = 18f;
        // brakeEffect stays non-null for the clip length plus 10 s, and Update will not start this
        // sound again during that time.
        yield return new WaitForSeconds(endBrake.length + 10f);
        brakeEffect = null;
    }

    /// <summary>
    /// Samples the speed once per frame while braking. The clip plays only if a single frame's drop
    /// exceeds 100 * deltaTime (at 60 fps, about 1.67) while braking is still on. If braking ends
    /// first, nothing plays.
    /// </summary>
    IEnumerator PlayFastBrake() {
        runningBrake = true;
        float lastSpeed = master.currentSpeed;
        while (master.braking) {
            yield return null;
            if (lastSpeed - master.currentSpeed > brakeDecelleration * Time.deltaTime) {
                break;
            }
            lastSpeed = master.currentSpeed;
        }
        if (master.braking) {
            fastBrakeEffect = AudioManager.PlayClip(fastBrake, 1f, transform);
            fastBrakeEffect.minDistance = 1f;
            fastBrakeEffect.maxDistance = 6f;
            yield return new WaitForSeconds(fastBrake.length + 10f);
            fastBrakeEffect = null;
        }
        runningBrake = false;
    }

    void Update() {
        // The end-of-brake sound plays only when the car is braking below endBrakeSpeed.
        if (endBrake != null && master.braking && master.currentSpeed < endBrakeSpeed && brakeEffect == null) {
            StartCoroutine(PlayEndBrake());
        }
        if (!runningBrake && master.braking && fastBrakeEffect == null) {
            StartCoroutine(PlayFastBrake());
        }
        // The whole horn branch waits until 3 s after the most recent start time.
        if (horn != null && Time.time - PickupBase.mostRecentStartTime > 3f) {
            if (master.waiting) {
                if (!running) {
                    StartCoroutine("Honk");
                }
            }
            else if (running) {
                // Stops only a pending honk (started by name for this), so it can honk again and the brake
                // sounds play on.
                StopCoroutine("Honk");
                running = false;
            }
        }
    }
}
