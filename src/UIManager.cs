using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Scene-wide owner of every screen. It switches screens by hiding all of them and then showing the
/// ones needed, and it also implements the modal callbacks.
/// </summary>
public class UIManager : MonoBehaviour, ModalManager {

    //////// Static Singleton Reference
    private static UIManager instance;
    public static UIManager Instance {
        get {
            // This is a lazy lookup in the scene. When no UIManager exists it logs an error and
            // returns null, and it searches again on the next call.
            if (instance == null) {
				instance = FindObjectOfType(typeof(UIManager)) as UIManager;
                
                if (instance == null) { 
                    Debug.LogError("No UIManager object found");
				}
            } 
            return instance;
        }
    }
    /////// End Singleton property


	//Handle to the current game mode
	private GameMode currentMode;
	//Shared UI settings
	private UISettings uiSettings;
	//////// References to all the menus in the game

	//Front-ish menu
    public MenuManager menu;
	//In-game HUD
	public GameHUD hud;
	//Persistent user data display
    public UserHUD userHud;
    //Scoreing Screen
    public ScoreScreen scoreScreen;
    //before-level hint screen
    public StartScreen startScreen;
	//in-game paused screen
	public PauseScreen pauseScreen;
    //Share screen
    public ShareMenu shareScreen;

    //The loading screen
    public LoadingScreen loadingScreen;
	// Item new unlocked notification screen
	public PurchaseModal purchaseModal;
	//Generic confirm / cancel popup
	public PopupModal popupModal;
	//Display messages to the user
	public FloatingTextManager fltManager;
        ///////// End references
	//Color for messages displayed above alien ship
	public Color announcementColor;
    //Set to true to display the menu
    public bool showMenuOnStartup=false;

	private bool gameUI = false;
    private bool initialized = false;
	//Selects a random loading screen to display
	private int splashIndex = 0;
	
	//Displays the number of rewarded scrolls
	private GUIStyle rewardStyle;
	//Displays level-up notice
	private GUIStyle levelupStyle;

    private ConfirmDelegate confirmAction;
    private CancelDelegate cancelAction;

    private Stage nextStage;

	//Accessor methods
	//Set the duration of the ready countdown.
	private float readyCountdown=3.0f;

	public float ReadyCountdown {
		get { return readyCountdown; }
	}

	public int SplashIndex {
		get { return splashIndex; }
	}

	public GameMode CurrentMode {
		get { return currentMode; }
	}

	// Use this for initialization
	public void Start () {
		SetupUI();
	}

	//Get all the UI elements ready for the game
	public void Init(GameMode currentMode) {
        // A null mode means a menu-only scene; the in-game screens are then never initialized, and
        // gameUI keeps them out of drawing and hiding.
        if(currentMode != null) {
            this.currentMode = currentMode;
            gameUI = true;

            //Ensure loading screen is visible
		    loadingScreen.Hide(false);
		    //Initialize all the UI elements
            hud.Init(this);
		    scoreScreen.Init(this);
	    	startScreen.Init(this);
		    pauseScreen.Init(this);
			shareScreen.Init(this);
        }

        SetupUI();
    }

    public void SetupUI() {
		// The guard makes the shared setup run only once, even though both Start and Init call it.
		if(!initialized) {
			initialized = true;
			uiSettings = UISettings.Instance;

        rewardStyle=new GUIStyle(UISettings.Instance.LargeCenteredTextStyle);
		rewardStyle.normal.textColor = Color.green;
		levelupStyle=new GUIStyle(UISettings.Instance.LargeCenteredTextStyle);
		levelupStyle.normal.textColor = Color.yellow;

		//Determine which loading splash to display
		splashIndex = GameStateManager.Instance.LoadScreenIndex;
		fltManager.Init();
        userHud.Init();
		//Create the purchase menu
		purchaseModal.Init(this);
		// The purchase modal has to be initialized before the menu, which receives it as a
		// dependency.
		menu.Init(this, userHud, purchaseModal, showMenuOnStartup);
		loadingScreen.Init(this);
		//Init the popup screen
		popupModal.Init(this);
		}
    }

	/// <summary>
	/// IMGUI draws in call order, so the later calls here (modals, user HUD, floating text) appear
	/// on top of the earlier ones.
	/// </summary>
	public void OnGUI() {
		loadingScreen.Draw();

        if(gameUI) {
            startScreen.Draw();
            scoreScreen.Draw();
            shareScreen.Draw();
            hud.Draw();
            pauseScreen.Draw();
        }

		menu.Draw();
		purchaseModal.Draw();
		popupModal.Draw();
		userHud.Draw();
        fltManager.Draw();
	}

