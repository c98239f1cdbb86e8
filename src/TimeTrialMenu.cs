/*
 * Draws a sideways-scrolling strip of time-trial stage cards with Unity's immediate-mode GUI, and
 * turns drags and taps into scrolling or stage selection. Init must run before ShowRange or Draw,
 * because it sets every size from UISettings scale ratios and texture aspect ratios. Update runs
 * each frame: it reads touch or mouse drags inside scrollBox, moves scrollPosition and lets the
 * speed decay after release. Draw reads the same scrollPosition, and it ignores card taps while
 * scrollActive is set. An unlocked card loads its scene; a locked one opens the purchase modal and
 * hides the strip until Hide runs.
 */
using System;
using UnityEngine;

///<summary>
///Displays a scrolling list of TimeTrial levels
///</summary>
public class TimeTrialMenu : UIMenu {
	public Color highscoreColor = Color.red;
    public Texture2D background;
	public Texture2D levelFrame;
	public Texture2D lockIcon;
	public Texture2D coinIcon;
	public Texture2D starIcon;
    public Texture2D menuIcon;
    public Texture2D scrollIcon;
    public Texture2D emptyScrollIcon;

	public Color stageNameColor = Color.black;
	public string v4vcString = "Free\nScrolls";
	/// <summary>
	/// Width of the scroll view's content, which sets how far the strip can scroll. Init sets it
	/// for all stages and ShowRange for a subset.
	/// </summary>
	private float scrollBoxWidth =0;
	private float scrollBoxHeight = 0;
	private float buttonWidth;
	private float buttonHeight;
	private float frameWidth;
	private float frameHeight;
	private float starWidth;
	private float starHeight;
    private float scrollWidth;
	private float imgWidth;
	private float imgHeight;
	private float lockWidth;
    public float scrollSpeedModifier = 2f;
    public float scrollFrictionModifier = 2f;
    /// <summary>
    /// Set to -1 on iOS and Android in Init so that touch and mouse drags move the strip the same
    /// way.
    /// </summary>
    private float scrollDirectionModifier=1f;
	private float gutter;
	private float bottomLabelWidth;
	private float bottomLabelY;
	private float bottomLabelAngle;
	private GUIStyle menuLabelStyle;
	private float modalWidth = 0;
	private float modalHeight = 0;

	//How far below the top of the screen (in pixels) the
	//scrolling list starts.
	private float yTopOrigin = 0;
	private Vector2 scrollPosition = Vector2.zero;
	private GUIStyle textStyle;
	private GUIStyle scrollbarStyle;
	private GUIStyle centerTextStyle;
	private bool showModal = false;

	//Handling scrolling logic
	private bool scrollActive;
	/// <summary>
	/// Set on release and cleared once the coasting speed falls below 1. While it is set, Update
	/// keeps moving the strip.
	/// </summary>
	private bool touchEnded;
	/// <summary>
	/// Horizontal drag in pixels since the press. Once it passes 10, scrollActive is set, so the
	/// release is not taken as a card tap.
	/// </summary>
	private float scrollDist;
	private float scrollVelocity;
	private Vector3 lastMousePosition;
	private Rect scrollBox;
	private int startIndex;
	/// <summary>
	/// A value of zero or less means every stage from startIndex to the last one is drawn.
	/// </summary>
	private int showCount = -1;
    private string label;

	/// <summary>
	/// Call after Init, because the width uses frameWidth, which is 0 before Init runs. Example:
	/// with 10 stages, start 3 and count -1, this gives 7 cells, so the width is
	/// 7*(frameWidth+2*gutter).
	/// </summary>
	public void ShowRange(int start, int count) {
		startIndex = start;
		showCount = count;
		int visibleCells = stateMgr.TimeTrialStageCount - start;

		if (count > 0) {
			visibleCells = count;
		}
		scrollBoxWidth = visibleCells* (frameWidth+uiSettings.gutter*2f);
	}

    public void SetLabel(string label) { this.label = label; }


    /// <summary>
    /// Clearing showModal here lets the strip draw again when the menu is shown after a purchase
    /// modal.
    /// </summary>
    public override void Hide(bool hide) {
        base.Hide(hide);
        showModal = false;
    }

