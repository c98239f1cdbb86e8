using UnityEngine;

public class FBManager : MonoBehaviour
{
    private static FBManager instance;
    private static object syncRoot = new System.Object();

    public bool showFBInterface = false;    // Flag to indicate that the FB interface is to be drawn
    private bool isLoggedIn;                // Flag to indicate that the user is signed in to FB
    private bool init;                      // Flag to skip initialization when already done

    /// <summary>
    /// Gets the manager instance.  Instantiates a new one if it can't find one.
    /// </summary>
    public static FBManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(FBManager)) as FBManager;

                // Make sure one exists in the scene
                if (instance == null)
                {
                    // Make one
                    lock (syncRoot)
                    {
                        // Checked again inside the lock in case another caller created the
                        // instance while this one waited.
                        if (instance == null)
                        {
                            GameObject singleton = new GameObject();
                            // The created object carries no DontDestroyOnLoad until its own Awake
                            // runs.
                            instance = (FBManager)singleton.AddComponent(typeof(FBManager));
                            singleton.name = "FBManager";
                        }
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Property to check if the current user is logged in to Facebook
    /// </summary>
    public bool IsLoggedIn
    {
        get { return isLoggedIn; }
    }

    // Awake is called as soon as the object is created.  
    // This particular method checks to make sure that only one FBManager object exists at any time
    public void Awake()
    {
        // A second FBManager in a later scene destroys itself, so the first one keeps its
        // listeners and login state.
        if (Instance != this)
        {
            Debug.LogWarning("Duplicate FBManager found!  Deleting duplicate.");
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(transform.gameObject);
            // Only the kept instance resets init; Init can then register the listeners later.
            init = false;
        }
    }

    // Start is called before the first Update event
    public void Start()
    {
        isLoggedIn      = false;
        showFBInterface = false;
    }

    // Initializes the FBManager
    public void Init()
    {
        // Nothing in the shown code sets init to true, so this guard only stops calls that come
        // after something else sets it.
        if (init) return;
		
		// Set the listeners
        FBAdaptor.OnLoginSuccess = new FBAdaptor.SuccessEvent(OnUserLogIn);
		FBAdaptor.OnPostSuccess = new FBAdaptor.SuccessEvent(OnPostSuccess);
        FBAdaptor.OnLogout = new FBAdaptor.SuccessEvent(OnUserLogout);
        FBAdaptor.OnPostFailure = new FBAdaptor.FailureEvent(OnPostFailure);
        FBAdaptor.OnLogoutFailure = new FBAdaptor.FailureEvent(OnLogoutFailure);

		// Connect to the proper app
        if (GameStateManager.Instance.currentState.masterEdition)
            FBAdaptor.Configure("YOUR_FACEBOOK_APP_ID", "snhalloween");
        else
            FBAdaptor.Configure("YOUR_FACEBOOK_APP_ID", "snhalloweenfree");

        // Picks up a session that was already logged in, without waiting for OnLoginSuccess.
        isLoggedIn = FBAdaptor.IsUserLoggedIn();
    }

    /// <summary>
    /// Enables the component UI on the FB side
    /// </summary>
    public void ShowUI()
    {
        // Guarded so repeated calls don't show the login or logout view twice.
        if (showFBInterface)
            return;

        showFBInterface = true;
        // The login state decides which view opens; a login after this does not swap the view.
        if (isLoggedIn)
            FBAdaptor.ShowLogoutView();
        else
            FBAdaptor.ShowLoginButton();
    }

    /// <summary>
    /// Disables the component UI on the FB side
    /// </summary>
    public void HideUI()
    {
        if (!showFBInterface)
            return;

        showFBInterface = false;
        FBAdaptor.HideLoginButton();
    }

    /// <summary>
    /// Posts the screenshot to the user's timeline and comments on it with the given message
    /// </summary>
    /// <param name="screenshot">Screenshot.</param>
    /// <param name="message">Message.</param>
    public void PostScreenshotToFB(string screenshot, string message)
    {
        if (isLoggedIn)
        {
			// Rejects null and empty names; the name itself is passed through unchanged.
			if (screenshot != null && screenshot.Length > 0) {
            	FBAdaptor.PostPhotoToFB(screenshot, message);
			}
			else {
				Debug.LogError("Invalid screenshot name provided");
			}
        }
        else
        {
            Debug.LogError("User is not logged in yet!");
        }
    }

    /// <summary>
    /// Handles the OnUserLogIn event.  Called by FBAdaptor.  Flags player as logged in.
    /// </summary>
    private void OnUserLogIn()
    {
        Debug.Log("OnUserLogIn");
        isLoggedIn = true;
    }
    
	/// <summary>
    /// Handles the OnUserLogout event.  Called by FBAdaptor.  Logs player out.
    /// </summary>
    private void OnUserLogout()
    {
        Debug.Log("OnUserLogout");
        isLoggedIn = false;
    }

    /// <summary>
    /// Handles the OnPostSuccess event.  Called by FBAdaptor.
    /// </summary>
    private void OnPostSuccess()
    {
        Debug.Log("Post successful!");
    }

    /// <summary>
    /// Handles the OnPostFailure event.  Called by FBAdaptor.
    /// </summary>
    private void OnPostFailure(string error)
    {
        Debug.Log("Post failed with error: " + error);
    }
    
	/// <summary>
    /// Handles the OnLogoutFailure event.  Called by FBAdaptor.
    /// </summary>
    private void OnLogoutFailure(string error)
    {
        // This handler receives logout failures, though its message says login.
        Debug.Log("Login failed with error: " + error);
    }

}
