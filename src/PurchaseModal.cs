/*
 * Shows a centered confirm dialog for unlocking a locked Stage. SetPurchaseItem picks the message
 * and whether a buy button appears, based on the user's level and coin count. Init computes a
 * fixed layout from UISettings scale ratios, and Draw renders the dialog on each GUI pass. A
 * confirmed purchase marks the stage unlocked, deducts its cost from ScrollCount and hands control
 * back to the ModalManager, passing along the actionOnBuy flag stored earlier.
 */
using UnityEngine;

public class PurchaseModal : MonoBehaviour {
	
	public Texture2D modalBG;
	
	public string yesText;
	public string noText;
	public string modalText;
	
	private ModalManager manager;
	private UISettings uiSettings;
	
	private GUIStyle buttonStyle;
	private GUIStyle currentCenteredTextStyle;
	
	private float modalWidth;
	private float modalHeight;
	
	private float buttonWidth;
	private float buttonHeight;
	
	private float textWidth;
	private float textHeight;
	
	private float gutter;
	
	private float yTop;
	private float xLeft;
	
	private bool showYesButton;
	private bool showModal;
	private bool actionOnBuy;
	
	private Stage purchaseItem;
	private bool visible;
	
	public bool isVisible {
		get { return visible; }
	}
	
	public Stage PurchaseItem {
		get { return purchaseItem; }
	}
	
	public void Hide(bool hide)
	{
		visible = !hide;
	}

	public void ShowModal(bool showModal) 
	{
		this.showModal = showModal;
	}
	
	public void SetPurchaseItem(Stage lockedStage, bool actionOnBuy)
	{
		this.actionOnBuy = actionOnBuy;
		// Level is checked before cost, so a stage above the user's level shows the level message
		// even when coins suffice. purchaseItem is only set in the affordable branch, and the
		// other branches hide the Yes button, so Draw never reads it.
		if(lockedStage.level > GameStateManager.Instance.currentState.user.level)
		{
			modalText = string.Format("You must be level {0} to unlock this level.\nPlay more to level up!", lockedStage.level);
			showYesButton = false;
		}
		else if(GameStateManager.Instance.ScrollCount >= lockedStage.cost)
		{
			purchaseItem = lockedStage;
			modalText = string.Format("Unlock new level for\n{0} coins", lockedStage.cost);
			showYesButton = true;
		}
		else
		{
			modalText = string.Format("You must have {0} coins to unlock this level.\nEarn more coins by playing more or watching videos!", lockedStage.cost);
			showYesButton = false;
		}
	}
	
	public void Init(ModalManager manager)
	{
		this.manager = manager;
		uiSettings = UISettings.Instance;
		
		currentCenteredTextStyle = new GUIStyle(uiSettings.CurrentCenteredTextStyle);
		currentCenteredTextStyle.normal.textColor = Color.black;
		currentCenteredTextStyle.wordWrap = true;
		
		// The menu style is not copied, so setting its font changes the style held by UISettings.
		buttonStyle = uiSettings.menuButtonStyle;
		buttonStyle.font = uiSettings.CurrentMenuTextStyle.font;
		
		gutter = 20f * uiSettings.ScaleRatioY;
		
		modalHeight = 300f * uiSettings.ScaleRatioY;
		// Width follows height through the UI aspect ratio; with ScaleRatioY 2 the modal is 600
		// high and the gutter 40.
		modalWidth = modalHeight * uiSettings.UIAspectRatio;
		
		textHeight = 180f * uiSettings.ScaleRatioY;
		textWidth = modalWidth - (gutter * 2);
		
		buttonHeight = 60f * uiSettings.ScaleRatioY;
		buttonWidth = 200f * uiSettings.ScaleRatioX;
		
		yTop = (Screen.height - modalHeight) / 2;
		xLeft = (Screen.width - modalWidth) / 2;
	}
	
	public void Draw()
	{
		if(!isVisible)
			return;
		
		float x = xLeft;
		float y = yTop;
		
		// showModal only controls the background; the text and buttons are drawn either way.
		if(showModal)
			GUI.DrawTexture(new Rect(x, y, modalWidth, modalHeight), modalBG);
		
		y += gutter;
		x += gutter;
		uiSettings.labelWithShadow(new Rect(x, y, textWidth, textHeight), modalText, currentCenteredTextStyle);
		y += textHeight + gutter;
		
		if(showYesButton && GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), yesText, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			StartCoroutine(AudioManager.Instance.PlayCoinSound(3, 0.1f));
			purchaseItem.unlocked = true;
			GameStateManager.Instance.ScrollCount -= purchaseItem.cost;
			manager.hidePurchaseModal(true, actionOnBuy);
		}
		
		x = xLeft + modalWidth - gutter - buttonWidth;
		if(GUI.Button(new Rect(x, y, buttonWidth, buttonHeight), noText, buttonStyle))
		{
			AudioManager.Instance.PlayButtonSound();
			manager.hidePurchaseModal(false, false);
		}
	}
}
