/*
 * Draws the end-of-level results over a splash image: rating icons for the grade, a rank image, a
 * highscore line, score, bonus and total, and a row of image buttons. Init fits the splash inside
 * the screen at a fixed proportion and scales its layout offsets to a 960 by 540 reference. Draw
 * reads the current mode's results from UIManager on each GUI pass. The buttons return to the
 * menu, replay, continue or open sharing, and a rating prompt takes precedence over the first
 * three. Continuing to a locked stage opens the purchase modal and hides the results until Hide is
 * called again.
 */
using UnityEngine;

public class ScoreScreen : MonoBehaviour {
	
	public Texture2D scoreSplash;
	public Texture2D scoresButton;
	public Texture2D replayButton;
	public Texture2D shareButton;
	public Texture2D continueButton;
	
	public Texture2D[] rank;
	public Texture2D ratingIcon;
	public Texture2D emptyRatingIcon;
	
	public bool showActionNext = false;
	
	private UIManager uiManager;
	private UISettings uiSettings;
	
	private float verticalGutter;
	
	private float splashWidth;
	private float splashHeight;
	
	private float scrollWidth;
	private float scrollHeight;
	
	private float buttonWidth;
	private float buttonHeight;
		
	private float yPosOrigin;
	private float xPosOrigin;
	
	private float yTop;
	private float yBottom;
	
	private float xLeft;
	private float xRight;
	
	private float textWidth;
	
	private float ratingXLeft;
	
	private GUIStyle currentRightTextStyle;
	private GUIStyle currentCenteredTextStyle;
	private GUIStyle buttonStyle;
	
	private bool visible;
	private bool showModal;
	
	public bool isVisible {
		get { return visible; }
	}
	
	public void Hide(bool hide)
	{
		visible = !hide;
		showModal = false;
	}
	
	public void Init(UIManager uiManager)
	{
		this.uiManager = uiManager;
		uiSettings = UISettings.Instance;
		
		currentRightTextStyle = uiSettings.CurrentRightTextStyle;
		currentCenteredTextStyle = uiSettings.CurrentCenteredTextStyle;
		
		buttonStyle = uiSettings.buttonStyle;
		
		// Splash
		verticalGutter = uiSettings.verticalGutter;
		
		float aspectRatio = 0.5625f;
		float aspectRatioCheck = (float)Screen.height/Screen.width;
		
		// Fits the splash inside the screen. On 1024x768 the check is 0.75, giving width 1024 and
		// height 576; on 2000x900 it is 0.45, giving height 900 and width 1600.
		if(aspectRatio >= aspectRatioCheck)
		{
			splashHeight = Screen.height;
			splashWidth = splashHeight / aspectRatio;
		}
		else
		{
			splashWidth = Screen.width;
			splashHeight = splashWidth * aspectRatio;
		}
		
		// Calculate scale ratios
		float heightScaleRatio = splashHeight/540f;
		float widthScaleRatio = splashWidth/960f;

		// Scroll
		scrollHeight = 160 * heightScaleRatio;
		scrollWidth = ratingIcon.width * (scrollHeight / ratingIcon.height);
		
		yPosOrigin = (Screen.height - splashHeight) / 2;
		xPosOrigin = (Screen.width - splashWidth) / 2;
		
		yTop = yPosOrigin + 105 * heightScaleRatio;
		yBottom = yPosOrigin + splashHeight - 105 * heightScaleRatio;
		
		xLeft = xPosOrigin + 190 * widthScaleRatio;
		xRight = xPosOrigin + splashWidth - 100 * widthScaleRatio;
		
		// textWidth is half the span less half an icon, so ratingXLeft places the rank image
		// centered between xLeft and xRight.
		textWidth = ((xRight - xLeft)/2f) - (scrollWidth/2f);
		
		ratingXLeft = xLeft + textWidth;
		
		// Buttons
		buttonHeight = (yBottom - (yTop + scrollHeight + currentCenteredTextStyle.fontSize)) - uiSettings.verticalGutter;
		buttonWidth = replayButton.width * (buttonHeight / replayButton.height);
	}
	
