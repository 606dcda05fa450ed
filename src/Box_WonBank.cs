/*
 * Announces that a player won the bank, with the coin or gem icon chosen by the global currency
 * flag. The message differs when the winner is the local player, and the amount is formatted as
 * banker currency. The box hides itself five seconds later.
 */
using UnityEngine;

public class Box_WonBank : HUDBox 
{
	public GameObject objCoins;
	public GameObject objGems;
	public UnityEngine.UI.Text txtNewDealer;
	public UnityEngine.UI.Text txtAmount;

	static Box_WonBank s_Instance = null;
	public static Box_WonBank instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType(typeof(Box_WonBank)) as Box_WonBank;
				if (Box_WonBank.s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public void Show (PhotonPlayer winner, int bankMoney)
	{
		Show ();

		objCoins.SetActive (false);
		objGems.SetActive (false);

		if (GlobalVariables.bIsCoins) {
			objCoins.SetActive (true);
		} else {
			objGems.SetActive (true);
		}

		if (winner.UserId == PhotonNetwork.player.UserId) {
			txtNewDealer.text = "You just won the bank.";
		} else {
			txtNewDealer.text = winner.NickName + " just won the bank!";
		}
			
		txtAmount.text = MyUtility.GetBankerCurrency (bankMoney);
		Debug.Log (txtNewDealer.text + " " + bankMoney);
		Invoke ("Hide", 5);
	}
}
