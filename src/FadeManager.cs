/*
 * Sets a full-screen image's alpha at once, opaque for FadeOut and clear for FadeIn, with no
 * animation; instance finds the scene's manager or makes a persistent one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The black screen laid over a scene change: FadeOut darkens, FadeIn clears.
/// </summary>
public class FadeManager : MonoBehaviour
{
	private static FadeManager s_Instance = null;

	public static FadeManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(FadeManager)) as FadeManager;
				if (s_Instance == null)
				{
					// A manager made here has no imgFade, so its fades change nothing until one is
					// assigned.
					s_Instance = new GameObject("FadeManager").AddComponent<FadeManager>();
					DontDestroyOnLoad(s_Instance.gameObject);
				}
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public Image imgFade;

	public void FadeIn()
	{
		SetAlpha(0f);
	}

	public void FadeOut()
	{
		SetAlpha(1f);
	}

	void SetAlpha(float alpha)
	{
		if (imgFade != null)
		{
			Color color = imgFade.color;
			color.a = alpha;
			imgFade.color = color;
		}
	}
}
