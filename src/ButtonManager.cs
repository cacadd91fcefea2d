using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton managing IMGUI buttons, rollover and click sounds, and arrow-key navigation between
/// the buttons drawn last frame.
/// </summary>
public class ButtonManager : MonoBehaviour {

	// singleton
	public static ButtonManager instance = null;

	// button style
	public GUIStyle buttonStyle;

	// sound for when a button is rolled over
	public AudioClip rollOverClip;

	// sound for when a button or select key is pressed
	public AudioClip clickClip;

	// sound for when the back button is pressed
	public AudioClip backClickClip;

	// optional: fixed scale of button when it is hovered over
	// also pressed when keyboard/key specific element is specified
	// instead of passing it in as a parameter
	public float scaleOver = 1.2f;

	// scale of button when not hovered over
	// 1 = no scale
	public float scaleOut = 1f;

	// in-out time of scaling animation
	public float rolloverTime = 0.1f;

	// keycode to select when button is under cursor
	public KeyCode selectionKey = KeyCode.Space;

	// (optional) fixed scale for arrow button when it is hovered over
	public float arrowScaleOver = 1.3f;

	// scale of button when not hovered over
	// 1 = no scale
	public float arrowScaleOut = 1f;

	// in-out time of scaling animation
	public float arrowRolloverTime = 0.1f;

	// sound that plays for a button selection
	public string rollOverSound = "btn_over";

	// sound that plays for a regular selection
	public string clickSound = "btn_next";

	// sound that plays for a selection that navigates back to some page
	public string backClickSound = "btn_back";

	// whether keyboard navigation and selection is enabled
	public static bool keysEnabled = true;

	/* * * PRIVATE FIELDS * * */

	private AudioSource rollOverSrc;
	private AudioSource clickSrc;
	private AudioSource backClickSrc;

	Transform trans;

	// last received raw input vector
	Vector2 last;
	// last noticed mouse position
	Vector3 lastMouse;

	// current element we are over (so we don't stupidly replay the over sound
	private string currentElement = string.Empty;

	// buttons updated during last render
	// this array is rebuilt every OnGUI cycle
	private static List<ButtonInfo> currentButtons = new List<ButtonInfo>();

	// id of the currently selected button
	// null indicates no selected button
	private static string _activeButton = null;
	public static string activeButton {
		get { return _activeButton; }
		set { _activeButton = value; }
	}

	void Awake() {
		keysEnabled = true; // initialize and ensure keys are enabled on new menu...
		// A later copy destroys itself so the first instance and its settings persist.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		trans = transform;
		DontDestroyOnLoad(gameObject);
	}

	public static void PlaySound(ButtonSound buttonSound) {
		AudioClip clip = null;
		switch (buttonSound) {
		case ButtonSound.click:
			clip = instance.clickClip;
			break;
		case ButtonSound.rollover:
			clip = instance.rollOverClip;
			break;
		case ButtonSound.clickback:
			clip = instance.backClickClip;
			break;
		}

		// A missing clip only logs, so absent sounds do not break menus.
		if (clip != null) {
			AudioManager.PlayClip(clip, 1f, instance.trans);
		} else {
			Debug.Log("Could not play...");
		}
	}

	void Start() {
	}

	public static bool ToggleButton(string identifier, Texture2D texture) {
		// Buttons are recorded only on Repaint so each is listed once per GUI cycle.
		if (Event.current.type == EventType.Repaint) {
			currentButtons.Add(  new ButtonInfo(identifier)  );
		}

		GUIContent content = new GUIContent(texture);
		// Highlight is set before drawing so Master2D draws the keyboard-selected state.
		Master2D.highlight = (_activeButton == identifier); // preselect if need be

		RolloverSound(identifier, ButtonType.regular);
		bool pressed = Master2D.Button(identifier, content, instance.scaleOver, instance.rolloverTime);
		if (keysEnabled) {
			pressed |= (Master2D.highlight // highlighted
				&& Event.current.type == EventType.keyDown 
				&& Event.current.keyCode == instance.selectionKey); // our special keypress is mapped
		} else {
			// With keys disabled, the active button counts as pressed while it is highlighted.
			pressed |= Master2D.highlight; // sound is effectively pressed, we have no hover
		}
		// Resetting here keeps the flag from leaking into the next button drawn.
		Master2D.highlight = false; // postselect so next button cannot be highlighted

		ClickSound(pressed, false, ButtonType.regular);

		return pressed;
	}

