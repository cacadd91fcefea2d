using System;
using UnityEngine;

public class RectSplitter {
    /// <summary>
    /// Returns a rectangle containing the entire screen, in pixel-coordinates.
    /// </summary>
    public static Rect screen {
        get { 
            return new Rect(0, 0, Screen.width, Screen.height);
        }
    }

    /// <summary>
    /// Computes the aspect ratio of the provided x and y (expressed in pixels)
    /// </summary>
    public static float AspectOf (int x, int y) {
        // Converting to float first keeps the fraction: 16 and 9 give 1.777…, not the integer
        // quotient 1.
        float X=x,Y=y;
        return (X / Y);
    }

    /// <summary>
    /// Computes the aspect ratio of the provided x and y (expressed in arbitrary units)
    /// </summary>
    public static float AspectOf (float x, float y) {
        // A height of zero gives infinity or NaN.
        return (x / y);
    }

    /// <summary>
    /// Computes aspect ratio of the provided texture.
    /// </summary>
    public static float AspectOf (Texture tex) {
        return AspectOf(tex.width, tex.height);
    }

    /// <summary>
    /// Computes the aspect ratio of the entire screen.
    /// </summary>
    public static float AspectOfScreen () {
        return AspectOf(Screen.width, Screen.height);
    }

    /// <summary>
    /// Computes the aspect ratio of the provided rectangle.
    /// </summary>
    public static float AspectOf (Rect rect) {
        return AspectOf(rect.width, rect.height);
    }
        
                
    /// <summary>
    /// Vertical split; creates a vertical split by dividing the width of the provided rectangle by the provided number.
    /// </summary>
    public static Rect[] SplitVertical (Rect s, int slices) {
        // Equal columns: width 300 in 3 slices gives widths of 100 at x offsets 0, 100 and 200.
        // Zero slices gives an empty array.
        Rect[] results = new Rect[slices];
        
        Rect original = s;
        original.width = s.width / slices;

        for (int i = 0; i < slices; i++) {
            results[i] = original;
            results[i].x = s.x + i * original.width;
        }

        return results;
    }

    /// <summary>
    /// Horizontal split; creates a horizontal split by dividing the height of the provided rectangle by the provided number.
    /// </summary>
    public static Rect[] SplitHorizontal (Rect s, int slices) {
        // Equal rows stacked from s.y, each s.height / slices tall.
        Rect[] results = new Rect[slices];
        
        Rect original = s;
        original.height = s.height / slices;

        for (int i = 0; i < slices; i++) {
            results[i] = original;
            results[i].y = s.y + i * original.height;
        }

        return results;
    }

    /// <summary>
    /// Vertical split; creates a vertical split at the desired point of the rectangle.
    /// </summary>
    /// <returns>A two-element array: the first element is the left part, slice*s.width by s.height, the second element 
    /// is the right part, (1-slice)*s.width by s.height.</returns>
    public static Rect[] SplitVerticalAt (Rect s, float slice) {
        // slice is a fraction of the width: width 200 and slice 0.25 give a 50-wide left part and
        // a 150-wide right part starting 50 further right. Values outside 0..1 give a negative
        // width.
        Rect[] results = new Rect[2];

        results[0] = s;
        results[0].width = slice * s.width;

        results[1] = s;
        results[1].width = (1f - slice) * s.width;
        results[1].x += results[0].width;

        return results;
    }

    /// <summary>
    /// Horizontal split; creates a horizontal split at the desired point of the rectangle.
    /// </summary>
    /// <returns>A two-element array: the first element is the top part, s.width by s.height*slice, the second element 
    /// is the bottom part, s.width by (1-slice)*s.height </returns>
    public static Rect[] SplitHorizontalAt (Rect s, float slice) {
        // Height 100 and slice 0.3 give parts 30 and 70 tall, the second starting 30 lower.
        Rect[] results = new Rect[2];

        results[0] = s;
        results[0].height = slice * s.height;

        results[1] = s;
        results[1].height = (1f - slice) * s.height;
        results[1].y += results[0].height;

        return results;
    }

    /// <summary>
    /// Splits the rectangle into four quadrants.
    /// </summary>
    public static Rect[] DoubleSplit (Rect s, float verticalSlice, float horizontalSlice) {
        Rect[] results = new Rect[4];

        // Start by splitting the rectangle into an upper and lower part.
        Rect[] horizontalPiece = SplitHorizontalAt(s, horizontalSlice);

        // Split the upper rectangle into left and right parts. 
        Rect[] verticalPiece = SplitVerticalAt(horizontalPiece[0], verticalSlice); 
        results[0] = verticalPiece[0]; // The upper-left part
        results[1] = verticalPiece[1]; // The upper-right part.

        // Split the lower rectangle into left and right parts
        verticalPiece = SplitVerticalAt(horizontalPiece[1], verticalSlice);
        results[2] = verticalPiece[0]; // The lower-left part
        results[3] = verticalPiece[1]; // The lower-right part.
            return results;
    }

    /// <summary>
    /// Returns a rectangle spanning the two provided rectangles.
    /// </summary>
    public static Rect Merge (Rect a, Rect b) {
        // Bounding box of both, including any gap between them: (0,0,10,10) and (20,5,5,10) give
        // (0,0,25,15).
        Rect s = new Rect();
        float xMax = Mathf.Max(a.x+a.width, b.x+b.width);
        float yMax = Mathf.Max(a.y+a.height, b.y+b.height);

        s.x = Mathf.Min(a.x, b.x);
        s.y = Mathf.Min(a.y, b.y);

        s.width = xMax - s.x;
        s.height = yMax - s.y;


        return s;
    }
	
