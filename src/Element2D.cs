using UnityEngine;

/// <summary>
/// One named GUI rectangle, on a GameObject tagged "Element2D". Master2D registers it by identifier
/// and draws it; the rect is in GUI pixels (top-left origin) and is laid out again when the screen
/// size changes.
/// </summary>
public class Element2D : MonoBehaviour
{
	// registry key; with StyleType.identifier also the name of the skin style
	public string identifier;

	// place on screen in GUI pixels
	public Rect rect;

	public GUIContent content = new GUIContent();

	public StyleType style = StyleType.image;

	// cells of the element when it is used as a table
	public TableSettings tableSettings = new TableSettings();

	// survives scene loads; a copy found in the next scene is destroyed by Master2D
	public bool persistent = false;

	// how the rect follows a change of its context (the screen, or the parent element)
	public Aspect layout = new Aspect();

	// editor selection
	[HideInInspector]
	public bool wasClicked = false;
	public bool lockPosition = false;

	// 0 at rest, 1 fully scaled by the hover
	private float hover = 0;
	private float lastHoverTime = 0;

	void Awake()
	{
		// The cell edges and blended cell styles are read by Master2D.Rectangle and Master2D.Style;
		// edges that match the column and row counts are kept.
		tableSettings.UpdateArrays();
	}

	public void CheckPersistence()
	{
		// Only a root object can survive scene loads through DontDestroyOnLoad.
		if (persistent && transform.root == transform)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Draws the element at its rect, scaled by its transform's scale around the rect centre. The
	/// matrix is combined with the current GUI.matrix; callers restore it afterwards.
	/// </summary>
	public void SetGUIMatrix()
	{
		ScaleAroundCenter(1);
	}

	/// <summary>
	/// As SetGUIMatrix, but the element grows towards scaleOnHover while the mouse is over its rect
	/// or it is highlighted by the keyboard, and shrinks back otherwise; either way takes scaleTime
	/// seconds. Real time is used so it also runs while the game is paused.
	/// </summary>
	public void SetGUIMatrix(float scaleOnHover, float scaleTime)
	{
		bool over = (rect.Contains(Event.current.mousePosition) && !Master2D.disableMouse) || Master2D.highlight;
		float now = Time.realtimeSinceStartup;
		hover = Mathf.MoveTowards(hover, over ? 1 : 0, (now - lastHoverTime) / scaleTime);
		lastHoverTime = now;
		ScaleAroundCenter(Mathf.Lerp(1, scaleOnHover, hover));
	}

	void ScaleAroundCenter(float factor)
	{
		Vector3 center = new Vector3(rect.center.x, rect.center.y, 0);
		Vector3 scale = new Vector3(transform.localScale.x * factor, transform.localScale.y * factor, 1);
		GUI.matrix = GUI.matrix * Matrix4x4.TRS(center, Quaternion.identity, scale) * Matrix4x4.TRS(-center, Quaternion.identity, Vector3.one);
	}

	/// <summary>
	/// Keeps the element in the same relative place on a screen of the new size, and its child
	/// elements in the same relative place within it. Master2D calls this on root elements only.
	/// </summary>
	public void OnResolutionChanged(int oldWidth, int oldHeight)
	{
		// A zero-sized screen has no relative places to keep.
		if (oldWidth <= 0 || oldHeight <= 0)
		{
			return;
		}
		ChangeContext(new Rect(0, 0, oldWidth, oldHeight), new Rect(0, 0, Screen.width, Screen.height));
	}

	void ChangeContext(Rect oldContext, Rect newContext)
	{
		Rect oldRect = rect;
		rect = layout.ConvertRectToNewContext(oldRect, oldContext, newContext);
		// Master2D leaves the children of a tagged element to it.
		if (tag != "Element2D")
		{
			return;
		}
		foreach (Transform child in transform)
		{
			Element2D elem = child.GetComponent<Element2D>();
			if (elem != null)
			{
				elem.ChangeContext(oldRect, rect);
			}
		}
	}
}