	public static bool ArrowButton( string identifier ) {
		if (Event.current.type == EventType.Repaint) {
			currentButtons.Add(  new ButtonInfo(identifier)  );
		}

		Master2D.highlight = (_activeButton == identifier); // preselect if need be

		RolloverSound(identifier, ButtonType.arrow);

		bool pressed = Master2D.Button(identifier, instance.arrowScaleOver, instance.arrowRolloverTime);

		if (keysEnabled) {
			pressed |= (Master2D.highlight // highlighted
				&& Event.current.type == EventType.keyDown 
				&& Event.current.keyCode == instance.selectionKey); // our special keypress is mapped
		} else {
			pressed |= Master2D.highlight; // sound is effectively pressed, we have no hover
		}

		Master2D.highlight = false; // postselect so next button cannot be preselected

		// only play the sound if this button is the active one
		ClickSound(pressed, false, ButtonType.arrow);

		return pressed;
		
	}

	public static bool Button(string identifier) {
		return Button(identifier, new GUIContent(string.Empty));
	}

	public static bool Button(string identifier, GUIContent content) {
		return Button(identifier, content, false, ButtonType.regular);
	}

	public static bool Button(string identifier, GUIContent content, bool isBackButton) {
		return Button(identifier, content, isBackButton, ButtonType.regular);
	}

	public static bool Button(string identifier, GUIContent content, bool isBackButton, ButtonType buttonType) {
		if (Event.current.type == EventType.Repaint) {
			currentButtons.Add(  new ButtonInfo(identifier)  );
		}

		// Disabled GUI uses scaleOut, so inactive buttons do not grow.
		float scale = GUI.enabled ? instance.scaleOver : instance.scaleOut;

		Master2D.highlight = (_activeButton == identifier); // preselect if need be

		RolloverSound(identifier, buttonType);
		bool pressed = Master2D.Button(identifier, instance.buttonStyle, content, scale, instance.rolloverTime);
		// This overload always checks the selection key, regardless of keysEnabled.
		pressed |= (Master2D.highlight // highlighted
				 && Event.current.type == EventType.keyDown 
			 	 && Event.current.keyCode == instance.selectionKey); // our special keypress is mapped
		Master2D.highlight = false; // postselect so next button cannot be preselected

		// only play the sound if this button is the active one
		ClickSound(pressed, isBackButton, buttonType);

		return pressed;
	}

	public static bool DrawImageButton(Rect r, string keyboardSelectionIdentifier, Texture2D image) {
		if (Event.current.type == EventType.Repaint) {
			currentButtons.Add(  new ButtonInfo(keyboardSelectionIdentifier, r)  );
		}

		Master2D.highlight = (_activeButton == keyboardSelectionIdentifier); // preselect if need be
		RolloverSound(r, keyboardSelectionIdentifier, ButtonType.regular);
		GUI.DrawTexture(r, image);
		// Mouse presses fire on mouse-up and are ignored while keyboard navigation has disabled
		// the mouse.
		bool pressed = (r.Contains(Event.current.mousePosition) && !Master2D.disableMouse  && Event.current.type == EventType.mouseUp)
		|| (Master2D.highlight // highlighted
				&& Event.current.type == EventType.keyDown 
				&& Event.current.keyCode == instance.selectionKey); // our special keypress is mapped
		Master2D.highlight = false; // postselect so next button cannot be preselected
		ClickSound(pressed, false, ButtonType.regular);
		return pressed;
	}

	private static void ClickSound(bool pressed, bool isBackButton, ButtonType buttonType) {
		if (pressed) {
			if (isBackButton) {
				PlaySound(ButtonSound.clickback);
			} else {
				PlaySound(ButtonSound.click);
			}
		}
	}

	private static void RolloverSound(string identifier) {
		RolloverSound(identifier, ButtonType.regular);
	}

	private static void RolloverSound(string identifier, ButtonType buttonType) {
		Rect rect = Master2D.Rectangle(identifier);
		RolloverSound(rect, identifier, buttonType);
	}

	// plays a rollover sound
	// the button sound will only activate if rect contains mouse and the mouse has moved
	// or if the element is preselected
	private static void RolloverSound(Rect rect, string identifier, ButtonType buttonType) {
		// Highlight counts as hover, so keyboard selection also plays the rollover sound.
		if ( (rect.Contains(Event.current.mousePosition) && !Master2D.disableMouse) || Master2D.highlight) {
			// only play sound when not on the same element as last frame
			if (instance.currentElement != identifier) {
				PlaySound(ButtonSound.rollover);
				instance.currentElement = identifier;
			}
		} else {
			// we're not over the thing anymore
			// so erase the element tracker if it's still our thing
			if (instance.currentElement == identifier) {
				instance.currentElement = string.Empty;
			}
		}
	}