    public override void Init(MenuManager manager) {  
        base.Init(manager);
        //Show all by default
       startIndex = 0;
       showCount = -1;
		label="Timetrial";
       textStyle = new GUIStyle(uiSettings.CurrentLeftTextStyle);
       textStyle.normal.textColor = Color.red;
       // A copy, so the text color set here leaves the other screens' shared style as it is.
       centerTextStyle = new GUIStyle(uiSettings.CurrentCenteredTextStyle);
       centerTextStyle.normal.textColor = stageNameColor;
       menuLabelStyle = uiSettings.CurrentMenuTextStyle;

       // UISettings sets ScaleRatioY to Screen.height/540. On a screen 1080 pixels high it is 2,
       // so frameHeight becomes 530.
       float scaleY = uiSettings.ScaleRatioY;
       //Scale
       gutter = 12f * scaleY;
       frameHeight = 265 * scaleY;
       float aspectRatio = (float)levelFrame.width/levelFrame.height;
       frameWidth = frameHeight * aspectRatio;
       starHeight = 60 * scaleY;
       aspectRatio = (float)starIcon.width / starIcon.height;
       starWidth = starHeight * aspectRatio;
       aspectRatio = (float)scrollIcon.width / scrollIcon.height;
       // The scroll icon is drawn at star height, with its width taken from its own aspect ratio.
       scrollWidth = starHeight * aspectRatio;
		//Size the stage image relative to the frame and
		//keep its aspect ratio.
		aspectRatio = .5962264f;
		// For example, frameHeight 265 gives imgHeight of about 158 and imgWidth of about 276.
		imgHeight = frameHeight*aspectRatio;
		aspectRatio = 1.7468355f;
		imgWidth = imgHeight * aspectRatio;
		lockWidth = ((float)lockIcon.width/lockIcon.height)*imgHeight;

       // Leaves room below the frames for one line of text and a vertical gutter.
       scrollBoxHeight = frameHeight + textStyle.fontSize + uiSettings.verticalGutter;
       scrollBoxWidth = stateMgr.TimeTrialStageCount* (frameWidth+uiSettings.gutter*2f);
        yTopOrigin = scaleY *110;
        buttonHeight = 81 * uiSettings.ScaleRatioY;
		buttonWidth = menuIcon.width * (buttonHeight/menuIcon.height);
        // Spans the full screen width. It is both the scroll view's area in Draw and the hit area
        // for drags in Update.
        scrollBox = new Rect(0, yTopOrigin, Screen.width, scrollBoxHeight);

        scrollbarStyle = new GUIStyle();
        //Give the scrolling motion the proper directional modifier 
        if( Application.platform == RuntimePlatform.IPhonePlayer 
        || Application.platform == RuntimePlatform.Android) {
            // A touch's deltaPosition is the current position minus the last one, while the mouse
            // speed is the last position minus the current one. Flipping the sign makes a leftward
            // drag push scrollPosition.x up on both.
            scrollDirectionModifier = -1;
        }

        bottomLabelY = Screen.height-50*uiSettings.ScaleRatioY;
        bottomLabelWidth = 305*uiSettings.ScaleRatioX;
		bottomLabelAngle = -5;
    }