	public void Draw()
	{
		if(!isVisible)
			return;
		
		float y = yPosOrigin;
		float x = xPosOrigin;
		
		float textHeight = currentRightTextStyle.fontSize;
		
		GUI.DrawTexture(new Rect(x, y, splashWidth, splashHeight), scoreSplash);
		
		// The splash is drawn before this check, so it still shows when no mode is set.
		if(uiManager.CurrentMode == null)
		{
			Debug.LogError ("Current mode is null!");
			return;	
		}
		
		if(!showModal)
		{
			int grade = uiManager.CurrentMode.Grade;
			int bonus = uiManager.CurrentMode.Bonus;
			int score = uiManager.CurrentMode.Score;
			int highscore = uiManager.CurrentMode.highscore();
			
			y = yTop;
	
			float percent = textWidth/4;
			x = xLeft - scrollWidth/2; 
			
			// Icon i sits at xLeft - scrollWidth/2 + percent*(i+1) and is filled when grade
			// exceeds i, so grade 2 gives two filled icons and one empty.
			for(int i = 0; i < 3; i++)
			{
				x += percent;
				
				Texture2D ratingTexture = emptyRatingIcon;
				if(grade > i)
					ratingTexture = ratingIcon;
				GUI.DrawTexture(new Rect(x, y, scrollWidth, scrollHeight), ratingTexture);
			}
			
			// rank is indexed by grade-1, so it needs at least as many entries as the highest
			// grade; grade 0 draws no rank.
			if(grade > 0)
			{
				x = ratingXLeft;
				GUI.DrawTexture(new Rect(x, y, scrollWidth, scrollHeight), rank[grade-1]);
			}
			
			y += scrollHeight;
			string highscoreString = "New Highscore!";
			// A total equal to the stored highscore still counts as new.
			if(score + bonus < highscore)
			{
				highscoreString = string.Format("Highscore: {0}", highscore);
			}
			GUI.Label(new Rect(xLeft, y, xRight-xLeft, currentCenteredTextStyle.fontSize), highscoreString, currentCenteredTextStyle);
			
			x = xRight - textWidth;
			
			y = yTop;
			
			GUI.Label(new Rect(x, y, textWidth, textHeight), string.Format("Score: {0}", score), currentRightTextStyle);
			
			y += textHeight + verticalGutter;
			
			GUI.Label(new Rect(x, y, textWidth, textHeight), string.Format("Bonus: {0}", bonus), currentRightTextStyle);
			
			y += textHeight + verticalGutter;
			
			GUI.Label(new Rect(x, y, textWidth, textHeight), string.Format("Total: {0}", score+bonus), currentRightTextStyle);
			
			int numButtons = 3;
			// The span is split into thirds: the scores, replay and continue buttons end at one,
			// two and three thirds, and share ends at xLeft.
			float margin = (xRight-xLeft)/numButtons;
			
			x = xLeft + margin - buttonWidth;
			y = yBottom - buttonHeight;
			
			GUI.DrawTexture(new Rect(x, y, buttonWidth, buttonHeight), scoresButton);
			if(GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), GUIContent.none, buttonStyle))
			{
				AudioManager.Instance.PlayButtonSound();
				// The rating popup replaces the button's own action whenever shouldAskForRating is
				// true.
				if(GameStateManager.Instance.shouldAskForRating())
				{
					GameStateManager.Instance.showRatingPopup();
				}
				else
				{
					uiManager.showMenu();
				}
			}
			
			x = xLeft + (margin * 2) - buttonWidth;
			
			GUI.DrawTexture(new Rect(x, y, buttonWidth, buttonHeight), replayButton);
			if(GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), GUIContent.none, buttonStyle))
			{
				AudioManager.Instance.PlayButtonSound();
				if(GameStateManager.Instance.shouldAskForRating())
				{
					GameStateManager.Instance.showRatingPopup();
				}
				else
				{
					uiManager.CurrentMode.replayLevel();
				}
			}
			
			x = xLeft + (margin * 3) - buttonWidth;
			
			Stage nextStage = GameStateManager.Instance.getStage(uiManager.CurrentMode.stage+1, uiManager.CurrentMode.GameType);
			if(showActionNext && nextStage != null)
			{

				GUI.DrawTexture(new Rect(x, y, buttonWidth, buttonHeight), continueButton);
				if(GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), GUIContent.none, buttonStyle))
				{
					AudioManager.Instance.PlayButtonSound();
					if(GameStateManager.Instance.shouldAskForRating())
					{
						GameStateManager.Instance.showRatingPopup();
					}
					else if(!GameStateManager.Instance.isLocked(uiManager.CurrentMode.stage+1, uiManager.CurrentMode.GameType))
					{
						uiManager.CurrentMode.nextLevel();
					}
					else 
					{
						// showModal stays set until Hide, suppressing the results while the
						// purchase modal is open.
						showModal = true;
						uiManager.showPurchaseModalForItem(nextStage, false, true);
					}
				}
			}
			
			x = xLeft - buttonWidth;
			
			GUI.DrawTexture(new Rect(x, y, buttonWidth, buttonHeight), shareButton);
			if(GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), GUIContent.none, buttonStyle))
			{
				AudioManager.Instance.PlayButtonSound();
				uiManager.showShareScreen();
			}
		}
	}
	
}
