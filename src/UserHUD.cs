using UnityEngine;

/// <summary>
/// The player's coins (scrolls) and level with experience, shown over the menus; while
/// showV4VCButton is set and a video is available, a button plays a video that rewards scrolls.
/// </summary>
public class UserHUD : MonoBehaviour
{
	public Texture2D scrollIcon;
	public string v4vcText = "Free Scrolls";
	public bool showV4VCButton;

	private UISettings uiSettings;
	private GUIStyle scrollStyle;
	private GUIStyle levelStyle;
	private float iconSize;
	private float scrollXPos;
	private float scrollYPos;
	private float textWidth;
	private float levelXPos;
	private float levelYPos;
	private Rect v4vcRect;
	private bool visible;

	public float ScrollXPos {
		get { return scrollXPos; }
	}

	public float ScrollYPos {
		get { return scrollYPos; }
	}

	public float TextWidth {
		get { return textWidth; }
	}

	public float LevelXPos {
		get { return levelXPos; }
	}

	public float LevelYPos {
		get { return levelYPos; }
	}

	public void Hide(bool hide)
	{
		visible = !hide;
	}

	public void Init()
	{
		uiSettings = UISettings.Instance;
		scrollStyle = uiSettings.CurrentRightTextStyle;
		levelStyle = uiSettings.CurrentCenteredTextStyle;

		// The scroll count sits top right, left of its icon; the level is centred at the top.
		iconSize = 60 * uiSettings.ScaleRatioY;
		textWidth = 150 * uiSettings.ScaleRatioX;
		scrollXPos = Screen.width - uiSettings.gutter - iconSize;
		scrollYPos = uiSettings.verticalGutter;
		levelXPos = Screen.width / 2f - 125 * uiSettings.ScaleRatioX;
		levelYPos = uiSettings.verticalGutter;

		// The video button sits bottom right, below the stage list and the store's buttons.
		float buttonWidth = 200 * uiSettings.ScaleRatioX;
		float buttonHeight = 60 * uiSettings.ScaleRatioY;
		v4vcRect = new Rect(Screen.width - uiSettings.gutter - buttonWidth, Screen.height - uiSettings.verticalGutter - buttonHeight, buttonWidth, buttonHeight);
	}

	public void Draw()
	{
		if(!visible)
			return;

		GameStateManager stateMgr = GameStateManager.Instance;
		UserInfo user = stateMgr.currentState.user;

		uiSettings.labelWithShadow(new Rect(scrollXPos - textWidth - uiSettings.gutter, scrollYPos, textWidth, iconSize), stateMgr.ScrollCount.ToString(), scrollStyle);
		GUI.DrawTexture(new Rect(scrollXPos, scrollYPos, iconSize, iconSize), scrollIcon);
		uiSettings.labelWithShadow(new Rect(levelXPos, levelYPos, 250 * uiSettings.ScaleRatioX, iconSize),
		                           string.Format("Level {0} ({1}/{2} xp)", user.level, user.experience, user.expRequiredForNextLevel()), levelStyle);

		if(showV4VCButton && stateMgr.v4vcVideoAvailable())
		{
			if(GUI.Button(v4vcRect, v4vcText, uiSettings.menuButtonStyle))
			{
				AudioManager.Instance.PlayButtonSound();
				stateMgr.PlayV4VC();
			}
		}
	}
}
