/*
 * Serves as the registry and drawing front end for Element2D GUI elements. In play mode, Awake
 * indexes every active Element2D-tagged object by identifier. The static methods resolve an
 * identifier through the current instance to return its rect, table cell, style or content, or to
 * draw a button, box, image or shadowed text under the element's GUI matrix. Editor-time settings
 * go through the Master2D-tagged object instead. Update watches the screen size and pushes changes
 * to root elements and subscribed components.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Master2D : MonoBehaviour {
    public GUIStyle editorManipulatorStyle;
    public GUIStyle editorSimpleBorderStyle;
    public GUIStyle editorLineStyle;

    public Texture2D editorAnchorIcon;
    public Texture2D editorPivotIcon;
    
    public Color editorAnchorColor;
    public Color editorPivotColor;    

    /// <summary>
    /// The play-mode master used by the static methods. It is set in Awake and swapped in OnEnable
    /// and OnDisable.
    /// </summary>
    static private Master2D instance = null;
    /// <summary>
    /// Editor-only lookup by the "Master2D" tag; an untagged scene throws the error below.
    /// </summary>
    static public Master2D getMasterInEditor
    {
        get 
        {
            // Every static editor property below goes through this getter, so reading any of them
            // during play mode throws.
            if (!Application.isPlaying)
            {
                //Find the tagged object in this particular scene
                GameObject tagged = GameObject.FindWithTag("Master2D");
                Master2D master = tagged != null ? tagged.GetComponent<Master2D>() : null;
                if (master == null)
                {
                    throw new System.Exception("A Master2D object is required to use Element2D objects!");
                }
                return master;                
            }
            else
            {
                throw new System.Exception("getMasterInEditor requires editor mode!");
            }
        }
    }

    /// <summary>
    /// Read and written through the static hide property, which only works outside play mode.
    /// </summary>
    public bool hideAllElements = false;
    static public bool hide
    {
        get { return getMasterInEditor.hideAllElements; }
        set { getMasterInEditor.hideAllElements = value; }
    }

    private Element2D editorSelection;
    static public Element2D selection
    {
        set
        {
            getMasterInEditor.editorSelection = value;
        }
        get
        {
            return getMasterInEditor.editorSelection;
        }
    }

    static public GUIStyle manipulatorStyle
    {
        get
        {
            return getMasterInEditor.editorManipulatorStyle;
        }
    }

    static public GUIStyle borderStyle
    {
        get
        {
            return getMasterInEditor.editorSimpleBorderStyle;
        }
    }

    static public GUIStyle lineStyle
    {
        get
        {
            return getMasterInEditor.editorLineStyle;
        }
    }

    static public Texture2D anchorIcon
    {
        get
        {
            return getMasterInEditor.editorAnchorIcon;
        }
    }

    static public Color anchorColor
    {
        get
        {
            return getMasterInEditor.editorAnchorColor;
        }
    }

    static public Texture2D pivotIcon
    {
        get
        {
            return getMasterInEditor.editorPivotIcon;
        }
    }

    static public Color pivotColor
    {
        get
        {
            return getMasterInEditor.editorPivotColor;
        }
    }

    /// <summary>
    /// Components notified by SendMessage on each resolution change. Each must define
    /// OnResolutionChanged, because the default send option logs an error when no receiver exists.
    /// </summary>
    List<Component> subscribed = new List<Component>();
    /// <summary>
    /// The screen size last seen; Update compares it with Screen each frame.
    /// </summary>
    [HideInInspector]
    public int currentWidth;
    [HideInInspector]
    public int currentHeight;
    /// <summary>
    /// In edit mode Awake leaves this empty, so identifier lookups find nothing there.
    /// </summary>
    private Dictionary<string, Element2D> namesToElement;
    
    public GUISkin gameSkin;

    /// <summary>
    /// highlight makes every button draw in its hover state; disableMouse removes hover and stops
    /// clicks from registering.
    /// </summary>
    static public bool highlight = false;
    static public bool disableMouse = false;

	/// <summary>
	/// The master that was current before this one, restored when this one is disabled. Only one
	/// level is kept.
	/// </summary>
	private Master2D backupMaster2D = null;
    ElementSorter elementSorter = new ElementSorter();
    void Awake()
    {        
        currentWidth = Screen.width;
        currentHeight = Screen.height;
		if(instance){
			backupMaster2D = instance;	//This is added so you can change master, and still be a master
		}
		instance = this;
        namesToElement = new Dictionary<string, Element2D>();
        if (Application.isPlaying)
        {
            // Persistence is checked for every element before any is registered. The first element
            // seen for an identifier is kept; a later persistent duplicate is destroyed, and a
            // later non-persistent one stops Awake with an exception.
            GameObject[] children = GameObject.FindGameObjectsWithTag("Element2D");
            foreach(GameObject go in children)
            {
                Element2D elem = go.GetComponent<Element2D>();
                elem.CheckPersistence();
            }
            foreach (GameObject go in children)
            {
                Element2D elem = go.GetComponent<Element2D>();
                if (namesToElement.ContainsKey(elem.identifier))
                {
                    if (elem.persistent)
                    {
                        //This had to be done in two loops, because if it 
                        //was actually an edit of the element, it would be
                        //the first object traversed.
                        Destroy(elem.gameObject);
                    }
                    else
                    {
                        throw new System.Exception("Duplicate identifier '" + elem.identifier + "' detected");
                    }
                }
                else
                {
                    namesToElement.Add(elem.identifier, elem);
                }
            }
        }

        // Runs with width and height equal to the current screen, so elements lay out once for the
        // present size.
        OnResolutionChanged();
    }

    /// <summary>
    /// Needs a current master. The list allows duplicates, so a component added twice is notified
    /// twice.
    /// </summary>
    static public void SubscribeToResolutionUpdates(Component component)
    {
        instance.subscribed.Add(component);
    }

    static public void UnsubscribeFromResolutionUpdates(Component component)
    {
        instance.subscribed.Remove(component);
    }
    void OnEnable()
    {
		// Awake has made a new master current; one enabled again takes over once more.
		if(instance != this){
			backupMaster2D = instance;
			instance = this;
		}
    }
    void OnDisable()
    {
		if(instance == this)
			instance = backupMaster2D;
    }

    static public int GetColumnCount(string identifier)
    {
        Element2D elem = instance.GetElement(identifier);
        return elem.tableSettings.columns;
    }
    static public int GetRowCount(string identifier)
    {
        Element2D elem = instance.GetElement(identifier);
        return elem.tableSettings.rows;
    }
    /// <summary>
    /// These lookups go through GetElement, which logs and returns null for an unknown identifier,
    /// so the member access after it then throws.
    /// </summary>
    static public Rect Rectangle(string identifier)
    {
        return instance.GetElement(identifier).rect;
    }
    /// <summary>
    /// The table clamps column and row, so indices out of range return the nearest edge cell.
    /// </summary>
    static public Rect Rectangle(string identifier, int column, int row)
    {
        Element2D elem = instance.GetElement(identifier);
        return elem.tableSettings.GetRect(elem.rect, column, row);
    }
    static public Rect RectangleRow(string identifier, int row)
    {
        Element2D elem = instance.GetElement(identifier);
        return elem.tableSettings.GetRectRow(elem.rect, row);
    }
    static public Rect RectangleColumn(string identifier, int col)
    {
        Element2D elem = instance.GetElement(identifier);
        return elem.tableSettings.GetRectColumn(elem.rect, col);
    }
    /// <summary>
    /// Swaps each pair without a temporary so that the first index is the smaller. Example: rowa 3
    /// and rowb 1 become 4 and 3, then 1 and 3.
    /// </summary>
    static public Rect RectangleStretch(string identifier, int rowa, int rowb, int cola, int colb)
    {
        if (rowa > rowb)
        {
            rowa += rowb;
            rowb = rowa - rowb;
            rowa -= rowb;
        }
        if (cola > colb)
        {
            cola += colb;
            colb = cola - colb;
            cola -= colb;
        }

        // The rect runs from the top-left of cell (cola, rowa) to the bottom-right of cell (colb,
        // rowb), covering every cell in between.
        Element2D elem = instance.GetElement(identifier);
        Rect outer = elem.tableSettings.GetRect(elem.rect, cola, rowa);
        Rect inner = elem.tableSettings.GetRect(elem.rect, colb, rowb);
        outer.xMax = inner.xMax;
        outer.yMax = inner.yMax;
        return outer;
    }

    /// <summary>
    /// Overwrites the element's rect, which later Rectangle and drawing calls then use.
    /// </summary>
    static public void SetRectangle(string identifier, Rect r)
    {
        instance.GetElement(identifier).rect = r;
    }

    static public GUIContent Content(string identifier)
    {
        return instance.GetElement(identifier).content;
    }

    static public void ApplyGUIMatrix(string identifier)
    {
        instance.GetElement(identifier).SetGUIMatrix();
    }

    static public void ApplyGUIMatrix(string identifier, float scaleOnHover, float scaleTime)
    {
        instance.GetElement(identifier).SetGUIMatrix(scaleOnHover, scaleTime);
    }
    
    /// <summary>
    /// Resolves the element's GUIStyle from the master's gameSkin, or from GUI.skin when none is
    /// assigned. Style type identifier means a custom style with the identifier's name, and it
    /// throws if the skin lacks one. Image uses GUIStyle.none. Any style type not matched below
    /// yields null, which Button, RepeatButton and Box replace with a default.
    /// </summary>
    static private GUIStyle StyleImpl(Master2D src, Element2D elem)
    {
        GUIStyle style = null;
        GUISkin skin = src.gameSkin ?? GUI.skin;

        if (elem.style == StyleType.identifier)
        {
            style = skin.FindStyle(elem.identifier);
            if (style == null)
            {
                throw new System.Exception("element '" + elem.name + "' uses style type 'identifier', but the master does not have a style defined for " + elem.identifier);
            }
        }
        else
        {
            switch(elem.style)
            {
                case StyleType.image: style = GUIStyle.none;break;
                case StyleType.button: style = skin.button;break;
                case StyleType.box: style = skin.box; break;
                case StyleType.label: style = skin.label;break;
                case StyleType.textField: style = skin.textField;break;
                case StyleType.textArea: style = skin.textArea; break;
                case StyleType.toggle: style = skin.toggle; break;
            }
        }
        return style;
    }

    /// <summary>
    /// The editor counterpart of Style, reading the skin of the Master2D-tagged object.
    /// </summary>
    static public GUIStyle StyleEditor(Element2D elem)
    {
        return StyleImpl(getMasterInEditor, elem);
    }
    static public GUIStyle Style(string identifier)
    {
        Element2D elem = instance.GetElement(identifier);
        return StyleImpl(instance, elem);
    }

    
    /// <summary>
    /// Reads the blended table style directly, without the clamping that GetRect applies, so the
    /// indices must lie inside the table.
    /// </summary>
    static public GUIStyle Style(string identifier, int column, int row)
    {
        return instance.GetElement(identifier).tableSettings.GetStyle(column,row);
    }

    /// <summary>
    /// A missing key makes the dictionary indexer throw, and a null entry throws explicitly. Both
    /// land in the catch, which logs and returns null, so callers get null rather than an
    /// exception.
    /// </summary>
    private Element2D GetElement(string identifier)
    {
        try
        {
            Element2D elem = instance.namesToElement[identifier];
            if (elem == null)
            {
                throw new System.Exception("GUI Element '" + identifier + "' not found");
            }
            return elem;
        }
        catch
        {
            Debug.LogError("Couldn't find '" + identifier + "'!!");
            return null;
        }
    }

    static public bool HasElement2D(string identifier)
    {
        return instance.namesToElement.ContainsKey(identifier);
    }

    static public Element2D GetElement2D(string identifier)
    {
        return instance.GetElement(identifier);
    }

    /// <summary>
    /// A scale and time of -1 select the plain element matrix without hover scaling.
    /// </summary>
    static public bool Button(string identifier)
    {
        return Button(identifier, -1, -1);
    }

    static public bool Button(string identifier, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        return Button(identifier, StyleImpl(instance, elem), elem.content, scale, time);
    }
    static public bool Button(string identifier, GUIStyle style, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        return Button(identifier, style, elem.content, scale, time);
    }
    static public bool Button(string identifier, GUIContent content, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        return Button(identifier, StyleImpl(instance,elem), content,scale,time);
    }

    /// <summary>
    /// Saves GUI.matrix, applies the element's matrix, draws, then restores it, so each element's
    /// transform stays local. Scaling on hover needs both scale and time above zero. A null style
    /// falls back to the skin's button.
    /// </summary>
    static public bool Button(string identifier, GUIStyle style, GUIContent content, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        Matrix4x4 old = GUI.matrix;
        if (scale > 0 && time > 0)
        {
            elem.SetGUIMatrix(scale, time);
        }
        else
        {
            elem.SetGUIMatrix();
        }
        bool res;
        if (style != null)
        {
            res = ButtonWithStyle(elem.rect, elem.rect, style, content, highlight);
        }
        else
        {
            res = ButtonWithStyle(elem.rect, elem.rect, GUI.skin.button, content, highlight);
        }
        GUI.matrix = old;
        return res;
    }

    /// <summary>
    /// Follows the same overload chain as Button, but is true on every frame the button is held.
    /// </summary>
    static public bool RepeatButton(string identifier)
    {
        return RepeatButton(identifier, -1, -1);
    }

    static public bool RepeatButton(string identifier, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        return RepeatButton(identifier, StyleImpl(instance, elem), elem.content, scale, time);
    }
    static public bool RepeatButton(string identifier, GUIStyle style, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        return RepeatButton(identifier, style, elem.content, scale, time);
    }
    static public bool RepeatButton(string identifier, GUIContent content, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        return RepeatButton(identifier, StyleImpl(instance, elem), content, scale, time);
    }

    static public bool RepeatButton(string identifier, GUIStyle style, GUIContent content, float scale, float time)
    {
        Element2D elem = instance.GetElement(identifier);
        Matrix4x4 old = GUI.matrix;
        if (scale > 0 && time > 0)
        {
            elem.SetGUIMatrix(scale, time);
        }
        else
        {
            elem.SetGUIMatrix();
        }
        bool res;
        if (style != null)
        {
            res = RepeatButtonWithStyle(elem.rect, elem.rect, style, content, highlight);
        }
        else
        {
            res = RepeatButtonWithStyle(elem.rect, elem.rect, GUI.skin.button, content, highlight);
        }
        GUI.matrix = old;
        return res;
    }
   
    /// <summary>
    /// Draws the element's content in a box under its own matrix, restoring GUI.matrix afterwards.
    /// A null style uses the default box.
    /// </summary>
    static public void Box(string identifier)
    {
        Element2D elem = instance.GetElement(identifier);
        GUIStyle style = StyleImpl(instance,elem);
        Matrix4x4 old = GUI.matrix;
        elem.SetGUIMatrix();
        if (style != null)
        {
            GUI.Box(elem.rect, elem.content, style);
        }
        else
        {
            GUI.Box(elem.rect, elem.content);
        }
        GUI.matrix = old;
    }

    /// <summary>
    /// Draws the content image into the rect if there is one, and returns the rect either way.
    /// </summary>
    static public Rect Image(string identifier)
    {
        Element2D elem = instance.GetElement(identifier);       
        Matrix4x4 old = GUI.matrix;
        elem.SetGUIMatrix();

        if (elem.content.image != null)
        {
            GUI.DrawTexture(elem.rect, elem.content.image);
        }
        GUI.matrix = old;
        return elem.rect;
    }


    /// <summary>
    /// True when the mouse is inside the element's rect and the pixel under it has alpha above
    /// threshold. The texture is the content image, which must be a Texture2D for the cast, or else
    /// the style's normal background. With neither, the result is false.
    /// </summary>
    static public bool OnPixelPerfectMouseOver(string identifier, float threshold)
    {
        Element2D elem = instance.GetElement(identifier);
        Vector2 mouse = Event.current.mousePosition;
        if (elem.rect.Contains(mouse))
        {
            Texture2D t = null;
            if (elem.content.image != null)
            {
                t = (Texture2D)elem.content.image;
            }
            else
            {
                GUIStyle s = StyleImpl(instance,elem);
                if (s != null && s.normal.background != null)
                {
                    t = s.normal.background;
                }

            }
            if (t != null)
            {
                return (Utils.ReadTexture(mouse, elem.rect, t).a > threshold);
            }
        }
        return false;
    }
    /// <summary>
    /// One black copy offset by (1, 1) pixels, which draws as a drop shadow.
    /// </summary>
    static public void TextWithOutline(Rect r, string text, GUIStyle style)
    {
        TextWithOutline(r, text, style, Color.black, new Vector2(1, 1));
    }
    /// <summary>
    /// Draws the text once in dropColor for each offset by shifting the style's contentOffset. It
    /// then draws once in the original colour with the background cleared, so the background is not
    /// painted again. The style passed in is changed during the call and put back afterwards,
    /// including its textColor and background.
    /// </summary>
    static public void TextWithOutline(Rect r, string text, GUIStyle style, Color dropColor, params Vector2[] offset) //supports multiple offsets
    {
        Color normal = style.normal.textColor;
        Texture2D back = style.normal.background;
        
        style.normal.textColor = dropColor;
        for (int i = 0; i < offset.Length; i++)
        {
            style.contentOffset += offset[i];
            GUI.Label(r, text, style);
            style.contentOffset -= offset[i];
        }
        style.normal.textColor = normal;
        style.normal.background = null;

        GUI.Label(r, text, style);
        style.normal.background = back;
    }

    /// <summary>
    /// A single offset, so one shadow copy is drawn.
    /// </summary>
    static public void TextWithDropShadow(Rect r, string text, GUIStyle style, Color dropColor, Vector2 offset)
    {
        TextWithOutline(r, text, style, dropColor, offset);
    }

    /// <summary>
    /// Draws under the element's matrix with a style the caller supplies, restoring GUI.matrix
    /// afterwards.
    /// </summary>
    static public void TextWithDropShadow(string identifier, string text, GUIStyle style, Color dropColor, Vector2 offset)
    {
        Element2D elem = instance.GetElement(identifier);
        Matrix4x4 old = GUI.matrix;
        elem.SetGUIMatrix();
        TextWithOutline(elem.rect, text, style, dropColor, offset);
        GUI.matrix = old;
    }

    /// <summary>
    /// Uses the element's resolved style. It must not be null here, since TextWithOutline reads it.
    /// </summary>
    static public void TextWithDropShadow(string identifier,  string text, Color dropColor, Vector2 offset)
    {
        Element2D elem = instance.GetElement(identifier);
        Matrix4x4 old = GUI.matrix;
        elem.SetGUIMatrix();
        TextWithOutline(elem.rect, text, StyleImpl(instance,elem), dropColor, offset);        
        GUI.matrix = old;
    }

    /// <summary>
    /// Splits by event type. On Repaint it only draws the style with hover and active states and
    /// returns false. On other events an invisible GUI.Button over the click rect reports the
    /// click. Active means hovered with the left mouse button held.
    /// </summary>
    static private bool ButtonWithStyle(Rect art, Rect click, GUIStyle t, GUIContent content, bool forceHover)
    {
        if (Event.current.type == EventType.Repaint)
        {
            bool hover = (click.Contains(Event.current.mousePosition) && (!disableMouse)) || forceHover;
            bool active = hover && Input.GetMouseButton(0);
            t.Draw(art, content, hover, active, false, false);
            return false;
        }
        else
        {
            if (!disableMouse)
            {
                return GUI.Button(click, string.Empty, GUIStyle.none);
            }
        }
        return false;
    }

    /// <summary>
    /// The same split as ButtonWithStyle, with GUI.RepeatButton reporting true while the button is
    /// held.
    /// </summary>
    static private bool RepeatButtonWithStyle(Rect art, Rect click, GUIStyle t, GUIContent content, bool forceHover)
    {
        if (Event.current.type == EventType.Repaint)
        {
            bool hover = (click.Contains(Event.current.mousePosition) && (!disableMouse)) || forceHover;
            bool active = hover && Input.GetMouseButton(0);
            t.Draw(art, content, hover, active, false, false);
            return false;
        }
        else
        {
            if (!disableMouse)
            {
                return GUI.RepeatButton(click, string.Empty, GUIStyle.none);
            }
        }
        return false;
    }

    static public void UpdateSelection()
    {
        SelectionChanged();
    }

    /// <summary>
    /// Among Element2D objects that were clicked and are not position-locked, selects the first
    /// after sorting with ElementSorter, or clears the selection when none qualify. It reads the
    /// editor master, so it throws in play mode.
    /// </summary>
    static public void SelectionChanged()
    {
        List<Element2D> sortableElements = new List<Element2D>();
        GameObject[] children = GameObject.FindGameObjectsWithTag("Element2D");
        foreach (GameObject go in children)
        {
            Element2D elem = go.GetComponent<Element2D>();
            if (elem.wasClicked && !elem.lockPosition)
            {
                sortableElements.Add(elem);
            }
        }
        sortableElements.Sort(getMasterInEditor.elementSorter);
        if (sortableElements.Count > 0)
        {
            getMasterInEditor.editorSelection = sortableElements[0];
        }
        else
        {
            getMasterInEditor.editorSelection = null;
        }
    }    

    /// <summary>
    /// Only root elements, those without an Element2D-tagged parent, are called. They receive the
    /// previous width and height, since the stored size is updated only after all elements and
    /// subscribers have been notified.
    /// </summary>
    void OnResolutionChanged()
    {
        GameObject[] children = GameObject.FindGameObjectsWithTag("Element2D");
        foreach (GameObject go in children)
        {
            Element2D elem = go.GetComponent<Element2D>();
            if (elem.transform.parent == null || elem.transform.parent.tag != "Element2D")
            {
                elem.OnResolutionChanged(currentWidth, currentHeight);
            }            
        }

        foreach (Component comp in subscribed)
        {
            comp.SendMessage("OnResolutionChanged");
        }
        currentWidth = Screen.width;
        currentHeight = Screen.height;
    }

    /// <summary>
    /// Polls the screen size every frame; a change in either dimension triggers one notification
    /// pass.
    /// </summary>
    void Update()
    {
        if (currentWidth != Screen.width || currentHeight != Screen.height)
        {
            OnResolutionChanged();            
        }
       
    }




}
