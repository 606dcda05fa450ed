using UnityEngine;
using AldaRex;

/// <summary>
/// One day on the monthly login bonus calendar: the day and its bonus.
/// </summary>
public class DailyLoginItem : MonoBehaviour
{
	public FontSelector txtDay;
	public FontSelector txtBonus;

	[System.NonSerialized]
	public PR_DailyLogin dailyLogin;

	public void Initialise(GameObject listener, PR_DailyLogin dailyLogin)
	{
		this.dailyLogin = dailyLogin;
		txtDay.SetText((dailyLogin.day_index + 1).ToString(), false);
		if (dailyLogin.bonus_type == "car" || dailyLogin.bonus_type == "house")
			txtBonus.SetText(dailyLogin.bonus_type, false);
		else
			txtBonus.SetText(dailyLogin.bonus_credits + " " + dailyLogin.bonus_type, false);
	}
}
