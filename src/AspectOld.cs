/*
 * Fits a rectangle to a new aspect ratio by keeping one side, resizing the other and then shifting
 * it to honour the requested alignment. The normalized version measures the current aspect in
 * screen pixels, and the pixel version converts to normalized, reuses it and converts back.
 */
using UnityEngine;

public class AspectOld
{
	public static Rect ChangeNormalizedRect(float newAspect, KeepSide keep, AspectAlign alignX, AspectAlign alignY, Rect currentRect)
	{
		float oldAspect = currentRect.width * Screen.width / (currentRect.height * Screen.height);

		// The inside setting keeps whichever side makes the new rectangle fit within the old one:
		// a narrower target keeps height, and a wider one keeps width.
		if(keep == KeepSide.inside)
		{
			if(newAspect < oldAspect)
			{
				keep = KeepSide.height;
			}
			else
			{
				keep = KeepSide.width;
			}
		}

		//Define new rect widht
		float nW = keep == KeepSide.width ? currentRect.width : currentRect.width*(newAspect/oldAspect);

		//Define new rect height
		float nH = (keep == KeepSide.height) ? currentRect.height : currentRect.height/(newAspect/oldAspect);

		// Example: a full-screen rect at 1920x1080 (aspect about 1.778) with a new aspect of 2 and
		// inside keeps width, so height becomes 1/1.125, about 0.889, and center alignment moves y
		// by about 0.056.
		float nX = currentRect.x;
		float nY = currentRect.y;

		//Check X alignment
		switch(alignX)
		{
			// Only the axis whose size changed is shifted, and any alignment without a case here
			// leaves the origin as it was.
			case AspectAlign.max:
				if(keep == KeepSide.height)
				{
					nX += (currentRect.width) - nW;
				}
				break;
			case AspectAlign.center:
				if(keep == KeepSide.height)
				{
					nX += ((currentRect.width) - nW)/2;
				}
				break;
		}

		//Check Y alignment
		switch(alignY)
		{
			case AspectAlign.max:
				if(keep == KeepSide.width)
				{
					nY += ((currentRect.height) - nH);
				}
				break;
			case AspectAlign.center:
				if(keep == KeepSide.width)
				{
					nY += ((currentRect.height) - nH)/2;
				}
				break;
		}

		//Create new rect
		return new Rect(nX, nY, nW, nH);
	}

	public static Rect NormalizedToPixel(Rect norm)
	{
		// Rect is a struct, so only the parameter's copy is changed before it is returned.
		norm.x *= Screen.width;
		norm.y *= Screen.height;
		norm.width *= Screen.width;
		norm.height *= Screen.height;

		return norm;
	}

	public static Rect PixelToNormalized(Rect pix)
	{
		pix.x /= Screen.width;
		pix.y /= Screen.height;
		pix.width /= Screen.width;
		pix.height /= Screen.height;

		return pix;
	}

	public static Rect ChangePixelRect(float newAspect, KeepSide keep, AspectAlign alignX, AspectAlign alignY, Rect currentRect)
	{
		currentRect = PixelToNormalized(currentRect);
		currentRect = ChangeNormalizedRect(newAspect, keep, alignX, alignY, currentRect);
		return NormalizedToPixel(currentRect);
	}
}
