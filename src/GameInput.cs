/*
 * Turns one press and release into a shuriken throw on the game mode given to Init, using touch on
 * Android and iOS and the left mouse button elsewhere. A press counts only near the bottom of the
 * screen. Its time is kept and passed with the release point to FlingShuriken.
 */
using UnityEngine;

public class GameInput : MonoBehaviour
{
	private float startTime;
	private bool touchStarted;
	private Vector3 hitPoint;
	private GameMode currentMode;
	private Transform hitPlane;
	private bool initialized;
	private Quaternion defaultRotation;
	
	public void Init(GameMode currentMode, Transform hitPlane, float multiplier)
	{
		this.currentMode = currentMode;
		this.hitPlane = hitPlane;
		this.initialized = true;
	}

	// Update is called once per frame
	public void Update ()
	{
		if (!initialized) return;
		// Input is ignored while the mode has no current star or is inactive. A press already
		// started stays pending until a later release.
		if (currentMode.getCurrentStar() == null || !currentMode.isActive())
			return;
		
		// Mobile/Android/iOS specific input handling.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
		 	if (Input.touches.Length < 1) return;
			
			Touch t = Input.touches[Input.touches.Length-1];
			Vector3 vec = new Vector3(t.position.x, t.position.y, hitPlane.position.z);
			
            // Initial tap
            if (!touchStarted && (t.phase == TouchPhase.Began || t.phase == TouchPhase.Stationary)) {
                StartTouch(vec);
            }
            else if (touchStarted && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)) {
                currentMode.FlingShuriken(vec, startTime);
                touchStarted = false;
            }
		}
		else {
			if (Input.GetMouseButtonDown(0)) {
                StartTouch(Input.mousePosition);
			}
			else if (touchStarted && Input.GetMouseButtonUp(0)) {
                currentMode.FlingShuriken(new Vector3(Input.mousePosition.x, Input.mousePosition.y, hitPlane.position.z), startTime);
                touchStarted = false;
			}
		}
		
	}
	
	public void StartTouch(Vector3 touchPos) {
        // Screen y runs up from the bottom. On a 1000-pixel-high screen, a press at y 250 (0.25)
        // starts a throw and one at y 400 (0.4) is ignored.
        if ((touchPos.y / Screen.height) < 0.3f) {
			this.startTime = Time.time;
            this.touchStarted = true;
        }
	}
}
