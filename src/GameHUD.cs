/*
 * Draws the in-round HUD for the mode that UIManager reports as current: a score line, a time line
 * and a throws line stacked down the left, with each extra line added only when the mode uses it,
 * and a pause button at the top right that plays the button sound and pauses the mode. Init must
 * run before Draw, and Draw does nothing until Hide(false) has made the HUD visible.
 */
using UnityEngine;

/// <summary>
/// In-game HUD: the score, the time left where the mode counts down, the throws left where the
/// mode has a limit, and the PAUSE button.
/// </summary>
public class GameHUD : MonoBehaviour
{
	public string pauseText = "PAUSE";

	private UIManager uiManager;
	private UISettings uiSettings;
	private GUIStyle textStyle;
	private float textWidth;
	private float buttonWidth;
	private float buttonHeight;
	private bool visible;

	public bool isVisible {
		get { return visible; }
	}

	public void Hide(bool hide)
	{
		visible = !hide;
	}

	public void Init(UIManager uiManager)
	{
		this.uiManager = uiManager;
		uiSettings = UISettings.Instance;
		textStyle = uiSettings.CurrentLeftTextStyle;
		textWidth = Screen.width / 3f;
		buttonHeight = 60 * uiSettings.ScaleRatioY;
		buttonWidth = 160 * uiSettings.ScaleRatioX;
	}

	public void Draw()
	{
		if(!visible)
			return;

		GameMode mode = uiManager.CurrentMode;
		float x = uiSettings.gutter;
		float y = uiSettings.verticalGutter;

		uiSettings.labelWithShadow(new Rect(x, y, textWidth, textStyle.fontSize), string.Format("Score: {0}", mode.Score), textStyle);
		if(mode.isCountdownEnabled())
		{
			y += textStyle.fontSize + uiSettings.verticalGutter;
			// CeilToInt rounds the time left up, so 0.2 seconds still shows 1 and the display
			// reads 0 only when none is left.
			uiSettings.labelWithShadow(new Rect(x, y, textWidth, textStyle.fontSize), string.Format("Time: {0}", Mathf.CeilToInt(mode.Countdown)), textStyle);
		}
		// A ThrowLimit of 0 or less means no throws line is drawn.
		if(mode.ThrowLimit > 0)
		{
			y += textStyle.fontSize + uiSettings.verticalGutter;
			uiSettings.labelWithShadow(new Rect(x, y, textWidth, textStyle.fontSize), string.Format("Throws: {0}", mode.ThrowsLeft), textStyle);
		}

		if(GUI.Button(new Rect(Screen.width - buttonWidth - uiSettings.gutter, uiSettings.verticalGutter, buttonWidth, buttonHeight), pauseText, uiSettings.menuButtonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			mode.pause(true);
		}
	}
}
