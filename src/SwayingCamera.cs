using UnityEngine;

/// <summary>
/// Rotates the object towards random offsets from its start rotation, taking a random time for each
/// leg.
/// </summary>
public class SwayingCamera : MonoBehaviour
{
    // max Y rotation
    public float maxY = 30.0f;

    // max x rotation
    public float maxX = 5.0f;

    // min x rotation
    public float minX = -5.0f;

    // min Y rotation
    public float minY = 0.0f;

    // min duration for a sway
    public float minSwayDuration = 3f;

    // max duration for a sway
    public float maxSwayDuration = 5f;

    // Should camera sway
    public bool paused = false;

    private Vector3 initialRotationAngles; // Initial rotation
    private Quaternion lastRotation;       // Start point
    private Quaternion nextRotation;       // End point
    private float duration;                 // Time between points
    private float progress;                // How far we have gotten between points

    // Use this for initialization
    public void Start()
    {
        // store the initial rotation
        initialRotationAngles = transform.localRotation.eulerAngles;
        // Choose initializing location
        pickNewSwayPoint();
    }

    // Update is called once per frame
    public void Update()
    {
        // Do nothing if paused
        if (paused) return;

        //Check to see if we have reached the next sway point
        if (progress >= duration)
        {
            // On the frame a leg ends a new leg is picked without rotating, so each new leg starts
            // from exactly the last end point.
            pickNewSwayPoint();
        }
        else
        {
            // Keep track of where we are on our way to the next point
            progress += Time.deltaTime;
            // Interpolate rotation from last to next point based on progress in time
            transform.localRotation = Quaternion.Slerp(lastRotation, nextRotation, progress / duration);
        }
    }

    private void pickNewSwayPoint()
    {
        // Update last point to be the current, related to current progress
        lastRotation = transform.localRotation;
        // Generate random shift on x axis
        float nextX = Random.Range(minX, maxX);
        // Generate random shift on y axis
        float nextY = Random.Range(minY, maxY);

        //Add the random angle ontop of the initial coords
        nextRotation = Quaternion.Euler (new Vector3(
            initialRotationAngles.x + nextX, 
            initialRotationAngles.y + nextY, 
            0));
        // reset progress
        progress = 0;
        // Generate random length of time to the next point
        duration = Random.Range(minSwayDuration, maxSwayDuration);
    }
}
