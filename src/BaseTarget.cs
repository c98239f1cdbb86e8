using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Something a star can hit. A star that collides with it counts the hit, then every registered
/// observer is told, with the star or null when the star could no longer hit.
/// </summary>
[RequireComponent (typeof(Collider))]
public class BaseTarget : MonoBehaviour
{
	// Whether hits on this target can chain into a combo
	public bool allowCombo = true;
	// Points for hitting this target
	public float hitValue = 100f;

	private List<TargetObserver> observers = new List<TargetObserver>();

	public void registerObserver(TargetObserver observer)
	{
		if (!observers.Contains(observer))
			observers.Add(observer);
	}

	public void OnCollisionEnter(Collision collision)
	{
		Shuriken star = collision.gameObject.GetComponent<Shuriken>();
		if (star != null)
			hitBy(star);
	}

	protected virtual void hitBy(Shuriken star)
	{
		Shuriken activeStar = star.isActive() ? star : null;
		star.hitTarget();
		foreach (TargetObserver observer in observers.ToArray())
			observer.targetHit(this, hitValue, activeStar);
	}
}
