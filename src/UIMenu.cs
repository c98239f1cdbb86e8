/*
 * Base for menu screens. Init stores the MenuManager and looks up the shared GameStateManager and
 * UISettings. Hide sets the flag that Draw code checks, and Close returns to the main menu.
 */
using UnityEngine;

public abstract class UIMenu : MonoBehaviour {
    //Super class for all main menu UI screens

    protected MenuManager manager;
    protected UISettings uiSettings;
    protected GameStateManager stateMgr;
    protected bool visible = false;

    public bool isVisible {
        get { return visible; }
    }

    public virtual void Hide(bool hide) {
		visible = !hide;
	}

	public virtual void Close() {
		AudioManager.Instance.PlayButtonSound ();
		manager.showMainMenu();
	}

    public abstract void Draw();

    public virtual void Init(MenuManager manager) {
        this.manager = manager;
        stateMgr = GameStateManager.Instance;
        uiSettings = UISettings.Instance;
    }
}