    /// <summary>
    /// Returns a set of rectangle containing three non-overlapping but conjoined copies of the 
    /// original rectangle, with separate lefts for sizing 
    /// </summary>
    /// <returns>An array of 3 sub-rectangles fit for stitching together into a 
    /// corner sizing handle.</returns>
    public static Rect[] SplitSidesVertical (Rect s, float size) {
        // size is the fraction per side strip, and the middle gets 1 - 2*size: width 100 and size
        // 0.1 give 10, 80, 10. A size above 0.5 gives the middle a negative width.
        Rect[] results = new Rect[3];

        results[0] = s;
        results[0].width = size * s.width;
        results[1] = s;
        results[1].width = (1f - size*2f) * s.width;
        results[1].x += results[0].width;
        results[2] = s;
        results[2].width = size * s.width;
        results[2].x += results[0].width + results[1].width;
        return results;
    }

    /// <summary>
    /// Returns a set of rectangle containing three non-overlapping but conjoined copies of the 
    /// original rectangle, with separate lefts for sizing
    /// </summary>
    /// <returns>An array of 3 sub-rectangles fit for stitching together into a 
    /// corner sizing handle.</returns>
    public static Rect[] SplitSidesHorizontal (Rect s, float size) {
        // Same as SplitSidesVertical along y: height 100 and size 0.2 give 20, 60, 20.
        Rect[] results = new Rect[3];

        results[0] = s;
        results[0].height = size * s.height;
        results[1] = s;
        results[1].height = (1f - size*2f) * s.height;
        results[1].y += results[0].height;
        results[2] = s;
        results[2].height = size * s.height;
        results[2].y += results[0].height + results[1].height;
            return results;
    }

    /// <summary>
    /// Returns a set of rectangle containing four non-overlapping but conjoined copies of the 
    /// original rectangle, with separate corners for sizing
    /// </summary>
    /// <returns>An array of 4 sub-rectangles fit for stitching together into a 
    /// side sizing handle.</returns>
    public static Rect[] SplitCorners (Rect s, float size, float aspect) {
        Rect[] results = new Rect[4];

        // Corner size comes from the width only, with height = width / aspect whatever s.height
        // is: width 200, size 0.1 and aspect 2 give 20 by 10. The order is top-left, top-right,
        // bottom-left, bottom-right.
        results[0] = new Rect(s.x, s.y, s.width*size, (s.width*size)/aspect);
        results[1] = results[0];
        results[1].x = s.x + s.width - results[0].width;
        results[2] = results[0];
        results[2].y = s.y + s.height - results[0].height;
        results[3] = results[0];
        results[3].x = s.x + s.width - results[0].width;
        results[3].y = s.y + s.height - results[0].height;
            return results;
    }

	/// <summary> Scales a provided rectangle by a provided fraction. The returned
	/// rectangle is centered around the original.
	/// that is, 
	/// This <code>Rect r = RectSplitter.Scale(new Rect(0,300,600,400), .97f, .95f);</code>
	/// will return this rectangle: <code>new Rect (9,310,582,380)</code>
	/// </summary>
	/// <param name="s">
	/// Screen parameter (it's the one representing the rectangle that is about to be scaled without the provided
	/// <see cref="System.Single"/> factors.)
	/// </param>
	/// <param name="desiredWidth">
	/// <see cref="System.Single"/>
	/// </param>
	/// <param name="desiredHeight">
	/// <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A new rectangle created from the 
	/// </returns>
	public static Rect Scale (Rect s, float desiredWidth, float desiredHeight) {
			Rect workingRect = s;
            workingRect.width = s.width * desiredWidth;
            workingRect.height = s.height * desiredHeight;

            // Half the size change shifts the origin so the centre stays put; factors above 1 move
            // the origin up and left.
            Vector2 diff = new Vector2(s.width - workingRect.width, s.height - workingRect.height) * 0.5f;
            workingRect.x += diff.x;
            workingRect.y += diff.y;
            return workingRect;
    }
    
    /// Returns a scaled rectangle of the same aspect ratio as the
    /// original rectangle or keeps its height constant while.
    public static Rect ScaleWithAspect (Rect s, float desiredWidth, float desiredAspect) {
            Rect workingRect = s;
            workingRect.width = s.width * desiredWidth;
            // The height follows the scaled width at desiredAspect; the result is centred on s.
            workingRect.height = workingRect.width/desiredAspect;

            Vector2 diff = new Vector2(s.width - workingRect.width, s.height - workingRect.height) * 0.5f;
            workingRect.x += diff.x;
            workingRect.y += diff.y;
            return workingRect;
    }

    // Reposition Rectangle
    // Offsets the rectangle by fractions
    public static Rect RepositionRectangle (Rect s, float desiredX, float desiredY, float desiredWidth, float desiredHeight) {
            Rect workingRect = s;

            // Offsets and size are fractions of the original: s (10,10,200,100) with desiredX 0.5
            // gives x 110.
            workingRect.x += s.width * desiredX;
            workingRect.y += s.height * desiredY;
            workingRect.width = s.width * desiredWidth;
            workingRect.height = s.height * desiredHeight;

            return workingRect;
    }

    // Translate Rectangle
    // Offsets the rectangle by fractions
    public static Rect Translate (Rect s, float x, float y) {
            Rect workingRect = s;

            // Moves by fractions of the rectangle's own size and keeps that size.
            workingRect.x += s.width * x;
            workingRect.y += s.height * y;

            return workingRect;
    }    
}
