/*
 * Pops up a win amount and hides itself 2.5 seconds after each Show through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class Box_SlotWinner : HUDBox
{
	public Text txtWinAmount;

	#region " Singleton "

	private static Box_SlotWinner s_Instance = null;
	public static Box_SlotWinner instance
	{
		get
		{
			// lazy initialization
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_SlotWinner)) as Box_SlotWinner;

				if (s_Instance == null)
				{
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}

			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	#endregion

	public void Show(int winningAmount)
	{
		base.Show();
		
		// The amount is shown as a plain integer, not in the short currency form.
		txtWinAmount.text = winningAmount.ToString();
		Invoke("Hide", 2.5f);
	}

	public override void Hide()
	{
		base.Hide();
	}
}
