using UnityEngine;

public class TextureMapper
{
    // The number of frames in each row and column of the atlas.
    int nrOfTexturesHorizontal;
    int nrOfTexturesVertical;

    // Multiply this by an integer to obtain how much space
    // that row/column takes up as an UV-offset (0.0 -> 1.0)
    // when calculating offsets.
    public readonly float width;
    public readonly float height;

    /// Creates a new texture mapper.
	public TextureMapper (int hor, int ver) {
        nrOfTexturesHorizontal = hor;
        nrOfTexturesVertical   = ver;

        // Float division: zero columns or rows make these infinite, and maxIndex becomes zero, so
        // the modulo in GetOffset throws.
        width  = 1f / nrOfTexturesHorizontal;
        height = 1f / nrOfTexturesVertical;
    }


    public int maxIndex
    {
        get {
            return nrOfTexturesHorizontal * nrOfTexturesVertical;
        }
    }


    /// Gets the corresponding UV offset into the texture for a given index.
    public Vector2 GetOffset (int num) {
        // Frames are numbered row by row from the top-left, while V grows upward, so the row index
        // is flipped. In a 4x2 atlas, frame 5 is at x 1, y 0, giving an offset of (0.25, 0). A
        // negative num stays negative after % and gives negative offsets.
        num %= nrOfTexturesHorizontal * nrOfTexturesVertical;
        int x =  num % nrOfTexturesHorizontal;
        int y = (nrOfTexturesVertical - 1) - num / nrOfTexturesHorizontal;

        return new Vector2(x * width, y * height);
    }


    /// Gets the corresponding UV Rect into the texture for a given index.
    public Rect GetRect (int num) {
        // Same indexing as GetOffset, with the tile size added.
        num %= nrOfTexturesHorizontal * nrOfTexturesVertical;
        int x =  num % nrOfTexturesHorizontal;
        int y = (nrOfTexturesVertical - 1) - num / nrOfTexturesHorizontal;

        return new Rect(
            (float)x * width,
            (float)y * height,
            width,
            height
        );
    }
}
