/*
 * Draws a full-screen splash picked by the UI manager's SplashIndex, with an optional continue
 * prompt. Both continue controls call the current mode's startGame once ShowButton(true) has been
 * called. Init has to run before Draw, because Draw relies on the stored manager, settings and
 * button size.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	private UIManager uiManager;
	private UISettings uiSettings;
	
	private float menuButtonWidth;
	private float menuButtonHeight;
	private bool visible;
	private bool showButton;
	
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
	
	public void ShowButton(bool show)
	{
		showButton = show;
	}
	
	private void continueButtonClicked()
	{
		uiManager.CurrentMode.startGame();
	}
	
	// Use this for initialization
	public void Init (UIManager uiManager)
	{
		this.uiManager = uiManager;
		this.uiSettings = UISettings.Instance;
		
		// The button height keeps the menu button background's aspect ratio.
		float ratio = (float)uiSettings.menuButtonStyle.normal.background.height / uiSettings.menuButtonStyle.normal.background.width;		
		
		GUIContent continueText = new GUIContent("Tap to Continue");
		// The width fits the measured "Tap to Continue" text plus a gutter on each side. For
		// example, 200 units of text with a gutter of 10 gives 220.
		this.menuButtonWidth = uiSettings.menuButtonStyle.CalcSize(continueText).x + uiSettings.gutter * 2;		
		this.menuButtonHeight = ratio * menuButtonWidth;
	}
	
	public void Draw ()
	{
		if(!this.isVisible)
			return;
		
		//draw splash screen
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), uiSettings.loadSplash[uiManager.SplashIndex]);

		//draw button
		if(this.showButton)
		{
			// Centered horizontally and placed one vertical gutter above the bottom edge.
			float y = Screen.height - uiSettings.verticalGutter - menuButtonHeight;
			float x = (Screen.width - menuButtonWidth)/2;
			
			// A second button covers the whole screen, so a tap anywhere also continues.
			if(GUI.Button (new Rect(x,y,menuButtonWidth,menuButtonHeight),"Tap to Continue", uiSettings.menuButtonStyle) )
			{
				continueButtonClicked();
			}
			
			//entire screen button and no gutter
			if(GUI.Button (new Rect(0,0,Screen.width,Screen.height),GUIContent.none, uiSettings.buttonStyle) )
			{
				continueButtonClicked();
			}
		}

	}
	
	
}