	/// <summary>
	/// Requires the active button to be among this frame's buttons, or Value throws.
	/// </summary>
	void Select (Vector2 dir) {
		// our active button is of a known identifier
		ButtonInfo active = FindIdentifier(_activeButton).Value;

		Vector2 curCenter = Utils.Center(active.rect); // active button's center
		float closestDistance = Mathf.Infinity; // distance squared of closest button
		string closestButton = _activeButton;  // identifier of closest button

		foreach(ButtonInfo info in currentButtons) {
			// ignore current button
			if (info.name == _activeButton) { continue; };

			// button center
			Vector2 other = Utils.Center(info.rect);

			// projection of direction to other button onto our specified direction
			Vector2 projection = Vector3.Project(((other - curCenter)).normalized, dir);

			// ignore buttons going the opposite way
			if (Sign(Vector2.Dot(projection, dir)) < 0) { continue; }

			// find distance ratio between projection onto direction and actual distance
			// the lower the ratio, the closer the button is along the specified direction
			// and the less it deviates from the direction
			float distance = (other - curCenter).sqrMagnitude / projection.sqrMagnitude;

			if (distance < closestDistance) {
				closestDistance = distance;
				closestButton = info.name;
			}
		}

		// Stays on the current button when nothing lies in that direction.
		_activeButton = closestButton;
	}

	private float Sign(float num) {
		if (num < 0) return -1;
		if (num > 0) return 1;
		return 0;
	}

	/// <summary>
	/// Reports a direction only when the axis sign changes, so holding a key moves one step.
	/// </summary>
	Vector2 GetInputVector() {
		Vector2 raw = Vector2.zero;

		Vector2 input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
		// Mathf.Sign(0) is 1 but Sign(0) is 0, so releasing the axis never matches the previous
		// state.
		if (Mathf.Sign(input.x) != Sign(last.x)) {
			raw.x = Sign(input.x);
		}
		if (Mathf.Sign(input.y) != Sign(last.y)) {
			// Y is negated because GUI coordinates grow downward.
			raw.y = -Sign(input.y);
		}
		last = input;

		return raw;
	}

	public static string GetCurrentBut() {
		return _activeButton;
	}

	public static bool ButtonOver(string identifier) {
		return _activeButton == identifier;
	}

	void GetClosestButton() {
		foreach (ButtonInfo info in currentButtons) {
			// Input.mousePosition has y from the bottom while GUI rects have y from the top.
			if (info.rect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) ) {
				_activeButton = info.name;
				return;
			}
		}
		// none of the top layer buttons are touching the cursor
		_activeButton = currentButtons[0].name;
	}

	// retrieve button info struct with a given identifier
	private ButtonInfo? FindIdentifier(string s) {
		foreach(ButtonInfo info in currentButtons) {
			if (info.name == s) {
				return info;
			}
		}
		return null;
	}

	private bool HasIdentifier(string s) {
		return FindIdentifier(s) != null;
	}

	void Update() {
		if (currentButtons.Count > 0) {
			// invalidated active button
			if ( (!HasIdentifier(_activeButton)) // button invalidated
			    ||  (Input.mousePosition - lastMouse).sqrMagnitude > 1)   // mouse moved
			{
				Master2D.disableMouse = false;
				_activeButton = null;
			}
			lastMouse = Input.mousePosition;
			
			// we are not selecting a button
			// no navigation is needed, only button / text highlights are disabled
			if (!keysEnabled) {
				currentButtons.Clear();
				return;
			}

			Vector2 input = GetInputVector();
			if (input.sqrMagnitude > 0.5f) {
				Master2D.disableMouse = true;
				if (_activeButton == null) {
					GetClosestButton();
				} else {
					Select(input.normalized);
				}
			}
			// Cleared after navigation so the next OnGUI pass rebuilds the list.
			currentButtons.Clear();
		}
	}

	private struct ButtonInfo {
		public readonly string name;
		private Element2D element;
		private Rect nonElement;
		public ButtonInfo(string element2DID) {
			nonElement = default(Rect);
			name = element2DID;
			// The element is looked up once, but rect reads its current value each time.
			element = Master2D.GetElement2D(element2DID);
		}
		public ButtonInfo(string n, Rect r) {
			name = n;
			element = null;
			nonElement = r;
		}

		public Rect rect {
			get {
				// Entries without an element use the rect they were given.
				return element == null ? nonElement : element.rect;
			}
		}
	}
}
