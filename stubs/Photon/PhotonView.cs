// Replacement of Photon's client library (PUN): PhotonView, the network identity of a GameObject. Its RPC calls
// the [PunRPC] methods of the GameObject's components on the target clients. Views are matched by viewID: an
// instantiated view gets owner * 1000 + n from its creator; a scene view gets a number from a fixed rule (the
// type of the first Photon.MonoBehaviour on its object and how many live objects of that type were made before
// it, or for a bare view its object's name and rank), so the same scene object has the same id on every client.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	private const int SceneIdBase = 1000000000;

	internal static readonly List<PhotonView> s_AllViews = new List<PhotonView>();
	internal static readonly Dictionary<int, PhotonView> s_ById = new Dictionary<int, PhotonView>();

	private int viewIdField;
	public int ownerId;
	public int group;
	public int prefix = -1;
	public object[] instantiationData;
	internal bool instantiated;
	internal int creatorActorNr;

	public PhotonView()
	{
		s_AllViews.Add(this);
	}

	public int viewID
	{
		get
		{
			EnsureId();
			return viewIdField;
		}
		set
		{
			Register(value);
		}
	}

	public int ViewID { get { return viewID; } set { viewID = value; } }

	public int CreatorActorNr { get { return creatorActorNr; } }
	public bool isSceneView { get { return creatorActorNr == 0; } }
	public bool IsSceneView { get { return isSceneView; } }

	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
	public PhotonPlayer Owner { get { return owner; } }
	public int OwnerActorNr { get { return ownerId; } }

	public bool isOwnerActive { get { return ownerId != 0 && PhotonPlayer.Find(ownerId) != null; } }

	// Mine when this client owns it, or when it is the master client's to run (scene view, or owner gone).
	public bool isMine
	{
		get
		{
			PhotonPlayer local = PhotonNetwork.player;
			return (ownerId != 0 && ownerId == local.ID) || (!isOwnerActive && PhotonNetwork.isMasterClient);
		}
	}

	public bool IsMine { get { return isMine; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}

	public static PhotonView Get(Component component)
	{
		return component == null ? null : Get(component.gameObject);
	}

	// The view of this GameObject; one is added (as a scene view) if it has none.
	public static PhotonView Get(GameObject gameObj)
	{
		if (gameObj == null)
			return null;
		PhotonView view = gameObj.GetComponent<PhotonView>();
		if (view == null)
			view = gameObj.AddComponent<PhotonView>();
		return view;
	}

	public static PhotonView Find(int viewID)
	{
		return PhotonNetwork.FindView(viewID);
	}

	internal void SetInstantiated(int id, int owner, object[] data)
	{
		instantiated = true;
		ownerId = owner;
		creatorActorNr = owner;
		instantiationData = data;
		Register(id);
	}

	private void Register(int id)
	{
		PhotonView other;
		if (viewIdField != 0 && s_ById.TryGetValue(viewIdField, out other) && (object)other == this)
			s_ById.Remove(viewIdField);
		viewIdField = id;
		if (id != 0)
			s_ById[id] = this;
	}

	internal static PhotonView Registered(int id)
	{
		PhotonView view;
		if (s_ById.TryGetValue(id, out view))
		{
			if (view != null)
				return view;
			s_ById.Remove(id);
		}
		return null;
	}

	internal void EnsureId()
	{
		if (viewIdField != 0 || instantiated || this == null || gameObject == null)
			return;
		string key = SceneKey();
		uint hash = 2166136261;
		foreach (char c in key)
		{
			hash ^= c;
			hash *= 16777619;
		}
		int id = SceneIdBase + (int)(hash % SceneIdBase);
		while (Registered(id) != null && Registered(id) != this)
			id = id + 1 >= int.MaxValue ? SceneIdBase : id + 1;
		Register(id);
	}

	private string SceneKey()
	{
		Photon.MonoBehaviour first = null;
		foreach (Photon.MonoBehaviour c in gameObject.GetComponents<Photon.MonoBehaviour>())
		{
			if (!(c is PhotonView))
			{
				first = c;
				break;
			}
		}
		int rank = 0;
		if (first != null)
		{
			Type type = first.GetType();
			Photon.MonoBehaviour.s_Created.RemoveAll(x => x == null);
			foreach (Photon.MonoBehaviour x in Photon.MonoBehaviour.s_Created)
				if (x.GetType() == type && x.creationIndex < first.creationIndex && x != null)
					rank++;
			return type.FullName + "#" + rank;
		}
		string objectName = gameObject.name;
		s_AllViews.RemoveAll(x => x == null);
		foreach (PhotonView x in s_AllViews)
			if (x.creationIndex < creationIndex && x != null && x.gameObject != null && x.gameObject.name == objectName && !x.instantiated)
				rank++;
		return "PhotonView:" + objectName + "#" + rank;
	}
}