	//PopupModal management
	/////////// Generic Confirmation / Cancel Modal Dialog 
	///<summary>
	///Displays a generic confirm / cancel modal dialog.  Allows
	///the caller to provide just two functions the UIManager can
	///invoke to perform their own custom actions after we close 
	///and hide the modal box.
	///</summary>
	///<param name="modalText">the text displayed in the modal</param>
	///<param name="confirmText">the label on the confirm button</param>
	///<param name="cancelText">the label on the cancel button</param>
	///<param name="confirm">confirmPopup does a basic hide; this calls your popup after that</param>
	///<param name="cancel">You need to do the work of hiding the popupModal; this is called after that, use it to pop up to a new menu</param>
    public void showNewModalWithActions(string modalText,
                                         string confirmText,
                                         string cancelText,
                                         ConfirmDelegate confirm,
                                         CancelDelegate cancel) {
          // The caller's callbacks are kept here and run by confirmPopup or cancelPopup after the
          // modal has done its own cleanup.
          confirmAction = confirm;
          cancelAction = cancel;
          popupModal.SetupModal(modalText,
                                confirmText,
                                cancelText,
                                confirmPopup,
                                cancelPopup);
          popupModal.ShowModalBG(true);
          // hideAll also hides the popup, so the popup is shown again only after that call.
          hideAll();
          popupModal.Hide(false);
    }

    ///<summary>
    ///Perform a basic cleanup of the screen after clicking confirm,
    ///then call the custom action.
    ///</summary>
    public void confirmPopup() {
        hideAll();
        // Both outcomes return to the score screen before the caller's action runs, so the action
        // can switch to another screen if it needs to.
        showScoreScreen();
        confirmAction();
    }

    ///<summary>
    ///Perform some basic cleanup for the popupModal screen
    ///then call the function(s) passed in to the newf.  You'll
    ///have to show an appropriate screen, this will probably be
    ///showLoadScreen(false)
    ///</summary>
    public void cancelPopup() {
        hideAll();
        showScoreScreen();
        cancelAction();
    }

    ///<summary>
    ///Show the confirm quit popup
    ///</summary>
    public void showQuitConfirmModal() {
        //show message dialog with Exit / Cancel buttons
		popupModal.SetupModal("Exit Shoot!! Ninja?", "Exit", "Cancel",
                              quitConfirmPopup, cancelMenuPopup);
		popupModal.ShowModalBG(true);
		hideAll();
		popupModal.Hide(false);
	}

	///<summary>
	///Save recent game stat changes and quit
	///</summary>
	public void quitConfirmPopup() {
		// The data is saved before quitting so that recent stat changes are kept.
		GameStateManager.Instance.saveData();
		Application.Quit();
	}

	///<summary>
	///Set the app back to the menu
	///</summary>
	public void cancelMenuPopup() {
		hideAll();
		showMenu();
	}

    /////////////// Animation / Notifications
    ///
	public void rewardScrolls(int reward) {
		// A reward of zero or less shows no notice.
		if(reward > 0) {
			fltManager.AddFloatingText(new Rect(userHud.ScrollXPos-userHud.TextWidth-uiSettings.gutter, userHud.ScrollYPos,
                                                120*UISettings.Instance.ScaleRatioX, rewardStyle.fontSize), 
                                       string.Format("+{0}", reward), rewardStyle, 60f, 3f);
		} 
	}

	///<summary>
	///Add some XP for player level progress
	///</summary>
	public void rewardXP(int xp) {
		if(xp > 0) {
			fltManager.AddFloatingText(new Rect(userHud.LevelXPos, 
                                                userHud.LevelYPos, 
                                                250 *UISettings.Instance.ScaleRatioX, 
                                                rewardStyle.fontSize), 
                                       string.Format("+{0}", xp), rewardStyle, 60f, 3f);
		}
	}

	///<summary>
	///Show level-up text in huge, floating letters
	///</summary>
	public void levelUp() {
		fltManager.AddFloatingText(new Rect(0, Screen.height/2f, Screen.width, levelupStyle.fontSize), "Level Up",levelupStyle, 80f, 3f, Color.black);
	}

