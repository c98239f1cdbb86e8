using UnityEngine;

/// <summary>
/// Shared styles and resolution scaling. The derived styles and ratios exist only after Awake has
/// run.
/// </summary>
public class UISettings : MonoBehaviour {

	//This class holds Textures and BitmapFont references that can be used by 
    //any Bootstrap UI in the game.

	//////// Singleton instance/property
    private static UISettings instance;
    public static UISettings Instance {
        get {
            if (instance == null) {

                instance = FindObjectOfType(typeof(UISettings)) as UISettings;
                
                if (instance == null) { 
                    Debug.LogError("No UISettings object found!");
				}
            } 
            return instance;

        }
    }

	//////////////// Styles for displayed fonts
	public GUIStyle menuButtonStyle;
	public GUIStyle buttonStyle;
	///<summary>
	///Default font style used for HUD and information displays
	///</summary>
	public GUIStyle textStyle;

	///<summary>
	///Double the size of the basic text style.
	///</summary>
	public GUIStyle textStyle2x;

	///<summary>
	///Used by the "Get Ready" countdown text on non-HD devices
	///</summary>
	public GUIStyle largeTextStyle;

	///<summary>
	///Default text style used by main menu items
	///</summary>
	public GUIStyle menuTextStyle;

	///<summary>
	///Default text style used by main menu items
	///</summary>
	public GUIStyle menuTextStyle2x;

	///<summary>
	///Default behind-the-scenes messages for testing / debugging
	///</summary>
	public GUIStyle announcementStyle;
	///////////////// End text styles

	///////////////// Bitmap references
	public Texture2D[] loadSplash;
	

	////////////////End bitmap references


	//Private style membership  
	private GUIStyle centeredTextStyle;
	private GUIStyle centeredTextStyle2x;
	private GUIStyle centeredLargeTextStyle;
	private GUIStyle rightTextStyle;
	private GUIStyle rightTextStyle2x;
	private GUIStyle rightLargeTextStyle;
	private GUIStyle currentRightTextStyle;
	private GUIStyle currentCenteredTextStyle;
	private GUIStyle currentLeftTextStyle;
	private GUIStyle currentMenuTextStyle;

	/////// constant values
	///<summary>
	///Used to offset shadows behind text
	///</summary>
	public float shadowOffset = 1.5f;

	//Color of the shadow text for HUD items
	public Color shadowColor;
	///////////// Styles that are relative to the screen resolution.
	public float gutter = 15;

	public float verticalGutter = 15;

	//Cached values of adjustments to Y and X positions and also font sizes
	//Since the sizes are defined relative to a 960x540 resolution
	//Scale by dividing the current resolution by the original size
	//Datapoints: 11 Ultra: 2.333, 13 Ultra: 1,5, iPhone 4: 1.5
	private float scaleRatioY;

	private float scaleRatioX;
	///<summary>
	///Index of the "Welcome..." splash screen
	///</summary>
	public int adSplashIndex = 3;

	///////// accessors
	public GUIStyle CurrentRightTextStyle {
		get {
			return currentRightTextStyle;
		}
	}

	public GUIStyle CurrentCenteredTextStyle {
		get {
			return currentCenteredTextStyle;
		}
	}

	public GUIStyle CurrentLeftTextStyle {
		get {
			return currentLeftTextStyle;
		}
	}

	public GUIStyle CurrentMenuTextStyle {
		get {
			return currentMenuTextStyle;
		}
	}

	///<summary>
	///Use to modify y-pos or width of a GUI object
	///</summary>
	public float ScaleRatioY {
		get {
			return scaleRatioY;
		}
	}

	///<summary>
	///Use to modify x-pos or height of a GUI object
	///</summary>
	public float ScaleRatioX {
		get {
			return scaleRatioX;
		}
	}

	///<summary>
	///Return the aspect ratio of the screen
	///</summary>
	public float UIAspectRatio {
		get {
			return (float)Screen.width/Screen.height;
		}
	}

	///<summary>
	///Scaled version of LargeCenteredTextStyle
	///</summary>
	public GUIStyle LargeCenteredTextStyle {
		get {
			return centeredLargeTextStyle;
		}
	}

	///<summary>
	///Scaled version of LargeRightTextStyle
	///</summary>
	public GUIStyle LargeRightTextStyle {
		get {
			return rightLargeTextStyle;
		}
	}

