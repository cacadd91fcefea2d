/*
 * Draws one HUD lamp, the left or right indicator or the brake light, for the Vehicle on this
 * transform's root. It picks the on or off texture from that vehicle's state. Indicators blink;
 * the brake lamp is steady.
 */
using UnityEngine;

public class DirectionLightIndicator : HUDTextureSwapper {
    public Texture2D textureOn;
    public Texture2D textureOff;
    public ControlType type;
    Vehicle master;
    float blinkInterval = 0.25f;
    float blinkOffset = 0.35f;

    protected override void Init() {
        master = (Vehicle)transform.root.GetComponent(typeof(Vehicle));
        blinkInterval = Random.Range(0.2f, 0.3f);
        // Random timing per instance, so lamps do not blink in step.
        blinkOffset = Random.Range(0.3f, 0.45f);
    }

    Texture2D Get(bool on) {
        return on ? textureOn : textureOff;
    }

    protected override Texture2D GetTexture() {
        Texture2D result = null;
        switch (type) {
        case ControlType.directionLeft:
            if (master.leftDirectionOn) {
                // The lamp is on during the second half of each period. With interval 0.25 it is
                // on while the shifted time mod 0.25 is above 0.125.
                result = Get((Time.time + blinkOffset) % blinkInterval > blinkInterval * 0.5f);
            }
            else {
                result = Get(false);
            }
            break;

        case ControlType.directionRight:
            if (master.rightDirectionOn) {
                result = Get((Time.time + blinkOffset) % blinkInterval > blinkInterval * 0.5f);
            }
            else {
                result = Get(false);
            }
            break;

        case ControlType.brake:
            if (master.braking) {
                result = Get(true);
            }
            else {
                result = Get(false);
            }
            break;
        }
        // A type with no case here returns null.
        return result;
    }
}
