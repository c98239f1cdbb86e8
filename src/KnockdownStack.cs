using UnityEngine;

/// <summary>
/// A stack of pieces to knock down; it stands while any piece is still at or above the ground.
/// </summary>
public class KnockdownStack : MonoBehaviour
{
	private BaseTarget[] pieces = new BaseTarget[0];
	private float groundY;

	public void Init(KnockdownMode mode, float groundY, float hitValue)
	{
		this.groundY = groundY;
		pieces = GetComponentsInChildren<BaseTarget>();
		foreach (BaseTarget piece in pieces)
		{
			piece.hitValue = hitValue;
			piece.registerObserver(mode);
		}
	}

	public bool isStanding()
	{
		foreach (BaseTarget piece in pieces)
		{
			if (piece != null && piece.transform.position.y >= groundY)
				return true;
		}
		return false;
	}

	// A piece that has fallen below the ground is no longer part of the stack.
	public bool isInMotion()
	{
		foreach (BaseTarget piece in pieces)
		{
			if (piece != null && piece.transform.position.y >= groundY && piece.rigidbody.velocity.magnitude > 0.01f)
				return true;
		}
		return false;
	}

	public void cleanup()
	{
		Destroy(gameObject);
	}
}