    public void Update() {
        if(!isVisible) {
            return;
        }

        // Coasting after release. Each frame the speed is divided by 1+deltaTime*friction. At 60
        // fps with friction 2 it is divided by about 1.032, so a speed of 20 falls below 1 after
        // roughly 95 frames.
        if(touchEnded && Mathf.Abs(scrollVelocity) > 0) {
            scrollPosition.x += (scrollVelocity*scrollDirectionModifier);
			scrollVelocity /= (1f+Time.deltaTime*scrollFrictionModifier);
			if(Mathf.Abs(scrollVelocity) < 1) {
				scrollVelocity = 0;
				touchEnded = false;
			}
        }
		//Do a different approach if we're on mobile
        if( Application.platform == RuntimePlatform.IPhonePlayer 
        || Application.platform == RuntimePlatform.Android) {
			// Only single-finger touches scroll; two or more touches are ignored.
			if ((Input.touches.Length == 1)) {
				Touch aTouch = Input.touches[0];

				if (aTouch.phase == UnityEngine.TouchPhase.Began) {
					touchEnded = false;
					scrollActive = false;
					scrollDist = 0;
				}
				else if (aTouch.phase == UnityEngine.TouchPhase.Moved) {
					// Touch y counts up from the bottom, while GUI rects count down from the top,
					// so y is flipped before the hit test.
					if (scrollBox.Contains(new Vector2(aTouch.position.x, Screen.height - aTouch.position.y))) {
						scrollDist += Mathf.Abs(aTouch.deltaPosition.x);
						scrollVelocity = (aTouch.deltaPosition.x * scrollSpeedModifier);
						scrollPosition.x += (scrollVelocity*scrollDirectionModifier);
						scrollActive = (scrollDist > 10);
					}
				}
				else if (aTouch.phase == UnityEngine.TouchPhase.Ended) {
					touchEnded = true;
				}
			}
        }
        else {
            //Otherwise check the mouse
            if(scrollBox.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) {
                // Press, drag and release count only while the pointer is inside scrollBox. A
                // release outside it leaves touchEnded false, so the strip does not coast.
                if (Input.GetMouseButtonDown(0)) {
                    touchEnded=false;
                    scrollActive = false;
                    scrollDist = 0;
                    lastMousePosition = Input.mousePosition;
                }
                else if(Input.GetMouseButton(0)) {
                    scrollDist += Mathf.Abs(lastMousePosition.x-Input.mousePosition.x);
					scrollVelocity = (lastMousePosition.x-Input.mousePosition.x);
                    scrollPosition.x += (scrollVelocity*scrollDirectionModifier);
                    lastMousePosition = Input.mousePosition;
                    scrollActive = (scrollDist>10);
                }
                else if(Input.GetMouseButtonUp(0)) {
                    touchEnded=true;
                }
            }
        }
    }

