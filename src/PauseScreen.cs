/*
 * Draws the pause panel on the left side of the screen, with a mute toggle in the top section and
 * Continue, Replay and Menu buttons stacked in the rest. Init computes the panel and button
 * geometry from the screen height. Draw turns clicks into calls on the UI manager's current mode
 * or on the manager itself. A tap to the right of the panel resumes the game too.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
	private UIManager uiManager;
	private UISettings uiSettings;
	
	public Texture2D background;
	public Texture2D menuButton;
	public Texture2D replayButton;
	public Texture2D continueButton;
	public Texture2D muteButton;
	public Texture2D unMuteButton;
	
	private GUIStyle buttonStyle;
	private float backgroundWidth;
	private float backgroundHeight;
	private float buttonWidth;
	private float buttonHeight;
	private float buttonPadding;
	private float topSection;
	private bool visible;
	
	public bool isVisible
	{
		get 
		{
			return this.visible;
		}
	}
	
	public void Hide(bool hide)
	{
		visible = !hide;
	}
	
	// Use this for initialization
	public void Init (UIManager uiManager)
	{
		this.uiManager = uiManager;
		this.uiSettings = UISettings.Instance;
		this.buttonStyle = uiSettings.buttonStyle;
		this.buttonStyle.alignment = TextAnchor.MiddleCenter;
		
		//determine background width and height
		//set 1/3 for first button	
		this.backgroundWidth = 284 * uiSettings.ScaleRatioX;
		this.backgroundHeight = Screen.height;
		
		// The buttons use an 81:124 height-to-width ratio. The screen is split 100/270 for the top
		// section and 170/270 for the three lower buttons.
		float buttonRatio = 81/124f;
		
		
		this.topSection = Screen.height * (100/270f);
		float remainingBackgroundSection =  Screen.height * (170/270f);
		
		//calculate the button area
		//see if we have overlap
		this.buttonWidth = 124 * uiSettings.ScaleRatioX;
		this.buttonHeight = buttonWidth * buttonRatio;
		
		// Shrinks the buttons if three of them do not fit. On a 270 px screen, 3 x 81 = 243
		// exceeds 170, so the height becomes 170/3 - 10 ≈ 46.7 and the width becomes about 71.5.
		if(buttonHeight * 3 > remainingBackgroundSection)
		{
			buttonHeight = remainingBackgroundSection/3 - 10;
			this.buttonWidth = buttonHeight / buttonRatio;
		}
		
		// Splits the lower area into three slots and centers a button in each. On a 540 px screen
		// with 81 px buttons, ((540 - 200)/3 - 81)/2 ≈ 16.7.
		this.buttonPadding = ((Screen.height - topSection)/3 - buttonHeight)/2;
	}
	
	public void Draw ()
	{
		if(!visible)
			return;
		
		//background
		GUI.DrawTexture(new Rect(0,0,backgroundWidth,backgroundHeight), background);
		
		float x = 0;
		// The mute button is centered vertically in the top section.
		float y = topSection/2 - buttonHeight/2;
		
		//mute button
		Texture2D muteIcon = muteButton;
		if(GameStateManager.Instance.isMuted)
		{
			muteIcon = unMuteButton;
		}
		if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight), muteIcon, buttonStyle))
		{
			// The click sound is requested while the state is unmuted, either before muting or
			// after unmuting.
			if(!GameStateManager.Instance.isMuted)
			{
				AudioManager.Instance.PlayButtonSound();
			}
			GameStateManager.Instance.isMuted = !GameStateManager.Instance.isMuted;
			
			if(!GameStateManager.Instance.isMuted)
			{
				AudioManager.Instance.PlayButtonSound();
			}
		}
		//return
		y = topSection + buttonPadding;
		//continue
		GUI.DrawTexture(new Rect(x,y,buttonWidth,buttonHeight), continueButton);
		// Each of the three lower buttons draws its texture first and places a button with no
		// content over it as the click area.
		if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight),GUIContent.none, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			uiManager.CurrentMode.pause(false);
		}
		
		//replay
		y += buttonHeight + buttonPadding * 2;
		GUI.DrawTexture(new Rect(x,y,buttonWidth,buttonHeight), replayButton);
		if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight),GUIContent.none, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			uiManager.CurrentMode.replayLevel();
		}
		
		//menu button
		y += buttonHeight + buttonPadding * 2;
		GUI.DrawTexture(new Rect(x,y,buttonWidth,buttonHeight), menuButton);
		if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight),GUIContent.none, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			uiManager.showMenu();
		}
		
		//make screen pressable to hide modal
		if(GUI.Button(new Rect(backgroundWidth,0,Screen.width - backgroundWidth,Screen.height),GUIContent.none, buttonStyle))
		{
			// The area right of the panel works like Continue.
			AudioManager.Instance.PlayButtonSound();
			uiManager.CurrentMode.pause(false);
		}
	}
}
