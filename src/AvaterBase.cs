/*
 * Photon-aware base for avatar behaviours; its overridable Started hook does nothing here.
 */
using UnityEngine;

public class AvaterBase : Photon.MonoBehaviour {

	protected virtual void Started()
	{

	}
}
