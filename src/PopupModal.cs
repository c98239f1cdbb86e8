/*
 * Shows a centered dialog with wrapped text and up to two buttons, which call the confirm and
 * cancel delegates supplied to SetupModal. Init computes all sizes once from the screen and the
 * modalBG aspect. SetupModal fills in the text and callbacks and turns the confirm button on. Draw
 * stacks the text and the button row inside the side margins.
 */
using UnityEngine;

public class PopupModal : MonoBehaviour
{
	private ConfirmDelegate confirmAction;
	private CancelDelegate cancelAction;
	
	public Texture2D modalBG;
	
	public string confirmText;
	public string cancelText;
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
	private float sideWidth;
	
	private bool showYesButton;
	private bool showModalBG;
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
	
	public void ShowModalBG(bool showModal)
	{
		this.showModalBG = showModal;
	}
	
	//sets up how the modal will be displayed
	public void SetupModal(string modalText, string confirmText, string cancelText, ConfirmDelegate confirm, CancelDelegate cancel)
	{
		this.modalText = modalText;
			
		this.confirmText = confirmText;
		this.cancelText = cancelText;
		this.confirmAction = confirm;
		this.cancelAction = cancel;
		
		// The confirm button only appears once SetupModal has run.
		showYesButton = true;
	}
	
	// setup modal
	public void Init (ModalManager manager)
	{
		this.manager = manager;
		uiSettings = UISettings.Instance;
		
		currentCenteredTextStyle = new GUIStyle(uiSettings.CurrentCenteredTextStyle);
		currentCenteredTextStyle.normal.textColor = Color.black;
		currentCenteredTextStyle.wordWrap = true;
		this.buttonStyle = uiSettings.menuButtonStyle;
		buttonStyle.font = uiSettings.CurrentMenuTextStyle.font;
		
		//style stuff
		this.gutter = 20 * uiSettings.ScaleRatioY;
		this.sideWidth = 66 * uiSettings.ScaleRatioX;
		
		// The height is capped at 512 before scaling, and the width keeps the background's aspect.
		// For example, with height 400 and a square background, the width is 400 and textWidth is
		// 400 - 2 x 66 = 268.
		this.modalHeight = Mathf.Min(Screen.height, 512) * uiSettings.ScaleRatioY;
		this.modalWidth = modalHeight * ((float)modalBG.width / modalBG.height);
		this.textHeight = 180 * uiSettings.ScaleRatioY;
		this.textWidth = modalWidth - sideWidth * 2;
		
		this.buttonHeight = 60 * uiSettings.ScaleRatioY;
		// The two buttons share the text width with one gutter between them. Continuing the
		// example, (268 - 20) / 2 = 124.
		this.buttonWidth = (textWidth - gutter) / 2;
		
		//center
		yTop = (Screen.height - modalHeight) / 2;
		xLeft = (Screen.width - modalWidth) / 2;
	}
	
	
	public void Draw ()
	{
		if(!this.isVisible)
			return;

		float x = xLeft;
		float y = yTop;
		
		if(showModalBG)
		{
			GUI.DrawTexture(new Rect(x,y,modalWidth,modalHeight), modalBG);
		}
		
		// The text starts two gutters below the dialog's top and one side margin in from its left.
		y += gutter * 2;
		x += sideWidth;
		//text area
		uiSettings.labelWithShadow(new Rect(x,y,textWidth,textHeight), modalText, currentCenteredTextStyle);
		
		y += textHeight + gutter;
		
		if(showYesButton)
		{
			if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight),confirmText, buttonStyle) )
			{
				AudioManager.Instance.PlayButtonSound();
				confirmAction();
			}
		}

		// The cancel button always moves into the right-hand slot, even when the confirm button is
		// hidden.
		x += gutter + buttonWidth;
		if(GUI.Button(new Rect(x,y,buttonWidth,buttonHeight),cancelText, buttonStyle) )
		{
			AudioManager.Instance.PlayButtonSound();
			cancelAction();
		}
	}
}
