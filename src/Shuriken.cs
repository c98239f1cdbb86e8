using UnityEngine;

// Things that belong to a star in a transform
[RequireComponent (typeof(Rigidbody))]
[RequireComponent (typeof(AudioSource))]
public class Shuriken : MonoBehaviour 
{
	// Transform that holds all of the actual model stuff
	public Transform subObject;
	// If we want this star to play sounds on throw (or enable/disable the clip at all),
	// since stars may not have sounds
	public bool playSoundOnThrow = true;
    // Mark true if sounds should be played at random
    public bool playRandom = true;
    // Sounds to play if there are any
    public AudioClip[] soundEffects;

	// Piece is launched
	private bool inflight;
	// Piece has nothing to do with inflight, penny market :P
	private bool flightFinished;
	// Piece can hit stuff
	private bool canHit;
	// Time since launch (or scored a hit)
	private float timePassed;
	// Should the star slant while flying via device tilt
	private bool tippy;
	// Number of targets hit (negatives don't count)
	private int hitCount;
	// The slant of the star while it's flying
	private float maxTip;
	/// <summary>
	/// Horizontal reach of the flick used to scale the slant; it must be nonzero before Fling
	/// divides by it.
	/// </summary>
	private float maxDirX;
	// What order this star is relative to the others in play
	private int sequence;

	// Accessors
	public int Sequence { get { return sequence; } }
	public int HitCount { get { return hitCount; } }

	/// <summary>
	/// Tell the input manager if this star is launched
	/// </summary>
	/// <returns><c>true</c>, if the star is launched, <c>false</c> if the star is at rest</returns>
	public bool InFlight()
	{
		return inflight;
	}

	/// <summary>
	/// Determines whether this instance is active the specified i.e can it hit a pot?
	/// </summary>
	/// <returns><c>true</c> if this instance is active; otherwise, <c>false</c>.</returns>
	public bool isActive() 
	{ 
		return canHit; 
	}

	/// <summary>
	/// Disables hitting
	/// </summary>
	public void disable()
	{
		canHit = false;
	}
		
	/// <summary>
	/// Allow star to actually hit a target because most of this shtuff is done in update()
	/// </summary>
	public void Start()
	{
		canHit = true;
		tippy = false;
		subObject.parent = transform;
		// Gravity stays off until the star is flung, so it hangs at the spawn point until thrown.
		rigidbody.useGravity = false;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;

		inflight = false;
		flightFinished = false;
	}

	/// <summary>
	/// Initilize This, set params.
	/// </summary>
	/// <param name="maxDirX">Maximum dir x (750).</param>
	/// <param name="sequence">Hit count and possibly other stuff. This is all in the stateManager...just sayin...</param>
	public void Init(float maxDirX, int sequence)
	{
		this.maxDirX = maxDirX;
		this.sequence = sequence;
		timePassed = 0.0f;
	}	

	/// <summary>
	/// Star's Update, because Unity3D says so.  This is where it gets fun (wheeeeeeeeee) (owwwwwwwwww)
	/// </summary>
	public void FixedUpdate() 
	{		
		// Read the device attitude for Y
		float yAcceleration = Input.acceleration.y;
		// If the star is in flight, do a rollover and a rotation
		if( inflight )
		{
			// Manually spin the star while it's in flight on a 2-sided spin behavior
			Vector3 rotateAmount = Vector3.forward * Time.deltaTime * rigidbody.mass * rigidbody.velocity.magnitude * GameSettings.Instance.spinMultiplier;
			subObject.Rotate(rotateAmount);

			// Creative upgrade idea: nose dive the pieces if you don't tilt the right way
			if(tippy)
			{
				// Tilt-steered flight: device Y tilt sets the roll and pushes the star sideways
				// each physics step.
				transform.eulerAngles = new Vector3(0.0f, 0.0f, yAcceleration * maxTip);
				rigidbody.velocity = rigidbody.velocity + new Vector3(yAcceleration * -maxTip, 0.0f, 0.0f);
			}
			// Calculate slant based on horizontal throw distance (o.O)
			else
			{
				float angle = transform.eulerAngles.z;
				// (these angles are all weird) lets convert
				if (maxTip < 0.0f)
				{
					// Euler z is reported as 0 to 360, so a leftward tip is moved into the
					// negative range to compare magnitudes.
					if(transform.eulerAngles.z > 0) {
						angle = transform.eulerAngles.z - 360.0f;
					}
				}
				// So lets update the angle until we reach it (technically if it's climbing upwards)
				if (Mathf.Abs(angle) < Mathf.Abs(maxTip)) 
				{
					// Which way should we slant?
					float change = maxTip * Time.deltaTime / 0.5f;
					transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + change);
				}
			}
		}
		// updating the star status a little outside of flight behavior
		else if (flightFinished)
		{
			// Only a star that has stuck to a target ages; a star still in flight is removed only
			// by falling below y -10.
			timePassed += Time.fixedDeltaTime;
		}
		// Destroy the object when it's in flight too long
		if (timePassed > 5.0f || rigidbody.position.y < -10.0f) 
		{
			timePassed = 0.0f;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Fling this star at a target.  Physics simulation engaged at this point.
	/// </summary>
	/// <param name="dir">Direction of the Fling, always straight initially.</param>
	public void Fling(Vector3 dir) 
	{		
		inflight = true;
		// Slant is proportional to how far to the side the flick went, opposite in sign to dir.x;
		// a flick at the full maxDirX tips by the full GameSettings maxTip.
		maxTip = -GameSettings.Instance.maxTip * dir.x / maxDirX;
		rigidbody.velocity = dir;
	
		rigidbody.useGravity = true;
		
		PlaySound();
	}

	/// <summary>
	/// Plays the star sound (if configured, randomly, maybe)
	/// </summary>
	public void PlaySound() 
	{
		if (playSoundOnThrow && soundEffects.Length > 0 && !GameStateManager.Instance.isMuted)
		{
			// Play a random sound
			if (playRandom)
			{
				int soundIndex = UnityEngine.Random.Range(0, soundEffects.Length);
				audio.PlayOneShot(soundEffects[soundIndex]);
			}
			// Play ALL the sounds
			else
			{
				foreach(AudioClip audioClip in soundEffects) 
				{
					audio.PlayOneShot(audioClip);
				}
			}
		}
	}

	/// <summary>
	/// Count a hit made by this star
	/// </summary>
	public void hitTarget()
	{
		if (!canHit)
		{
			return;
		}
		hitCount++;
		// Destroy extra shurikens to avoid star spam!
		if (hitCount > 1 && hitCount > 3)
		{
            Destroy(gameObject);
		}
	}

	/// <summary>
	/// Adher this star to a pot so it can't fall off
	/// </summary>
	/// <param name="target">Target such as a spinboard or oneshot</param>
	public void stickToTarget(GameObject target) 
	{
		if (!canHit)
		{
			return;
		}
		// Once stuck, the star can no longer hit or stick again, so each star sticks at most once.
		canHit = false;
		inflight = false;
		flightFinished = true;
		transform.parent = target.transform;

		// starts rolling when dragged by a target
		rigidbody.freezeRotation = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.useGravity = false;
		// Kinematic and parented, so the star moves with the target instead of being simulated.
		rigidbody.isKinematic = true;

		// remove the visual component (tail and such) so it's not jarring
		foreach (Transform child in subObject) 
		{
			Destroy(child.gameObject);
		}
	}
}
