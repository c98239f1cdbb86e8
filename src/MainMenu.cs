/*
 * Draws the main menu: a mute toggle in the top-left corner, then a column of buttons built from
 * the parallel buttonText and sceneNames arrays. Init sizes everything once. Draw places the
 * column below the mute button, and each click passes the matching scene name to the manager's
 * loadScene.
 */
using UnityEngine;

public class MainMenu : UIMenu
{
	public Texture2D muteButton;
	public Texture2D unMuteButton;
	public string[] buttonText;
	public string[] sceneNames;
	
	private GUIStyle buttonStyle;
	private GUIStyle muteButtonStyle;
	private GUIStyle menuStyle;
	private float topX;
	private float topY;
	private float topGutter;
	private float leftGutter;
	private float buttonWidth;
	private float buttonHeight;
	private float muteButtonWidth;
	private float muteButtonHeight;
	
	// Use this for initialization
	public override void Init (MenuManager manager)
	{
		base.Init(manager);
		
		menuStyle = new GUIStyle(uiSettings.CurrentMenuTextStyle);
		menuStyle.normal.textColor = new Color(242/255f,156/255f,22/255f);
		
		buttonStyle = uiSettings.menuButtonStyle;
		buttonStyle.font = uiSettings.CurrentMenuTextStyle.font;
		muteButtonStyle = uiSettings.buttonStyle;

		this.muteButtonHeight = 80 * uiSettings.ScaleRatioY;
		this.muteButtonWidth = (float)muteButton.width/muteButton.height * muteButtonHeight;
		
		// The button column starts below the mute button with two vertical gutters of space.
		this.topY = muteButtonHeight + uiSettings.verticalGutter * 2;
		this.topX = leftGutter = uiSettings.gutter;
		this.topGutter = uiSettings.verticalGutter;
		
		float ratio = (float)buttonStyle.normal.background.height / buttonStyle.normal.background.width;		
		
		// Menu buttons are capped at a third of the screen width and keep their background's
		// aspect ratio.
		this.buttonWidth = Mathf.Min(Screen.width / 3f, buttonStyle.normal.background.width);
		this.buttonHeight = ratio * buttonWidth;
	}
	
	public override void Draw ()
	{
		if(!isVisible)
			return;
		
		if (buttonStyle == null)
			return;
		
		// Nothing is drawn when either array is empty or their lengths differ, because the loop
		// indexes both by the same i.
		if (sceneNames.Length == 0 || buttonText.Length == 0)
			return;
		
		if (sceneNames.Length != buttonText.Length)
			return;
		
		float x = uiSettings.gutter;
		float y = uiSettings.verticalGutter;
		
		Texture2D muteIcon = muteButton;
		// While muted, the unmute icon is shown.
		if(GameStateManager.Instance.isMuted)
		{
			muteIcon = unMuteButton;
		}
		
		if(GUI.Button(new Rect(x,y,muteButtonWidth,muteButtonHeight), muteIcon, muteButtonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			GameStateManager.Instance.isMuted = !GameStateManager.Instance.isMuted;
		}
		
		x = topX;
		y = topY;
		
		//draw buttons

		for(int i = 0; i < sceneNames.Length; i++)
		{
			string buttonLabel = buttonText[i]; 
			// The "halloweenMenu" entry gets an empty button label. Its text is drawn afterward as
			// a shadowed label in menuStyle over the button.
			if(sceneNames[i] == "halloweenMenu")
			{
				buttonLabel = string.Empty;
			}
			
			if(GUI.Button (new Rect(x,y,buttonWidth,buttonHeight),buttonLabel,buttonStyle) )
			{
				AudioManager.Instance.PlayButtonSound();
				manager.loadScene(sceneNames[i]);
			}
			
			if(sceneNames[i] == "halloweenMenu")
			{
				uiSettings.labelWithShadow(new Rect(x,y,buttonWidth,buttonHeight), buttonText[i], menuStyle, Color.black);
			}
			
			//increment
			y += buttonHeight + topGutter/2;
		}
	}
	
	/// <summary>
	/// Backing out of the main menu asks for quit confirmation instead of closing.
	/// </summary>
	public override void Close()
	{
		UIManager.Instance.showQuitConfirmModal();
	}
}
