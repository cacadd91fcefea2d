using System;
using UnityEngine;

/// A variant of TextureAnimator that uses *two* textures
/// and an blend factor set on a shader for animating the
/// textures by blending between frames.
[Serializable]
public class TextureBlender
{
    // The two input textures that should be drawn.
    TextureMapper background;
    TextureMapper foreground;
    float         frame;
    Renderer      renderer;

    /// <summary>
    /// The shader must expose both texture properties; otherwise the constructor sets no scale and
    /// no first frame.
    /// </summary>
    string foregroundPropertyName = "_Foreground";
    string backgroundPropertyName = "_Background";
    string fractionPropertyName   = "_BlendFactor";

    public Color  color = Color.white;

    /// Creates a new two-textured animator.
    public TextureBlender (int hor, int ver, Renderer r) {
        renderer   = r;
        background = new TextureMapper(hor, ver);
        foreground = new TextureMapper(hor, ver);


        if (r.material.HasProperty(foregroundPropertyName) &&
            r.material.HasProperty(backgroundPropertyName)
        ) {
            material.SetTextureScale(
                foregroundPropertyName, 
                new Vector2(foreground.width, foreground.height)
                );

            material.SetTextureScale(
                backgroundPropertyName, 
                new Vector2(background.width, background.height)
                );

            SetFrame(0);
        }
    }


    Material material
    {
        get {
            if (!Application.isEditor) {
                return renderer.material;
            } else {
                return renderer.sharedMaterial;
            }
        }
    }


    /// Set the frame to a floating point number. If the number is
    /// in between two equally spaced integers, it will blend the
    /// textures together as prescribed by the current shader.
    /// 
    /// If the number isn't between the two integers, the animator
    /// will pick the closest one and stick to that one.
    public void SetFrame(float number) {
        // number is a position from 0 to 1 across all frames, not a frame index: with 5 frames,
        // 0.3 gives low 1, high 2 and fraction 0.2.
        ArrayLerp lerp = new ArrayLerp(foreground.maxIndex, number);

        // The background shows the lower frame and the foreground the higher one.
        material.SetTextureOffset(backgroundPropertyName, background.GetOffset(lerp.low));
        material.SetTextureOffset(foregroundPropertyName, foreground.GetOffset(lerp.high));

        // The blend factor is passed as the colour's alpha; the RGB come from the public colour.
        color.a = lerp.fraction;
        material.SetColor(fractionPropertyName, color);

        frame = number;
    }


    /// Advances an animation by a given increment in frames. See
    /// SetFrame for a more thorough discussion on the subtleties
    /// involved in specifically numeric frame values.
    public void NextFrame(float increment) {
        // Wraps within 0..1, so 0.9 plus 0.2 lands near 0.1.
        SetFrame((frame+increment) % 1f);
    }

    /// Advances an animation by a given increment in frames, with
    /// the added constraint that the frame cannot go outside the
    /// period of the animation.
    public void NextFrameClamped(float increment) {
        // Stops at 1, which is the last frame.
        SetFrame(Mathf.Clamp(frame+increment, 0f, 1f));
    }
}
