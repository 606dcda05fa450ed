using UnityEngine;

/// <summary>
/// Makes the networked seat objects that PhotonNetwork.Instantiate asks for by prefab name (there are no
/// prefab files): "Avater" is a seat (PhotonView + Avater, with its cards), parented under the table.
/// Other names go to Resources, as PUN does without a pool.
/// </summary>
public class AvaterPrefabPool : IPunPrefabPool
{
	public const string AvaterPrefab = "Avater";
	public const int SeatCards = 5;

	public static void Register()
	{
		if (!(PhotonNetwork.PrefabPool is AvaterPrefabPool))
		{
			PhotonNetwork.PrefabPool = new AvaterPrefabPool();
		}
	}

	public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
	{
		if (prefabId != AvaterPrefab)
		{
			GameObject prefab = Resources.Load<GameObject>(prefabId);
			return prefab != null ? Object.Instantiate(prefab, position, rotation) : null;
		}

		GameObject go = new GameObject(AvaterPrefab);
		go.SetActive(false);
		go.AddComponent<PhotonView>();
		Avater avater = go.AddComponent<Avater>();
		if (avater.avaterCard != null)
		{
			// the seat's own cards belong to this seat (not to a blank seat made for the reference)
			if (avater.avaterCard.myAvater != null && avater.avaterCard.myAvater != avater && avater.avaterCard.myAvater.transform.IsChildOf(go.transform))
			{
				avater.avaterCard.myAvater.gameObject.SetActive(false);
				Object.Destroy(avater.avaterCard.myAvater.gameObject);
			}
			avater.avaterCard.myAvater = avater;
			// a seat holds five cards, the most that a game deals to one player
			for (int i = SeatCards; i < avater.avaterCard.cards.Length; i++)
			{
				Object.Destroy(avater.avaterCard.cards[i].gameObject);
			}
			System.Array.Resize(ref avater.avaterCard.cards, Mathf.Min(avater.avaterCard.cards.Length, SeatCards));
		}
		if (AvaterManager.instance != null && AvaterManager.instance.parentAvaters != null)
		{
			go.transform.SetParent(AvaterManager.instance.parentAvaters, false);
		}
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);
		return go;
	}

	public void Destroy(GameObject gameObject)
	{
		Object.Destroy(gameObject);
	}
}