    public override void Draw() {

        if(!visible) {
            return;
        }

        //Set the starting position and draw the background
		float currentY = yTopOrigin + uiSettings.verticalGutter;
		float currentX = uiSettings.gutter;
		// Drawn first, so every later draw call lands on top of it.
		GUI.DrawTexture(new Rect (0, 0, Screen.width, Screen.height), background);

        if(!showModal) {
		//begin scrollbox
        scrollPosition = GUI.BeginScrollView(scrollBox, scrollPosition , new Rect(0,yTopOrigin, scrollBoxWidth, frameHeight),scrollbarStyle,scrollbarStyle);
		//Draw the horizontal menu items
		int maxSceneToDraw = stateMgr.TimeTrialStageCount;
		//If we've only got a set number of cells to draw, then we may not 
		//use scrolling, but just draw them all.
		if(showCount > 0) {
			// Draws showCount cards starting at startIndex, instead of running to the last stage.
			maxSceneToDraw = showCount + startIndex;
		}
		for (int i = startIndex; i < maxSceneToDraw; i++) {
			Stage currentTimetrial = stateMgr.getStage(i, GameStateModel.GameType.TimeTrial);
			currentY = yTopOrigin + uiSettings.verticalGutter;
			// Start of this card's cell. The frame and the button return to this x after the inner
			// content has been drawn.
			float anchorX = currentX;
			currentY += gutter;
			currentX += gutter;

			GUI.DrawTexture(new Rect (currentX, currentY, imgWidth, imgHeight), currentTimetrial.sceneImage);

            // A locked stage shows the lock icon centered over its image.
            if (!currentTimetrial.unlocked) {
				float lockCenterX = currentX+((imgWidth-lockWidth)/2);
				GUI.DrawTexture(new Rect (lockCenterX, currentY, lockWidth, imgHeight), lockIcon);
			}
	
			//Stage label
			string stageName = string.Format("Stage {0}", i + 1);
            uiSettings.labelWithShadow(new Rect(currentX, currentY, imgWidth, centerTextStyle.fontSize), stageName, centerTextStyle, Color.white);
            currentY += imgHeight + gutter;
            currentX += gutter;

            //do something for locked items
            if(!currentTimetrial.unlocked) {
				// The coin icon is placed after the measured width of the cost text, so it does
				// not overlap longer prices.
				float strWidth = 40;
				float totalWidth = 40;

				//Measure string width
				textStyle.CalcMinMaxWidth(new GUIContent(currentTimetrial.cost.ToString()), 
                                          out totalWidth, out strWidth);

                uiSettings.labelWithShadow(new Rect(currentX, currentY, frameWidth/2, starHeight), 
                                           currentTimetrial.cost.ToString(),
                                           textStyle, Color.white);
				GUI.DrawTexture(new Rect (currentX+strWidth+gutter, currentY, starWidth, starHeight), coinIcon);
            }
            else {
				//Draw the score grade for the stage
                float cellWidth = ((frameWidth/2)-gutter*2)/4f;
                float anchorXPos = currentX; 
				for (int j=0; j<3; j++) {
                    Texture2D grade = emptyScrollIcon;
                    if(currentTimetrial.grade > j) {
                        grade = scrollIcon;
                    }
					GUI.DrawTexture(new Rect (currentX, currentY, scrollWidth, starHeight), grade);
                        
                    currentX += cellWidth;
				}
                //reset the current x position
                currentX = anchorXPos;
            }

            //Move over past the score cells
            currentX += (frameWidth/2)-gutter*2;
			//Draw the current level
			if (currentTimetrial.level < 5) {
				//draw star icons
				float cellWidth = (frameWidth/2)/(currentTimetrial.level+1);
				float cellXPos = currentX;
				for (int j=0; j<currentTimetrial.level; j++) {
					cellXPos = currentX+cellWidth-starWidth/2;
					currentX += cellWidth;
					GUI.DrawTexture(new Rect (cellXPos, currentY, starWidth, starHeight), starIcon);
				}
			} else {
				//draw text
                float strWidth = textStyle.CalcSize(new GUIContent(currentTimetrial.level.ToString())).x;
				currentX += Mathf.Max(0, ((frameWidth/2)-(strWidth+starWidth))/2);
				uiSettings.labelWithShadow(new Rect(currentX, currentY, strWidth, starHeight), currentTimetrial.level.ToString(), textStyle);
				currentX += strWidth;
				
				//draw a star
				GUI.DrawTexture(new Rect (currentX, currentY, starWidth, starHeight), starIcon);
			}

			//Restore our x location and also display the 
			//button frame
			currentX = anchorX;
			currentY = yTopOrigin + uiSettings.verticalGutter;

			// The frame is drawn over the image and icons, then covered by an invisible button of
			// the same size.
			GUI.DrawTexture(new Rect(currentX, currentY, frameWidth, frameHeight), levelFrame);
			
			//Start the selected time trial
			if (GUI.Button(new Rect(currentX, currentY, frameWidth, frameHeight), GUIContent.none, uiSettings.buttonStyle) && !scrollActive) {
				AudioManager.Instance.PlayButtonSound ();

                if (currentTimetrial.unlocked) {
                    stateMgr.CurrentStageIndex = i;
                    manager.loadScene (currentTimetrial.sceneName);
                }
                else {
                    // Setting showModal stops the strip from drawing from the next frame on, until
                    // Hide clears it.
                    manager.showPurchaseModalForItem(currentTimetrial, false, false);
                    showModal = true;
                }
			}
			//shift over a display cell for the next stage.
			currentX+=(frameWidth+(uiSettings.gutter*2));
		}
        //end scrollbox
        GUI.EndScrollView();
        }

        //Draw the menu button exactly where the ArcadeMenu was

		//Start at the upper-left corner instead of the center anchored button
		currentY = uiSettings.verticalGutter/2;
		currentX = uiSettings.gutter;
	
		//Draw the button background
		GUI.DrawTexture(new Rect(currentX, currentY, buttonWidth, buttonHeight), menuIcon);

		//Draw the button
		if (GUI.Button (new Rect (currentX, currentY, buttonWidth, buttonHeight), GUIContent.none, uiSettings.buttonStyle)) {
			AudioManager.Instance.PlayButtonSound ();
            manager.showMainMenu();
		}

        //Draw the Timetrial label aligned to bottom left
        GUIUtility.RotateAroundPivot(bottomLabelAngle, new Vector2(0,0));
        // menuLabelStyle is the UISettings style itself, not a copy, so its color is set back to
        // black after this label is drawn.
        if(label == "Halloween" ) {
            menuLabelStyle.normal.textColor=new Color(242f/255f, 156f/255f, 22f/255f, 1);
        uiSettings.labelWithShadow(new Rect(0, bottomLabelY, bottomLabelWidth, menuLabelStyle.fontSize),
                                   label,
                                   menuLabelStyle, Color.black);

            menuLabelStyle.normal.textColor = Color.black;
        }
        else {
        GUI.Label(new Rect(0, bottomLabelY, bottomLabelWidth, menuLabelStyle.fontSize), label, menuLabelStyle);
        }
        GUIUtility.RotateAroundPivot(-bottomLabelAngle, new Vector2(0,0));
    }
}
