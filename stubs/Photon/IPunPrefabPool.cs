// Replacement of Photon's client library (PUN): IPunPrefabPool, PUN's hook that makes the object for a prefab
// name when PhotonNetwork.Instantiate runs (there are no prefab files here; without a pool the prefab is
// Resources.Load<GameObject>(name)).
using UnityEngine;

public interface IPunPrefabPool
{
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

	void Destroy(GameObject gameObject);
}
