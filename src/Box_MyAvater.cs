using UnityEngine;

/// <summary>
/// The player's own seat at a table (avatar, bet, timer, chat bubble). Off the tables it is hidden:
/// the main menu hides it when it comes up.
/// </summary>
public class Box_MyAvater : HUDBox
{
	private static Box_MyAvater s_Instance = null;

	public static Box_MyAvater instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_MyAvater)) as Box_MyAvater;
				if (s_Instance == null)
					Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	// the seat of the local player on the table (the Avater this box stands for); its cards are made
	// when the player sits
	[System.NonSerialized]
	public AvaterCard avaterCard;
	public RectTransform chipSpawnPoint;
	public FontSelector txtName, txtMoney, txtBetMoney, txtChat, txtFinalScores;
	public AnimatedObject objDealer, objFolded, objBetMoney, objWon, objLost, objDraw, obj2X, obj3X, obj5X, objAuto, objChat, objFinalScores;
	public UI_ProgressBar timerBar;

	protected Avater myAvater;
	protected float timerDuration, timerStart = -1f;

	public void Show(Avater avater)
	{
		myAvater = avater;
		if (avaterCard == null)
		{
			GameObject go = new GameObject("MyAvaterCard");
			go.SetActive(false);
			avaterCard = go.AddComponent<AvaterCard>();
			if (avaterCard.myAvater != null && avaterCard.myAvater.transform.IsChildOf(go.transform))
			{
				avaterCard.myAvater.gameObject.SetActive(false);
				Destroy(avaterCard.myAvater.gameObject);
			}
			go.transform.SetParent(transform, false);
		}
		avaterCard.myAvater = avater;
		avaterCard.gameObject.SetActive(true);
		Show();
		if (txtName != null && avater.myPlayer != null)
			txtName.SetText(avater.myPlayer.NickName);
		if (txtMoney != null)
			txtMoney.SetText(MyUtility.toShortCurrency(PlayerUtility.GetPlayerCreditsLeft()));
		Debug.Log("My seat: slot " + PhotonUtility.GetPlayerProperties<int>(PhotonNetwork.player, PhotonEnums.Player.SlotIndex));
	}

	/// <summary>
	/// The local player bets amount this round (the bet window, or -1 for no bet), at most its credits:
	/// the bet leaves the credits now and the round's result brings back what it wins.
	/// </summary>
	public void onPlaceBet(int amount)
	{
		StopTimer();
		// no more than the player has
		amount = Mathf.Min(amount, PlayerUtility.GetPlayerCreditsLeft());
		if (amount > 0)
		{
			PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.CurBetMoney, amount);
			PlayerUtility.AddCredits(-amount, GlobalVariables.gameType.ToString(), "bet", callbackUpdateCredits);
			if (myAvater != null)
				myAvater.ShowBetMoney(amount);
		}
		Debug.Log("Bet placed : " + amount);
		PhotonCardgameManager.instance.PlayerBetPlaced(PhotonNetwork.player, amount);
	}

	int callbackUpdateCredits(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Credits now: " + PlayerUtility.GetPlayerCreditsLeft());
			PhotonUtility.SetPlayerProperties(PhotonNetwork.player, PhotonEnums.Player.Money, (long)PlayerUtility.GetPlayerCreditsLeft());
			AvaterManager.instance.UpdatePlayerInfo();
		}
		return 0;
	}

	public void StartTimer(float duration, bool bBet = false)
	{
		timerDuration = duration;
		timerStart = Time.time;
		if (timerBar != null)
			timerBar.SetAmount(1f);
	}

	public void StopTimer()
	{
		timerStart = -1f;
		if (timerBar != null)
			timerBar.SetAmount(0f);
	}

	void LateUpdate()
	{
		if (timerStart >= 0f && timerBar != null && timerDuration > 0f)
			timerBar.SetAmount(Mathf.Clamp01(1f - (Time.time - timerStart) / timerDuration));
	}

	public void ApplyDealer(bool bDealer)
	{
		if (objDealer == null)
			return;
		if (bDealer)
			objDealer.Show();
		else
			objDealer.Hide();
	}

	public void SetBetMoney(int money)
	{
		if (txtBetMoney != null)
			txtBetMoney.SetText(MyUtility.toShortCurrency(money));
		if (objBetMoney != null)
			objBetMoney.Show();
	}

	public void HideBetMoney()
	{
		if (objBetMoney != null)
			objBetMoney.Hide();
	}

	public void ShowFolded() { if (objFolded != null) objFolded.Show(); }
	public void HideFolded() { if (objFolded != null) objFolded.Hide(); }
	public void ShowWon() { Debug.Log("Won"); if (objWon != null) objWon.ScaleAndHide(4f); }
	public void ShowLost() { Debug.Log("Lost"); if (objLost != null) objLost.ScaleAndHide(4f); }
	public void ShowDraw() { Debug.Log("Draw"); if (objDraw != null) objDraw.ScaleAndHide(4f); }
	public void Show2X() { if (obj2X != null) obj2X.ScaleAndHide(4f); }
	public void Show3X() { if (obj3X != null) obj3X.ScaleAndHide(4f); }
	public void Show5X() { if (obj5X != null) obj5X.ScaleAndHide(4f); }
	public void ShowAuto() { if (objAuto != null) objAuto.ScaleAndHide(4f); }

	public void ShowEmoji(int type)
	{
		Debug.Log("Emoji : " + (Emoji)type);
	}

	public void ShowChatMessage(string message, string sticker_id, string sticker_url)
	{
		if (txtChat != null)
			txtChat.SetText(message);
		if (objChat != null)
			objChat.ScaleAndHide(4f);
	}

	public void ShowFinalScores(string strFinalScores)
	{
		if (txtFinalScores != null)
			txtFinalScores.SetText(strFinalScores);
		if (objFinalScores != null)
			objFinalScores.ScaleAndHide(4f);
	}
}
