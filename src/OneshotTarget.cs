using UnityEngine;

/// <summary>
/// Time-trial target: the first hit sticks the star to it, and the target is removed shortly
/// after, which opens its spawn point again.
/// </summary>
public class OneshotTarget : BaseTarget
{
	// Seconds the target stays up with the star in it
	public float removeDelay = 0.5f;

	private bool hit;

	protected override void hitBy(Shuriken star)
	{
		if (hit)
			return;
		hit = true;
		base.hitBy(star);
		star.stickToTarget(gameObject);
		Destroy(gameObject, removeDelay);
	}
}
