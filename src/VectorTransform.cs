using UnityEngine;

// represents an expected pivot point
[System.Serializable]
public class AnchorSettings {
	public PivotType anchorType = PivotType.fixedAlign;
	public Vector2 anchorPoint = new Vector2(0.5f,0.5f);
}

[System.Serializable]
public class AspectSettings {
	public AspectType aspectType = AspectType.scaleWidth;
}

[System.Serializable]
public class Aspect {
	public AnchorSettings anchor = new AnchorSettings();

	public AspectSettings aspect = new AspectSettings();

	/// <summary>
	/// Maps a pixel point into 0..1 coordinates of the rect; a zero width or height divides by
	/// zero.
	/// </summary>
	public static Vector2 TransformToRect(Vector2 vec, Rect bbx) {
		return new Vector2( (vec.x - bbx.x) / bbx.width, (vec.y - bbx.y) / bbx.height);
	}

	public static Vector2 TransformFromRect(Vector2 vec, Rect bbx) {
		return new Vector2(bbx.x + vec.x * bbx.width, bbx.y + vec.y * bbx.height);
	}

	// compute an offset in the new pixel space to place of the anchor of the object
	// oldPixelRect - old pixel rect of the object
	// oldContext - old context which oldPixelRect is contained by 
	// newContext - new context to put into
	public Vector2 GetAnchorPointOffset(Rect oldPixelRect, Rect oldContext, Rect newContext) {
		// Keeps the anchor at the same relative place when the context changes, e.g. a centre
		// anchor in 800 wide moved to 1600 shifts by the change in context centre.
		Vector2 anchorRect = TransformFromRect(anchor.anchorPoint, oldPixelRect); // pixel point of anchor

		// convert anchor point to rect space
		Vector2 anchorRel = TransformToRect(anchorRect, oldContext);

		// convert anchor rect space back to pixel space
		Vector2 anchorMoved = TransformFromRect(anchorRel, newContext);

		return anchorMoved - anchorRect;
	}

	private Vector2 GetScaleMultiplier(AspectType type, Rect oldPixelRect, Rect oldContext, Rect newContext) {
		Vector2 scaleMul = new Vector2(1,1);
		// Width-to-height ratio used by the aspect-keeping modes.
		float curAspect = oldPixelRect.width/oldPixelRect.height;
		switch (type) {
			case AspectType.scaleWithResolution:
				scaleMul.x = newContext.width/oldContext.width;
				scaleMul.y = newContext.height/oldContext.height;
				break;
			case AspectType.keepPixelSize:
				break;
			case AspectType.scaleWidth:
				scaleMul.x = newContext.width/oldContext.width;
				// Height follows the width scale to keep the aspect; this reduces to the same
				// factor as x.
				scaleMul.y = ((oldPixelRect.width*scaleMul.x)/curAspect)/oldPixelRect.height;
				break;
			case AspectType.scaleHeight:
				scaleMul.y = newContext.height/oldContext.height;
				scaleMul.x = (oldPixelRect.height*scaleMul.y*curAspect)/oldPixelRect.width;
				break;
			case AspectType.scaleHeightOnly:
				scaleMul.y = newContext.height/oldContext.height;
				break;
			case AspectType.scaleWidthOnly:
				scaleMul.x = newContext.width/oldContext.width;
				break;
		}
		return scaleMul;
	}

	private Rect ScaleAroundAnchor(Rect r, Vector2 scale) {
		// Shifts the origin so the anchor point stays fixed while the rect grows or shrinks.
		r.x -= anchor.anchorPoint.x * (r.width * (scale.x - 1));
		r.y -= anchor.anchorPoint.y * (r.height * (scale.y - 1));
		r.width *= scale.x;
		r.height *= scale.y;
		return r;
	}


	// convert an element's old rect to a new one within a new context
	public Rect ConvertRectToNewContext(Rect oldPixelRect, Rect oldContext, Rect newContext) {
		// The offset is applied before scaling so scaling happens around the moved anchor.
		Rect converted = oldPixelRect;

		// get offset that needs to be made to element to retain anchor position
		Vector2 offset = GetAnchorPointOffset(oldPixelRect, oldContext, newContext);
		converted.x += offset.x;
		converted.y += offset.y;

		// get appropriately scale factor for each axis
		Vector2 scaleMul = GetScaleMultiplier(aspect.aspectType, oldPixelRect, oldContext, newContext);

		// transform pixel rect to new context
		converted = ScaleAroundAnchor(converted, scaleMul);

		return converted;
	}
}
