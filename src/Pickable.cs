using UnityEngine;


/// <summary> A base object for something that can be picked up by the player.
/// </summary>
public abstract class Pickable : MonoBehaviour
{
    public GUIContent UIVisual;

    /// Prevents an item from being picked up more than once.
    public bool ignoreAfterPickup = true;
    /// <summary>
    /// Set on the first pickup when ignoreAfterPickup is on; CheckCanBePicked then refuses every
    /// later pickup.
    /// </summary>
    private bool ignore = false;

    public bool fadeOnPickup = false;
    public float fadeDuration = 1.0f;
    public AudioClip playOnPickup = null;

	public abstract void OnPicked(Picker other);

    /// Performs actions to be executed when an item is picked-up.
    void OnPickupInternal() {
        // The item stops blocking and falling but keeps its collider, so it can stay visible while
        // it fades.
        if (ignoreAfterPickup) {
            
            ignore = true;

            // Trigger only, effects are not ignored in this mode (such as audio)
            if (collider != null)
                collider.isTrigger = true;

            if (rigidbody != null)
                rigidbody.useGravity = false;
        }

        if (fadeOnPickup)
            StartCoroutine(AnimateOnFade(fadeDuration));
    }

    /// Perfom actions to a single frame in the fade animation.
    protected virtual void FadeAnimationStep(float fraction) {
        // renderer.material gives this renderer its own material copy, so the fade leaves other
        // objects that share the material unchanged.
        Material material = renderer.material;
        Color color = material.color;
        color.a = fraction;
        material.color = color;
    }

    /// Perfom actions to be executed immediately before removing an element.
    protected virtual void OnDestroy() {
        Destroy(gameObject);
    }

    protected virtual System.Collections.IEnumerator AnimateOnFade(float fadeDuration) {
        float start = Time.time;
        // Alpha falls from 1 toward 0: with a duration of 1, alpha is 0.75 after 0.25 s. A
        // duration of zero or less goes straight to Die.
        while (Time.time - start < fadeDuration) {
            FadeAnimationStep(1 - (Time.time - start) / fadeDuration);
            yield return 1;
        }
        Die();
    }
    
    public bool CheckCanBePicked(Picker other) {
        if (ignore) {
            return false;
        }
        return CanBePicked(other);
    }

    /// Checks whether the item can be picked-up by the player.
    public virtual bool CanBePicked(Picker other) {
        return true;
    }

    /// Performs actions to be executed when an item is picked-up.
    public void PerformPickup (Picker other) {
        // Needs Camera.main to exist whenever a clip is set.
        if (other.allowPickupSound && playOnPickup != null) {
            AudioManager.PlayClip(playOnPickup, 1f, Camera.main.transform);
        }

        // The ignore flag and fade start before the subclass's OnPicked runs.
        OnPickupInternal();
        OnPicked(other);
    }


    /// Executes a pickable's destructor.
    public void Die() { OnDestroy(); }
}
