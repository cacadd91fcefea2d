using UnityEngine;

/// A simple class that reads off values on a large texture as if it were
/// a texture atlas containing many frames of an animation.
public class TextureAnimator
{
    // An internal class for converting the integers to
    // float values that Unity uses.
    private TextureMapper mapper;
    private int           frame;
    private Renderer      renderer;

    /// Creates a new texture animator.
    public TextureAnimator (int hor, int ver, Renderer r) {
        renderer = r;
        mapper = new TextureMapper(hor, ver);
        // Each tile covers 1/hor by 1/ver of the texture: a 4x2 atlas gives a scale of (0.25,
        // 0.5).
        material.mainTextureScale = new Vector2(mapper.width,mapper.height);
        SetFrame(0);
    }


    Material material
    {
        get {
            // Outside the editor renderer.material gives this renderer its own copy; in the editor
            // the shared material is changed, which affects every renderer using it.
            if (!Application.isEditor) {
                return renderer.material;
            } else {
                return renderer.sharedMaterial;
            }
        }
    }


    /// Sets the animation to the specified frame.
    public void SetFrame(int number) {
        material.mainTextureOffset = mapper.GetOffset(number);
        frame = number;
    }


    /// Advances an animation by one frame.
    public void NextFrame() {
        // Wraps to frame 0 after the last frame.
        SetFrame((frame + 1) % mapper.maxIndex);
    }
}
