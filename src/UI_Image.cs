using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A picture of the game's UI framework (avatar, badge, news image): AssignDefault shows a sprite
/// that ships with the game and LoadImage replaces it with a picture downloaded from an address (or a
/// Facebook user's picture, by id). Only pictures on this machine's servers (127.0.0.1) are fetched;
/// any other keeps the default picture.
/// </summary>
public class UI_Image : MonoBehaviour
{
	public RawImage imgIcon;

	public void AssignDefault(Sprite sprite)
	{
		imgIcon.texture = sprite == null ? null : sprite.texture;
	}

	public void LoadImage(string url, bool bFacebookID = false, Action<Texture2D> onLoaded = null)
	{
		if (bFacebookID || string.IsNullOrEmpty(url) || !url.StartsWith("http://127.0.0.1"))
			return;
		StartCoroutine(LoadImageBehaviour(url, onLoaded));
	}

	IEnumerator LoadImageBehaviour(string url, Action<Texture2D> onLoaded)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			yield break;
		imgIcon.texture = www.texture;
		if (onLoaded != null)
			onLoaded(www.texture);
	}
}