	///<summary>
	///Count ready down then display player goals
	///</summary>
	public void startGame(float countdownDuration)	{
		readyCountdown = countdownDuration;
		hideAll();
		startScreen.ShowFinalMessage = false;
		startScreen.Hide(false);
	}

	///<summary>
	///Show the finish promt and goals
	///</summary>
	public void endGame() {
		hideAll();
		startScreen.ShowFinalMessage = true;
		startScreen.Hide(false);
	}

	///<summary>
	///After level-complete show the ScoreScreen
	///</summary>
	public void showScoreScreen() {
		hideAll();
		scoreScreen.Hide(false);
        userHud.Hide(false);
		// The V4VC button stays hidden whenever the user HUD is shown over the score screen or the
		// pause screen.
		userHud.showV4VCButton = false;
	}

    ///<summary>
    ///Show the share screen
    ///</summary>
    public void showShareScreen() {
        hideAll();
        shareScreen.Hide(false);
    }

	///<summary>
	///Show the HUD
	///</summary>
	public void showHUD() {
		hideAll();
		hud.Hide(false);
	}

	///<summary>
	///Show the loading screen.  If the incoming boolean is set
	///to true, then show the Start Game button; otherwise, show a random
	///splash.
	///</summary>
	///<param name="withButton">true to display the Start Game button</param>
	public void showLoadingScreen(bool withButton) {
		hideAll();		
		loadingScreen.Hide(false);
		loadingScreen.ShowButton(withButton);
		GameStateManager.Instance.LoadStart = Time.time;
		if(!withButton)	{
			//If the user is new generate the intro splash
            if(GameStateManager.Instance.currentState.user.level == 1 &&
               GameStateManager.Instance.currentState.user.experience == 0) {
                splashIndex = 0;
            }
            else {
		     	splashIndex = UnityEngine.Random.Range(0, UISettings.Instance.loadSplash.Length);
            }
			// Master-edition users never get the ad splash; they are sent to splash 0 instead.
			if(GameStateManager.Instance.currentState.masterEdition
			   && splashIndex == UISettings.Instance.adSplashIndex)
			{
				splashIndex = 0;
			}
			// The choice is stored so that the index SetupUI reads later stays consistent.
			GameStateManager.Instance.LoadScreenIndex = splashIndex;
		}
	}

	///<summary>
	///Show the pause screen with the Resume button.  Don't
	///show score - ideally the user will be accessing this 
	///screen from the HUD PAUSE button.
	///</summary>
	public void showPauseScreen() {
		hideAll();
		hud.Hide(false);
		pauseScreen.Hide(false);
		userHud.Hide(false);
        userHud.showV4VCButton = false;
	}

	///<summary>
	///Display a nifty modal box for purchasing new items
	///</summary>
	///<param name="newItem">item to display in the purchase modal</param>
	public void showPurchaseModalForItem(Stage newItem, bool withModalBG, bool autoPlay) {
		// nextStage is only assigned here in the code shown.
		nextStage = newItem;
		purchaseModal.SetPurchaseItem(newItem, autoPlay);
		purchaseModal.ShowModal(withModalBG);
		purchaseModal.Hide(false);
	}

	///<summary>
	///Purchase and try again / cancel.
	///NOTE: Used by the PurchaseModal, not referencing the 
	///PopupModal for this.  Don't delete this as it's still
	///referenced.
	///</summary>
	public void hidePurchaseModal(bool withConfirm, bool autoPlay)	{
        menu.hidePurchaseModal(withConfirm, autoPlay);
	}

	///<summary>
	///Show the main menu
	///</summary>
	public void showMenu() {
		hideAll();
		//Tell the game mode to clear its level
        if(gameUI) {
			currentMode.clearLevel();
        }
		menu.loadLastMenu();
		menu.Hide(false);
	}

	public void hideAll() {
		menu.Hide(true);
		loadingScreen.Hide(true);
		purchaseModal.Hide(true);
		popupModal.Hide(true);
		userHud.Hide(true);
        if(gameUI) {
		    startScreen.Hide(true);
		    scoreScreen.Hide(true);
            shareScreen.Hide(true);
		    hud.Hide(true);
		    pauseScreen.Hide(true);
        }
	}

	///<summary>
	///Update the countdown timer to match the current countdown value
	///</summary>
	public void UpdateReadyCountdown(float duration) {
		readyCountdown = duration;
		// Negative countdown values are clamped to zero.
		if(readyCountdown < 0) {
			readyCountdown = 0;
		}
	}
}
