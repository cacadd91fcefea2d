/*
 * Draws the texture chosen by the subclass in the rectangle named by image, under Master2D's GUI
 * matrix.
 */
using UnityEngine;

public abstract class HUDTextureSwapper : HUDElement {
    public string image;

    void Start() {
        Init();
    }
    protected virtual void Init() {}

    protected override void DrawHUD() {
        Master2D.ApplyGUIMatrix(image);
        GUI.Label(Master2D.Rectangle(image), GetTexture(), GUIStyle.none);
        // Resets the matrix so GUI drawn later is not transformed.
        GUI.matrix = Matrix4x4.identity;
    }

    protected abstract Texture2D GetTexture();
}
