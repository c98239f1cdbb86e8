/*
 * Shows one star at a time from the game state's star list, with its stats, a 3D preview and
 * buttons to equip or buy it. Init computes layout sizes once, and Draw lays out the whole screen
 * again on every GUI pass from those fields. The browsed index and data (currentStar,
 * currentStarData) change only through the arrow buttons. Each arrow press calls spawnStar to
 * replace the preview object parented to starCam. Hide swaps the light settings in and out, and
 * the preview orientation carries over between stars through lastRotation.
 */
using UnityEngine;

public class InventoryMenu : UIMenu
{
	//public
	public Texture2D background;
	public Texture2D menuIcon;
	public Texture2D arrowIcon;
	public Texture2D coinIcon;
	public Light starLight;
	public Camera starCam;
	
	//private 
	private GUIStyle currentLeftStyle;
	private GUIStyle currentCenterStyle;
	private GUIStyle buttonStyle;
	private GUIStyle menuButtonStyle;
	private float buttonWidth;
	private float buttonHeight;
	private float menuButtonWidth;
	private float menuButtonHeight;
	private float arrowWidth;
	private float arrowHeight;
	private float textWidth;
	private float textHeight;
	private float arrowX;
	private float arrowY;
	private float gutter;

	/// <summary>
	/// Index of the star being browsed in stateMgr.currentState.stars. It is separate from the
	/// user's equipped star, which only changes through the Equip or Buy buttons.
	/// </summary>
	private int currentStar;
	private DataShuriken currentStarData;
	private GameObject currentObject;
	
	private Vector2 middleRotation;
	private Vector2 arrowRotation;
	/// <summary>
	/// Euler angles applied to each newly spawned preview. This starting value is used for the
	/// first star, and destroyStar overwrites it with the outgoing preview's orientation.
	/// </summary>
	private Vector3 lastRotation = new Vector3(270, 0, 0);
	
	/// <summary>
	/// Light settings saved when the menu is shown, so they can be put back when it is hidden.
	/// </summary>
	private float originalIntensity;
	private Color originalColor;
	
	/// <summary>
	/// Showing saves starLight's intensity and color, forces them to 1.3 and white, then spawns a
	/// preview. Hiding writes the saved values back.
	/// </summary>
	public override void Hide (bool hide)
	{
		base.Hide (hide);
		if(visible)
		{
			if(starLight!=null)
			{
				this.originalIntensity = starLight.intensity;
				starLight.intensity = 1.3f;
				
				this.originalColor = starLight.color;
				starLight.color = Color.white;
			}
			spawnStar();
		}
		else
		{
			if(starLight!=null)
			{
				starLight.intensity = originalIntensity;
				starLight.color = originalColor;
			}
		}
	}
	
	public override void Init(MenuManager manager)
	{
		base.Init(manager);
		
		buttonStyle = uiSettings.buttonStyle;
		buttonStyle.font = uiSettings.CurrentMenuTextStyle.font;
		menuButtonStyle = uiSettings.menuButtonStyle;
		
		//text styles
		currentLeftStyle = new GUIStyle(uiSettings.CurrentLeftTextStyle);
		// The style was built with the GUIStyle copy constructor, so these color and alignment
		// changes stay out of the uiSettings source styles.
		currentLeftStyle.normal.textColor = Color.black;
		currentCenterStyle = new GUIStyle(uiSettings.CurrentMenuTextStyle);
		currentCenterStyle.alignment = TextAnchor.MiddleCenter;
		currentCenterStyle.normal.textColor = Color.black;
			
		// The close button is 81 units tall scaled by ScaleRatioY, and its width keeps menuIcon's
		// aspect. For example, a 128x64 icon at ratio 1 gives height 81 and width 162.
		buttonHeight = 81 * uiSettings.ScaleRatioY;
		buttonWidth = menuIcon.width * (buttonHeight/menuIcon.height);
		
		//set up menu buttons
		float ratio = (float)menuButtonStyle.normal.background.height / menuButtonStyle.normal.background.width;
		// The width is capped at a third of the screen, and the height follows the background's
		// aspect. On a 960 px screen with a 400x100 background, the width is 320 and the height is
		// 80.
		menuButtonWidth = Mathf.Min(Screen.width / 3f, menuButtonStyle.normal.background.width);
		menuButtonHeight = ratio * menuButtonWidth;

		//arrow info, set x, y in init
		arrowWidth = 80 * uiSettings.ScaleRatioX;
		// The arrow height keeps the arrowIcon aspect for the scaled 80-unit width.
		arrowHeight = arrowWidth * ((float)arrowIcon.height / arrowIcon.width);
		
		// Browsing starts at the user's equipped star. Init only runs once, so the browsed index
		// is not reset when the menu is reopened.
		this.currentStar = this.stateMgr.currentState.user.currentStar;
		this.currentStarData = this.stateMgr.ActiveStar;
		
		this.middleRotation = new Vector2(Screen.width/2f, Screen.height/2f);


		//positioning stuff
		this.arrowX = 40 * uiSettings.ScaleRatioX;
		// Centers the arrows vertically on the screen.
		this.arrowY = (Screen.height - arrowHeight) / 2;
		this.gutter = uiSettings.verticalGutter / 2;
		// Pivot at the arrow's centre.
		this.arrowRotation = new Vector2(arrowX + arrowWidth / 2, arrowY + arrowHeight / 2);
		
		//text area stuff, set x,y in loop
		this.textWidth = 400 * uiSettings.ScaleRatioX;
		// Each text row is as tall as the font size. Rows are stacked by adding this height plus
		// half the vertical gutter.
		this.textHeight = this.currentLeftStyle.fontSize;
	}
	
