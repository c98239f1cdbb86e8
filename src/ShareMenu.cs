/*
 * Shows a horizontally scrolling strip of saved screenshots and lets the user post one to Facebook
 * with a message. Update runs the strip's drag and inertia scrolling from touch or mouse input.
 * Draw renders one of three modes chosen by flags: the strip, a message text box, or a login
 * prompt. Tapping a screenshot records its index and switches to the text box. Posting shares it
 * through ScreenshotManager when FBManager reports a login; otherwise the login UI is shown, and
 * the login mode posts once the login completes.
 */
using UnityEngine;

public class ShareMenu : MonoBehaviour {
	
	public Texture2D background;
	public Texture2D frame;
	public Texture2D coinIcon;
	public Texture2D menuIcon;
	public string v4vcString = "Free\nScrolls";
	public float scrollSpeedModifier = 2.0f;
	public float scrollFrictionModifier = 2.0f;
	
	private float scrollDirectionModifier = 1.0f;
	
	private UIManager uiManager;
	private UISettings uiSettings;
	
	private float scrollBoxWidth;
	private float scrollBoxHeight;
		
	private float buttonWidth;
	private float buttonHeight;
	
	private float frameWidth;
	private float frameHeight;
	private float scrollWidth;
	
	private float lockWidth;
	
	private float gutter;
	
	private float bottomLabelWidth;
	private float bottomLabelY;
	private float bottomLabelAngle;
	
	private GUIStyle menuLabelStyle;
	
	private float modalWidth;
	private float modalHeight;
	
	private float yTopOrigin;
	
	private Vector2 scrollPosition = Vector2.zero;
	private GUIStyle textStyle;
	private GUIStyle scrollbarStyle;
	private GUIStyle centerTextStyle;
	private bool showModal;
	
	private bool scrollActive;
	private bool touchEnded;
	private float scrollDist;
	private float scrollVelocity;
	private Vector3 lastMousePosition;
	private Rect scrollBox;
	
	private bool showScreenshots;
	private bool showTextbox;
	private bool showLogin;
	private string shareText;
	private int screenshotIndex;
	
	private bool visible;
	
	public bool isVisible {
		get { return visible; }
	}
	
	public void Hide(bool hide)
	{
		visible = !hide;
		showModal = false;
		
		// Each time the menu is shown a random share message is picked. Random.Range with int
		// arguments excludes the upper bound, so the index stays within the array.
		if(hide)
			FBManager.Instance.HideUI();
		else
			shareText = GameStateManager.Instance.shareMessages[Random.Range(0, GameStateManager.Instance.shareMessages.Length)];
	}
	
	public void Init(UIManager uiManager)
	{
		this.uiManager = uiManager;
		uiSettings = UISettings.Instance;
		
		shareText = GameStateManager.Instance.shareMessages[Random.Range(0, GameStateManager.Instance.shareMessages.Length)];
		
		showScreenshots = true;
		showTextbox = false;
		showLogin = false;
		
		textStyle = new GUIStyle(uiSettings.CurrentLeftTextStyle);
		textStyle.normal.textColor = Color.red;
		
		centerTextStyle = uiSettings.CurrentCenteredTextStyle;
		
		menuLabelStyle = uiSettings.CurrentMenuTextStyle;
		
		gutter = 12f * uiSettings.ScaleRatioY;
		
		frameHeight = 265f * uiSettings.ScaleRatioY;
		float aspectRatio = ((float)Screen.width/Screen.height);
		// Thumbnails take the screen's proportions, scaled to a fixed height.
		frameWidth = frameHeight * aspectRatio;
		
		scrollBoxHeight = frameHeight + textStyle.fontSize + uiSettings.verticalGutter;
		yTopOrigin = uiSettings.ScaleRatioY * 110;
		
		buttonHeight = 81f * uiSettings.ScaleRatioY;
		buttonWidth = menuIcon.width * (buttonHeight / menuIcon.height);
		
		scrollBox = new Rect(0, yTopOrigin, Screen.width, scrollBoxHeight);
		scrollbarStyle = new GUIStyle();
		
		// Mouse velocity is last minus current x, while touch delta is current minus last. The
		// sign flip on mobile makes a drag move the strip the same way on both.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			scrollDirectionModifier = -1f;
		
		bottomLabelY = Screen.height - 50f * uiSettings.ScaleRatioY;
		bottomLabelWidth = 245f * uiSettings.ScaleRatioX;
		bottomLabelAngle = -5;
	}
	
