using UnityEngine;

/// <summary>
/// A place where the scene's game mode can put up a target; it is open while it holds no live
/// target.
/// </summary>
public class TargetSpawnPoint : MonoBehaviour
{
	private GameMode mode;
	private BaseTarget target;

	public void Awake()
	{
		mode = FindObjectOfType(typeof(GameMode)) as GameMode;
		mode.registerTargetSpawnPoint(this);
	}

	public bool isOpen()
	{
		return target == null;
	}

	public void spawnTarget()
	{
		BaseTarget[] prefabs = mode.getTargetPrefabList();
		BaseTarget prefab = prefabs[Random.Range(0, prefabs.Length)];
		target = (BaseTarget)Instantiate(prefab, transform.position, transform.rotation);
		target.registerObserver(mode);
	}

	public void destroyTarget()
	{
		if (target != null)
			Destroy(target.gameObject);
		target = null;
	}
}
