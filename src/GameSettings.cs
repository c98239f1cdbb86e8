/*
 * Holds global throw-tuning values and, when debug is on, lets them be adjusted at runtime.
 * Instance returns the scene's GameSettings, or adds one to a new GameObject if none is found.
 * While debug is set, every physics step writes gravity into Physics.gravity, and OnGUI draws
 * sliders for gravity, speed and tipping angle.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    private static GameSettings instance;
    private static object syncRoot = new System.Object();

    //DEFAULT SETTINGS
    public float gravity = 6.2f;
    public float speed = 0.4f;
    public float maxTip = 30f;
    public float spinMultiplier = 3f;

    public bool debug = true;       // Flag to enable/disable debug interface

    /// <summary>
    /// Gets an instance of the GameSettings component
    /// </summary>
    public static GameSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameSettings)) as GameSettings;

                // Make sure one exists in the scene
                if (instance == null)
                {
                    // Make one
                    lock (syncRoot)
                    {
                        // Checked again inside the lock so that only one component is created if
                        // two callers get past the first check.
                        if (instance == null)
                        {
                            GameObject singleton = new GameObject();
                            instance =(GameSettings) singleton.AddComponent(typeof(GameSettings));
                        }
                    }
                }
            }

            return instance;
        }
    }

    private void FixedUpdate()
    {
        // Gravity is stored as a positive magnitude and applied downward, so 6.2 gives (0, -6.2,
        // 0). A value changed with the slider takes effect on the next physics step.
        if (debug) Physics.gravity = new Vector3(0, -this.gravity, 0);
    }

    /// <summary>
    /// Draws the debugging interface
    /// </summary>
    private void OnGUI()
    {
        if (debug)
        {
            // Layout example: on a 900×600 screen each slider is 300 wide, and the bottom two sit
            // at y 585, gravity from x 25 and speed from x 575.
            float height = Screen.height-15;
            float width = Screen.width * 1.0f / 3.0f;

            GUI.Label(new Rect(25, height-25, width, 25), string.Format("Gravity = {0}", gravity));
            GUI.Label(new Rect(0, height - 5, 25, 25), "9.81");
            // The sliders range over 10 to 50 for gravity, 0.01 to 2 for speed and 5 to 45 for
            // tipping angle.
            gravity = GUI.HorizontalSlider(new Rect(25, height, width, 15), gravity, 10, 50);
            GUI.Label(new Rect(25+width, height - 5, 35, 25), "500.0");

            GUI.Label(new Rect(Screen.width-(width+50), height - 5, 25, 25), "0.1");
            GUI.Label(new Rect(Screen.width-(width+25), height-25, width, 25), string.Format("Speed = {0}", speed));
            speed = GUI.HorizontalSlider(new Rect(Screen.width-(width+25), height, width, 15), speed, 0.01f, 2);
            GUI.Label(new Rect(Screen.width-25, height - 5, 25, 25), "2.0");

            GUI.Label(new Rect(Screen.width - (width + 50), 10, 25, 25), "5.0");
            GUI.Label(new Rect(Screen.width - (width + 25), 25, width, 25), string.Format("Tipping Angle = {0}", maxTip));
            maxTip = GUI.HorizontalSlider(new Rect(Screen.width - (width + 25), 5, width, 15), maxTip, 5, 45);
            GUI.Label(new Rect(Screen.width - 25, 10, 25, 25), "45.0");
        }
    }
}
