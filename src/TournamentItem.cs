using UnityEngine;
using UnityEngine.UI;
using AldaRex;

/// <summary>
/// A tournament on the tournament menu's list: its title; switching it on (one of the list's toggle
/// group) selects it for the menu ("onTournamentSelected"), its info button shows Box_TournamentInfo.
/// </summary>
public class TournamentItem : MonoBehaviour
{
	public Toggle toggle;
	public FontSelector txtTitle;
	public UI_Button btnInfo;

	[System.NonSerialized]
	public PR_Tournament tournament;

	void Awake()
	{
		toggle.onValueChanged.AddListener(onToggle);
	}

	void Start()
	{
		btnInfo.AddEventListener(gameObject, "onInfo", "onSelectionChanged");
	}

	public void Initialise(PR_Tournament tournament, ToggleGroup toggleGroup)
	{
		this.tournament = tournament;
		toggle.SetIsOnWithoutNotify(false);
		toggle.group = toggleGroup;
		txtTitle.SetText(tournament.localised_title, false);
	}

	void onToggle(bool bOn)
	{
		if (bOn)
			Messenger<PR_Leaderboard>.Invoke("onTournamentSelected", tournament);
	}

	void onInfo()
	{
		Box_TournamentInfo.instance.Show(tournament);
	}

	public void DeSpawn()
	{
		toggle.group = null;
		SpawnManager.instance.DeSpawn(this);
	}
}
