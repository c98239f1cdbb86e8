/*
 * Draws the credits screen over a full-screen background: the credit lines run down the screen
 * starting below the menu button, and pressing that button closes the screen.
 */
using UnityEngine;

/// <summary>
/// Credits screen: the credit lines and a button back to the main menu.
/// </summary>
public class Credits : UIMenu
{
	public Texture2D background;
	public Texture2D menuIcon;
	public string[] lines;

	private GUIStyle textStyle;
	private float buttonWidth;
	private float buttonHeight;

	public override void Init(MenuManager manager)
	{
		base.Init(manager);
		textStyle = uiSettings.CurrentCenteredTextStyle;
		buttonHeight = 81 * uiSettings.ScaleRatioY;
		// The width keeps the icon's aspect ratio: a 124 by 81 icon at ScaleRatioY 1 gives 81 by
		// 124.
		buttonWidth = menuIcon.width * (buttonHeight / menuIcon.height);
	}

	public override void Draw()
	{
		if(!visible)
			return;

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);

		float y = buttonHeight + uiSettings.verticalGutter;
		foreach (string line in lines)
		{
			uiSettings.labelWithShadow(new Rect(0, y, Screen.width, textStyle.fontSize), line, textStyle);
			// Each line steps down by the font size plus half a vertical gutter.
			y += textStyle.fontSize + uiSettings.verticalGutter / 2;
		}

		Rect menuRect = new Rect(uiSettings.gutter, uiSettings.verticalGutter / 2, buttonWidth, buttonHeight);
		GUI.DrawTexture(menuRect, menuIcon);
		if (GUI.Button(menuRect, GUIContent.none, uiSettings.buttonStyle))
		{
			Close();
		}
	}
}
