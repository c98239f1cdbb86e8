using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Camera))]
public class CameraMotion : MonoBehaviour {
	public GameObject dest;					// Where the camera moves to

	private float countdown;				// Time left before the move starts

	public void Start() {
		countdown = 3f;
	}

	public void Update() {
		// Runs only until the countdown first drops below zero, so the transition coroutine is
		// started exactly once.
		if (countdown >= 0f) {
			countdown -= Time.deltaTime;
			if (countdown < 0f) {
				StartCoroutine(Transition(dest.transform, 3f));
			}
		}
	}

	// Swings the camera around the midpoint between its start and the destination,
	// blending its rotation towards the destination's over the given duration.
	public IEnumerator Transition(Transform destination, float duration) {
		float timeLeft = duration;
		float t = 0f;
		Vector3 startPos = transform.position;
		Quaternion startRot = transform.rotation;
		// The camera pivots around the midpoint; lerping the offsets from it and adding it back
		// gives the same straight path as lerping the positions directly.
		Vector3 center = (startPos + destination.position) * 0.5f;
		Vector3 startRelCenter = startPos - center;
		Vector3 endRelCenter = destination.position - center;

		while (timeLeft > 0f) {
			timeLeft -= Time.deltaTime;
			// t runs from 0 towards 1; the last frame can push it past 1, and Vector3.Lerp and
			// Quaternion.Lerp clamp it, so the camera lands on the destination.
			t = (duration - timeLeft) / duration;
			transform.position = Vector3.Lerp(startRelCenter, endRelCenter, t);
			transform.position += center;
			transform.rotation = Quaternion.Lerp(startRot, destination.rotation, t);
			yield return 0;
		}
	}
}