	public void Update() {
		if(!visible || !showScreenshots) 
			return;
		
		// Custom scrollview functionality
		if(touchEnded && Mathf.Abs(scrollVelocity) > 0) {
			scrollPosition.x += scrollVelocity * scrollDirectionModifier;
			scrollVelocity /= 1 + (Time.deltaTime * scrollFrictionModifier);
			if(Mathf.Abs(scrollVelocity) < 1.0f) {
				scrollVelocity = 0;
				touchEnded = false;
			}
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// Only single-finger touches scroll. The y flip below converts input coordinates,
			// which grow upward, to GUI coordinates, which grow downward.
			if(Input.touches.Length < 1 || Input.touches.Length > 1)
				return;

			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began) {
				touchEnded = false;
				scrollActive = false;
				scrollDist = 0;
			} else if(touch.phase == TouchPhase.Moved) {
				if(scrollBox.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
					scrollDist += Mathf.Abs(touch.deltaPosition.x);
					scrollVelocity = touch.deltaPosition.x * scrollSpeedModifier;
					scrollPosition.x += scrollVelocity * scrollDirectionModifier;
					
					// A drag longer than 10 pixels marks scrolling, which stops the screenshot
					// buttons from firing on release.
					scrollActive = scrollDist > 10;
				}
			} else if(touch.phase == TouchPhase.Ended) {
				touchEnded = true;
			}
		} else {
			// Mouse input is only read while the pointer is inside the strip.
			if(scrollBox.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) {
				if(Input.GetMouseButtonDown(0)) {
					touchEnded = false;
					scrollActive = false;
					scrollDist = 0;
					lastMousePosition = Input.mousePosition;
				} else if(Input.GetMouseButton(0)) {
					scrollDist += (Mathf.Abs(lastMousePosition.x - Input.mousePosition.x));
					
					scrollVelocity = lastMousePosition.x - Input.mousePosition.x;
					scrollPosition.x += scrollVelocity * scrollDirectionModifier;
					
					lastMousePosition = Input.mousePosition;
					
					scrollActive = scrollDist > 10;
				} else if(Input.GetMouseButtonUp(0)) {
					touchEnded = true;
				}
			}
		}
	}
	
	public void Draw()
	{
		if(!visible)
			return;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
	
		// The flags are checked in this order, so the strip wins if more than one is set.
		if(showScreenshots)
			drawScreenshots();
		else if(showTextbox)
			drawTextbox();
		else if(showLogin)
			drawLogin();
		else
			Debug.Log("Do nothing");

		float x = Screen.width - (buttonWidth + uiSettings.gutter);
		float y = Screen.height - (buttonHeight + uiSettings.verticalGutter / 2f);
		
		GUI.DrawTexture(new Rect(x, y, buttonWidth, buttonHeight), menuIcon);
		if(GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), GUIContent.none, uiSettings.buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			returnToScoreScreen();
		}

		// The rotation changes GUI.matrix, so it is undone right after the label to keep later GUI
		// calls upright.
		GUIUtility.RotateAroundPivot(bottomLabelAngle, new Vector2(0,0));
		GUI.Label(new Rect(0, bottomLabelY, bottomLabelWidth, menuLabelStyle.fontSize), "Share", menuLabelStyle);
		GUIUtility.RotateAroundPivot(-bottomLabelAngle, new Vector2(0,0));
	}
	

	private void drawLogin() {
		// This runs on every GUI pass, so the post goes out as soon as FBManager reports the
		// login.
		if(FBManager.Instance.IsLoggedIn) {
			showLogin = false;
			shareScreenshotIfLoggedIn();
		} else {
			uiSettings.labelWithShadow(new Rect(0, 0, Screen.width, Screen.height), "Please login to Facebook", uiSettings.LargeCenteredTextStyle);
		}
	}

	private void drawTextbox() {
		// Title
		float x;
		float y = yTopOrigin;
		
		x = uiSettings.gutter * 4f;
		uiSettings.labelWithShadow(new Rect(0, y, Screen.width, uiSettings.LargeCenteredTextStyle.fontSize), "Enter Message", uiSettings.LargeCenteredTextStyle);
		
		// Input
		float inputWidth = Screen.width - (x * 2);
		float inputHeight = frameHeight / 3f;
		
		y += uiSettings.LargeCenteredTextStyle.fontSize + uiSettings.verticalGutter;
		
		// The message is capped at 128 characters.
		shareText = GUI.TextField(new Rect(x, y, inputWidth, inputHeight), shareText, 128);
		
		// The post button keeps the menu button background's proportions at a scaled width of 500.
		float aspectRatio = ((float)uiSettings.menuButtonStyle.normal.background.height/uiSettings.menuButtonStyle.normal.background.width);
		float buttonInputWidth = 500 * uiSettings.ScaleRatioX;
		float buttonInputHeight = buttonInputWidth * aspectRatio;
		
		x = (Screen.width - buttonInputWidth) / 2f;
		y += inputHeight + uiSettings.verticalGutter;
		
		// Share
		if(GUI.Button(new Rect(x, y, buttonInputWidth, buttonInputHeight), "Post to Facebook!", uiSettings.menuButtonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			shareScreenshotIfLoggedIn();
		}
		
	}

	private void drawScreenshots() {
		float x;
		float y = yTopOrigin + uiSettings.verticalGutter;
		
		x = uiSettings.gutter;
		
		float screenshotSpacing = frameWidth + (uiSettings.gutter * 2);
		float screenshotGutter = uiSettings.gutter;
		int screenshotCount = ScreenshotManager.Instance.screenshotCount;
		
		// Each screenshot advances x by one gutter plus frameWidth plus two gutters. With 3
		// screenshots, gutter 10 and frameWidth 200, the content is 3*230+20 = 710 wide, and it is
		// never narrower than the screen.
		scrollBoxWidth = Mathf.Max(screenshotCount * (screenshotSpacing + uiSettings.gutter) + uiSettings.gutter*2, Screen.width);
		
		if(!showModal)
		{
			// Both bars get the empty scrollbarStyle, so no scrollbars are drawn and scrolling
			// comes only from Update.
			scrollPosition = GUI.BeginScrollView(scrollBox, scrollPosition, 
					new Rect(0, yTopOrigin, scrollBoxWidth, frameHeight), scrollbarStyle, scrollbarStyle);
			
			y = yTopOrigin + uiSettings.verticalGutter;
			
			// no screenshots
			if(screenshotCount == 0)
			{
				uiSettings.labelWithShadow(new Rect(0, 0, Screen.width, Screen.height), "No Screenshots", uiSettings.LargeCenteredTextStyle);	
			}
			
			// Screenshots with adornment
			for(int i = 0; i < screenshotCount; i++)
			{
				Texture ss = ScreenshotManager.Instance.loadedScreenshots[i];
				
				x += screenshotGutter;
				
				if(ss != null)
				{
					GUI.DrawTexture(new Rect(x, y, frameWidth, frameHeight), ss);
					if(GUI.Button(new Rect(x, y, frameWidth, frameHeight), GUIContent.none, uiSettings.buttonStyle) && !scrollActive)
					{
						AudioManager.Instance.PlayButtonSound();
						shareScreenshot(i);
					}
					float adornmentGutter = uiSettings.gutter * 2;
					
					// The frame is drawn after the screenshot and extends one gutter past each
					// edge, so it overlays the image border.
					GUI.DrawTexture(new Rect(x-adornmentGutter/2f, y-adornmentGutter/2f, frameWidth+adornmentGutter, frameHeight+adornmentGutter), frame);
				}
				
				x += screenshotSpacing;
				
			}
			
			GUI.EndScrollView();
		}
	}
	
	private void returnToScoreScreen() {
		uiManager.showScoreScreen();
		// Resetting the flags makes the next visit start at the strip.
		showScreenshots = true;
		showLogin = false;
		showTextbox = false;
	}
	
	private void shareScreenshotIfLoggedIn() {
		if(FBManager.Instance.IsLoggedIn) {
			// screenshotIndex was set by shareScreenshot when the thumbnail was tapped.
			ScreenshotManager.Instance.ShareScreenshotWithMessage(screenshotIndex, shareText);
			returnToScoreScreen();
		} else {
			showTextbox = false;
			showLogin = true;
			FBManager.Instance.ShowUI();
		}
	}
	
	private void shareScreenshot(int i) {
		Debug.Log("Share screenshot #"+i);
		AudioManager.Instance.PlayButtonSound();
		FBManager.Instance.ShowUI();
		screenshotIndex = i;
		// Switches to the text box so the message can be edited before posting; the login UI has
		// already been requested above.
		showScreenshots = false;
		showTextbox = true;
	}
}
