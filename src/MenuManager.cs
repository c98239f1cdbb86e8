/*
 * Acts as the single switchboard for menu screens. Each show method hides everything through
 * hideAll, records the screen name in the game state's LastMenu, sets currentMenu, unhides its
 * menu and sets the HUD and camera sway. Draw calls every menu each pass, and hidden menus return
 * early. loadScene maps the known names to these show methods and loads any other name as a Unity
 * level. loadLastMenu uses this mapping to restore the recorded screen.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour, ModalManager
{
	private static MenuManager instance;
	private UISettings uiSettings;
	private UIManager uiManager;
	private GameStateManager stateManager;
	private SwayingCamera swayingCamera;
	
	public MainMenu mainMenu;
	public TimeTrialMenu timeTrialMenu;
	public InventoryMenu inventoryMenu;
	public Credits credits;

	private UserHUD userHud;
	private PurchaseModal purchaseModal;

	private UIMenu currentMenu;
	private bool visible;

	
	
	/// <summary>
	/// Finds the instance in the scene on first use. If none exists, it logs an error and returns
	/// null.
	/// </summary>
	public static MenuManager Instance
	{
		get 
		{
				
			if(instance==null)
			{
				instance = FindObjectOfType(typeof(MenuManager)) as MenuManager;
				if(instance==null)
				{
					Debug.LogError("No MenuManager object found");
				}
			}
			return instance;
		}
	}
	
	public UIMenu CurrentMenu
	{
		get
		{
			return currentMenu;
		}
	}
	
	public void Init(UIManager manager, UserHUD userHud, PurchaseModal purchaseModal, bool show)
	{
		// The camera sway is optional, and every use of it is null-checked.
		swayingCamera = Camera.mainCamera.GetComponent<SwayingCamera>();
		uiSettings = UISettings.Instance;
		this.uiManager = manager;
		this.stateManager = GameStateManager.Instance;

		mainMenu.Init(this);
		timeTrialMenu.Init(this);
		inventoryMenu.Init(this);
		if(this.credits!=null)
		{
			this.credits.Init(this);
		}
		// The HUD and purchase modal are stored before loadLastMenu runs, because the show methods
		// it reaches use userHud.
		this.userHud = userHud;
		this.purchaseModal = purchaseModal;

		if(show)
		{
			loadLastMenu();
		}
	}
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

	public void Draw()
	{
		if(!isVisible)
			return;

		// Every menu is asked to draw, and each skips itself when hidden, so only the unhidden one
		// appears.
		mainMenu.Draw();
		timeTrialMenu.Draw();
		inventoryMenu.Draw();
		if(this.credits!=null)
		{
			this.credits.Draw();
		}
	}
	
	public void hideAll()
	{
		// Hides all UI through the UI manager, then marks this manager visible again while hiding
		// each submenu.
		uiManager.hideAll();
		Hide(false);
		mainMenu.Hide(true);
		timeTrialMenu.Hide(true);
		inventoryMenu.Hide(true);
		if(this.credits!=null)
		{
			this.credits.Hide(true);
		}
	}
	
	public void showMainMenu()
	{
		hideAll();
		// The recorded name is one that loadScene recognizes, so loadLastMenu can return here.
		stateManager.LastMenu = "mainMenu";
		this.currentMenu = this.mainMenu; 
		mainMenu.Hide(false);
		if(this.swayingCamera!=null)
		{
			this.swayingCamera.paused = false;
		}
	}
	
	public void showTimeTrialMenu()
	{
		hideAll();
		stateManager.LastMenu = "timeTrialMenu";
		this.currentMenu = this.timeTrialMenu;
		// The time trial and Halloween screens share timeTrialMenu and differ only in the range
		// and label passed here.
		this.timeTrialMenu.ShowRange(0, -1);
		this.timeTrialMenu.SetLabel("Timetrial");
		timeTrialMenu.Hide(false);
		userHud.Hide(false);
		userHud.showV4VCButton = true;
		// Camera sway runs only on the main menu, and every other screen pauses it.
		if(this.swayingCamera!=null)
		{
			this.swayingCamera.paused = true;
		}
	}
	
	public void showHalloweenMenu()
	{
		hideAll();
		stateManager.LastMenu = "halloweenMenu";
		this.currentMenu = this.timeTrialMenu;
		this.timeTrialMenu.ShowRange(17, 3);
		this.timeTrialMenu.SetLabel("Halloween");
		timeTrialMenu.Hide(false);
		userHud.Hide(false);
		userHud.showV4VCButton = true;
		if(this.swayingCamera!=null)
		{
			this.swayingCamera.paused = true;
		}
	}
	
	public void showInventoryMenu()
	{
		hideAll();
		stateManager.LastMenu = "inventoryMenu";
		this.currentMenu = this.inventoryMenu;
		inventoryMenu.Hide(false);
		userHud.Hide(false);
		userHud.showV4VCButton = true;
		if(this.swayingCamera!=null)
		{
			this.swayingCamera.paused = true;
		}
	}
	
	public void showCredits()
	{
		hideAll();
		stateManager.LastMenu = "credits";
		this.currentMenu = this.credits;
		if(this.credits!=null)
		{
			credits.Hide(false);
		}
		if(this.swayingCamera!=null)
		{
			this.swayingCamera.paused = true;
		}
	}
	
	public void showPurchaseModalForItem(Stage newItem, bool withModalBG, bool autoPlay)
	{
		// Without the modal background, the current menu is left showing under the purchase modal.
		if(withModalBG)
		{
			hideAll();
		}
		this.purchaseModal.SetPurchaseItem(newItem, autoPlay);
		purchaseModal.ShowModal(withModalBG);
		purchaseModal.Hide(false);
		userHud.Hide(false);
		userHud.showV4VCButton = false;
	}
	
	public void hidePurchaseModal(bool withConfirm, bool autoPlay)
	{
		purchaseModal.Hide(true);
		// Only a confirmed purchase with autoPlay goes straight to the item's scene. Any other
		// outcome returns to the last menu.
		if(withConfirm && autoPlay)
		{
			loadScene(this.purchaseModal.PurchaseItem.sceneName);
		}
		else
		{
			loadLastMenu();
		}
	}
	
	public void loadLastMenu()
	{
		loadScene(stateManager.LastMenu);
	}
	
	public void loadScene(string sceneName)
	{
		// Names are matched exactly. An unmatched string, including an empty one, falls through to
		// the level-loading branch.
		if(sceneName=="timeTrialMenu")
		{
			showTimeTrialMenu();
		}
		else if(sceneName =="halloweenMenu")
		{
			showHalloweenMenu();				
		}
		else if(sceneName =="mainMenu")
		{
			showMainMenu();				
		}
		else if(sceneName=="inventoryMenu")
		{
			showInventoryMenu();
		}
		else if(sceneName=="credits")
		{
			showCredits();
		}
		//game
		else
		{
			// Shows the loading screen and then loads the named Unity level.
			uiManager.showLoadingScreen(false);
			Application.LoadLevel(sceneName);
		}
	}
	
}