	/// <summary>
	/// Destroys the preview before switching, so no preview object is left under starCam while the
	/// main menu shows.
	/// </summary>
	public override void Close ()
	{
		AudioManager.Instance.PlayButtonSound();
		destroyStar();
		manager.showMainMenu();
	}
	
	public override void Draw ()
	{
		if(!visible)
			return;
		
		float y = 0;
		float x = 0;
		
		//draw background
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
		
		//draw close button
		if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight), menuIcon, buttonStyle))
		{
			Close();
		}
		
		/******** Text Area **********/
		float rotation = -3;
		y = 150 * uiSettings.ScaleRatioY;
		x = 520 * uiSettings.ScaleRatioX;
		// Tilts the whole text block 3 degrees around the screen center. The matrix change stays
		// in effect until it is reversed further down.
		GUIUtility.RotateAroundPivot(rotation,middleRotation);
		
		//text
		GUI.Label(new Rect(x,y,textWidth,textHeight), string.Format("Name: {0}", currentStarData.starName), currentLeftStyle);
		y += textHeight + gutter;
		GUI.Label(new Rect(x,y,textWidth/2,textHeight), string.Format("Level: {0}", currentStarData.level), currentLeftStyle);
		
		// Measures the rendered width of the cost text so the coin icon can sit right after it.
		float coinOffset = currentLeftStyle.CalcSize(new GUIContent(string.Format("Cost: {0}", currentStarData.cost))).x;
		GUI.Label(new Rect(x + textWidth/2,y,textWidth/2,textHeight), new GUIContent(string.Format("Cost: {0}", currentStarData.cost)), currentLeftStyle);
		GUI.Label(new Rect(x + textWidth/2 + coinOffset,y,textWidth/2,textHeight), new GUIContent(this.coinIcon),currentLeftStyle);

		y += textHeight + gutter;
		GUI.Label(new Rect(x,y,textWidth/2,textHeight), string.Format("Weight: {0} oz", currentStarData.starPrefab.rigidbody.mass), currentLeftStyle);
		// The format drops trailing zeros, so 1.5 prints as "1.5 sec" and 2.0 prints as "2 sec".
		GUI.Label(new Rect(x + textWidth/2,y,textWidth,textHeight), string.Format("{0:0.##} sec reload", currentStarData.spawnDelay), currentLeftStyle);

		y += textHeight + gutter;
		if(currentStarData.unlocked)
		{
			// Zero throws shows 100% instead of dividing by zero. The multiply happens in float
			// before the divide, so 3 hits out of 4 throws gives 75.0.
			float percentage = (currentStarData.throws == 0) ? 100.0f : (100.0f * currentStarData.hits/ currentStarData.throws);
			GUI.Label(new Rect(x,y,textWidth,textHeight), string.Format("Hit %: {0:F1}%\t({1}/{2})", percentage, currentStarData.hits, currentStarData.throws), currentLeftStyle);
		}
		y += textHeight + gutter;
		if(currentStarData.unlocked)
		{
			GUI.Label(new Rect(x,y,textWidth,textHeight), string.Format("Highest Combo: {0}x", currentStarData.highestCombo), currentLeftStyle);
		}
		y += textHeight + gutter;
		float menuButtonY = y;
		float buttonXOffset = (textWidth - menuButtonWidth) / 2;
		if(currentStarData.unlocked)
		{
			// The browsed star is already equipped, so a label replaces the button. The shared
			// style's color is set to white only for this label and then restored to black.
			if(currentStar == stateMgr.currentState.user.currentStar)
			{
				currentCenterStyle.normal.textColor = Color.white;
				uiSettings.labelWithShadow(new Rect(x, y, textWidth, currentCenterStyle.fontSize), "Equiped", currentCenterStyle, Color.black);
				currentCenterStyle.normal.textColor = Color.black;
			}
			else
			{
				if(GUI.Button (new Rect(x + buttonXOffset,menuButtonY,menuButtonWidth,menuButtonHeight),"Equip",menuButtonStyle) )
				{
					AudioManager.Instance.PlayButtonSound();
					stateMgr.currentState.user.currentStar = currentStar;
				}							
			}
		}
		else
		{			
			// Buying needs both enough coins and a high enough user level. Otherwise a red message
			// shows what is missing.
			if(currentStarData.cost <= stateMgr.currentState.user.coinCount && currentStarData.level <= stateMgr.currentState.user.level)
			{
				if(GUI.Button (new Rect(x + buttonXOffset,menuButtonY,menuButtonWidth,menuButtonHeight),"Buy!",menuButtonStyle) )
				{
					AudioManager.Instance.PlayButtonSound();
					// A purchase deducts the cost, unlocks the star and equips it in the same
					// click.
					stateMgr.currentState.user.coinCount -= currentStarData.cost;
					currentStarData.unlocked = true;
					stateMgr.currentState.user.currentStar = currentStar;
				}				
			}
			else
			{
				// When the level is met, the shortfall must be coins. When both checks fail, the
				// level message is the one shown.
				if(currentStarData.level <= stateMgr.currentState.user.level)
				{
					currentCenterStyle.normal.textColor = Color.red;
					uiSettings.labelWithShadow(new Rect(x, y, textWidth, currentCenterStyle.fontSize), string.Format("{0} Coins!", currentStarData.cost), currentCenterStyle, Color.black);
					currentCenterStyle.normal.textColor = Color.black;
				}
				else
				{
					currentCenterStyle.normal.textColor = Color.red;
					uiSettings.labelWithShadow(new Rect(x, y, textWidth, currentCenterStyle.fontSize), string.Format("level {0}!", currentStarData.level), currentCenterStyle, Color.black);
					currentCenterStyle.normal.textColor = Color.black;
				}
			}
		}
		// Undoes the text tilt so later controls are drawn upright. Then the preview camera
		// renders, after the background and text and before the arrows.
		GUIUtility.RotateAroundPivot(-rotation,middleRotation);

		//draw star
		this.starCam.Render();
		
		/*********** Prev Star Arrow ************/
		y = this.arrowY;
		x = this.arrowX;
		rotation = 180;
		// Rotating 180 degrees about the arrow's own center flips the shared arrow texture to
		// point the other way without moving it.
		GUIUtility.RotateAroundPivot(rotation,this.arrowRotation);
		GUI.DrawTexture(new Rect(x,y,arrowWidth,arrowHeight), arrowIcon, ScaleMode.StretchToFill);
		// The texture is drawn separately, and the button with no content provides the click area
		// over it.
		if(GUI.Button(new Rect(x,y,arrowWidth,arrowHeight), GUIContent.none, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			currentStar--;
			// Going back from index 0 wraps to the last star. With 5 stars, index 0 becomes 4.
			if(currentStar < 0)
			{
				currentStar = stateMgr.currentState.stars.Length - 1;
			}
			currentStarData = stateMgr.currentState.stars[currentStar];
			spawnStar();
		}
		// Restores the GUI matrix before the next arrow is drawn unrotated.
		GUIUtility.RotateAroundPivot(-rotation,this.arrowRotation);
		
		/********** Next Star Arrow *************/
		x = 360 * uiSettings.ScaleRatioX;
		GUI.DrawTexture(new Rect(x,y,arrowWidth,arrowHeight), arrowIcon, ScaleMode.StretchToFill);
		if(GUI.Button(new Rect(x,y,arrowWidth,arrowHeight), GUIContent.none, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			currentStar++;
			// Going forward past the last star wraps to index 0.
			if(currentStar >= stateMgr.currentState.stars.Length)
			{
				currentStar = 0;
			}
			currentStarData = stateMgr.currentState.stars[currentStar];
			spawnStar();
		}
	}
	
	private void spawnStar()
	{
		// The old preview is destroyed first, which also records its orientation for the new one.
		destroyStar();
		//set up star
		this.currentObject = (GameObject)Object.Instantiate(currentStarData.starPrefab.gameObject);
		// Removes the Shuriken component and the rigidbody from the copy, so physics does not act
		// on the preview.
		Object.Destroy( this.currentObject.GetComponent<Shuriken>() );
		Object.Destroy( this.currentObject.rigidbody );
		this.currentObject.layer = LayerMask.NameToLayer("GUIObjects");
		// Iterating a transform visits only its direct children, so deeper descendants keep their
		// original layer.
		foreach(Transform child in this.currentObject.transform)
		{
			child.gameObject.layer = LayerMask.NameToLayer("GUIObjects");
		}

		this.currentObject.transform.parent = starCam.transform;
		// Parented to the preview camera, 2 units in front of it and slightly raised.
		this.currentObject.transform.localPosition = new Vector3(0, 0.15f, 2);
		this.currentObject.transform.Rotate(lastRotation);
		this.currentObject.AddComponent<Rotation>();
	}
	
	private void destroyStar()
	{
		// Records the preview's orientation as Euler angles before destroying it, so the next
		// spawnStar continues from it. Nothing happens when no preview exists.
		if(this.currentObject!=null)
		{
			//save old rotation
			lastRotation = this.currentObject.transform.rotation.eulerAngles;
			Object.Destroy(this.currentObject);
		}
	}
}