	///<summary>
	///Scaled version of LargeTextStyle
	///</summary>
	public GUIStyle LargeLeftTextStyle {
		get {
			return largeTextStyle;
		}
	}
	////////////////// End accessors

	public void Awake() {
		//Scale the gutters for wider screens
		if (Screen.width > 600 && Screen.height > 400) {
			if (Screen.width > 900) {
				gutter *= 2.0f;
			} else {
				gutter *= 1.5f;
			}
		}
		//Work our way up a ladder, in that if the screen is big enough,
		//we'll modify all these settings.
        if(Screen.height > 700) {
            verticalGutter *= 3f;
            shadowOffset *= 1.5f;
        }
		else if(Screen.height > 500) {
            verticalGutter *= 2f;
            shadowOffset *= 1.5f;
		}
		else if (Screen.height > 400) {
            verticalGutter *= 1.5f;
            shadowOffset *= 1.5f;
		} 

		// Each derived style is a copy, so changing its alignment leaves the base styles
		// untouched.
		centeredTextStyle = new GUIStyle(textStyle);
		centeredTextStyle.alignment = TextAnchor.MiddleCenter;
		centeredTextStyle2x = new GUIStyle(textStyle2x);
		centeredTextStyle2x.alignment = TextAnchor.MiddleCenter;
		centeredLargeTextStyle = new GUIStyle(largeTextStyle);
		centeredLargeTextStyle.alignment = TextAnchor.MiddleCenter;
		rightTextStyle = new GUIStyle(textStyle);
		rightTextStyle.alignment = TextAnchor.MiddleRight;
		rightTextStyle2x = new GUIStyle(textStyle2x);
		rightTextStyle2x.alignment = TextAnchor.MiddleRight;
		rightLargeTextStyle = new GUIStyle(largeTextStyle);
		rightLargeTextStyle.alignment = TextAnchor.MiddleRight;

		//Bigger screens get bigger font
		if (Screen.height > 400) {
			currentRightTextStyle = rightTextStyle2x;
			currentCenteredTextStyle = centeredTextStyle2x;
			currentLeftTextStyle = textStyle2x;
			if(Screen.height > 600) {
				currentMenuTextStyle = menuTextStyle2x;
			} else {
				currentMenuTextStyle = menuTextStyle2x;
			}
		} else {
			currentRightTextStyle = rightTextStyle;
			currentCenteredTextStyle = centeredTextStyle;
			currentLeftTextStyle = textStyle;
			currentMenuTextStyle = menuTextStyle;
		}

		//Setup constant values
		scaleRatioY = Screen.height/540f;
		scaleRatioX = Screen.width/960f;
	}

	///<summary>
	///Show a string with a background shadow, defaults to black
	///</summary>
	///<param name="textPlacement">Rectangle representing the size of the text</param>
	///<param name="text">Text to display</param>
	///<param name="textStyle">Font size, alignment, etc.</param>
	public void labelWithShadow(Rect textPlacement, string text, GUIStyle textStyle) {
		labelWithShadow(textPlacement, text, textStyle, shadowColor);
	}

	///<summary>
	///Show a string with a background shadow, defaults to black
	///</summary>
	///<param name="textPlacement">Rectangle representing the size of the text</param>
	///<param name="text">Text to display</param>
	///<param name="textStyle">Font size, alignment, etc.</param>
	public void labelWithShadow(Rect textPlacement, string text, GUIStyle textStyle, Color shadowColor) {
		// The style's color is swapped for the shadow color while the four offset copies are
		// drawn, then restored before the main label is drawn on top.
		Color savedColor = textStyle.normal.textColor;
		textStyle.normal.textColor = shadowColor;
		GUI.Label(new Rect(textPlacement.x - shadowOffset, textPlacement.y + shadowOffset, textPlacement.width, textPlacement.height), text, textStyle);
		GUI.Label(new Rect(textPlacement.x + shadowOffset, textPlacement.y - shadowOffset, textPlacement.width, textPlacement.height), text, textStyle);
		GUI.Label(new Rect(textPlacement.x + shadowOffset, textPlacement.y + shadowOffset, textPlacement.width, textPlacement.height), text, textStyle);
		GUI.Label(new Rect(textPlacement.x - shadowOffset, textPlacement.y - shadowOffset, textPlacement.width, textPlacement.height), text, textStyle);
		textStyle.normal.textColor = savedColor;
		GUI.Label(textPlacement, text, textStyle);
	}
}
