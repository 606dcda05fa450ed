using System.Collections;
using UnityEngine;

/// <summary>
/// A list item that SpawnManager hands out and takes back: DeSpawn switches it off and returns it to
/// the spawn manager's pool, from where the next spawn of its kind takes it again (Started runs only
/// the first time).
/// </summary>
public class PoolObject : MonoBehaviour
{
	void Start()
	{
		Started();
	}

	protected virtual void Started()
	{
	}

	public void DeSpawn()
	{
		SpawnManager.instance.DeSpawn(this);
	}

	public IEnumerator DeSpawn(float delay)
	{
		yield return new WaitForSeconds(delay);
		DeSpawn();
	}
}
