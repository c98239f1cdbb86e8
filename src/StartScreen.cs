/*
 * Draws a full-screen announcement, either the final message or a countdown message chosen from
 * UIManager's ready countdown.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {

	public string[] messageSequence;
	public string finalMessage;
	
	private UIManager uiManager;
	private UISettings uiSettings;
	
	private bool visible;
	
	private bool showFinalMessage;
	
	private float height;
	private float width;
	
	private float xPos;
	private float yPos;
	
	public bool isVisible {
		get { return visible; }
	}
	
	public bool ShowFinalMessage {
		get { return showFinalMessage; }
		set { showFinalMessage = value; }
	}
	
	public void Hide(bool hide)
	{
		visible = !hide;
	}
	
	public void Init(UIManager uiManager)
	{
		this.uiManager = uiManager;
		uiSettings = UISettings.Instance;
		
		height = Screen.height;
		width = Screen.width;
		
		yPos = (Screen.height - height) / 2;
		xPos = 0;
	}
	
	public void Draw()
	{
		if(!isVisible)
			return;
		
		string text;
		
		if(showFinalMessage)
		{
			text = finalMessage;
		}
		else
		{
			// Later entries show as the countdown falls. With 3 messages, 2.4 gives index 0, 1.5
			// gives index 1 and 0.3 gives index 2; countdowns of 3 or more clamp to 0.
			int messageIndex = Mathf.Max(0, messageSequence.Length - Mathf.FloorToInt(uiManager.ReadyCountdown) - 1);
			text = messageSequence[messageIndex];
		}
		
		// Each word goes on its own line.
		text = text.Replace(' ', '\n');
		
		uiSettings.labelWithShadow(new Rect(xPos, yPos, width, height), text, uiSettings.announcementStyle);
	}
}
