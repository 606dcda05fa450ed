/*
 * Fills a tournament information panel. Show(tournament) loads the banner image, with a default
 * sprite used as a placeholder, and sets the title and prize text from the "mm" entries. It then
 * sets the entry fee, the player count and a date line. The date line is a countdown to end_date
 * or a status label, chosen from the tournament's started, completed and fee fields.
 */
using System;
using Newtonsoft.Json.Linq;
using AldaRex;
using UnityEngine;
using UnityEngine.UI;
public class Box_TournamentInfo : HUDBox
{
    private static Box_TournamentInfo s_Instance = null;

    /// <summary>
    /// Returns the cached scene instance, finding it on first use. It is null, after a log line, if
    /// none exists.
    /// </summary>
    public static Box_TournamentInfo instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(Box_TournamentInfo)) as Box_TournamentInfo;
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
    public Sprite defaultImage;
    public UI_Image imgIcon;
    public FontSelector txtTitle;
    public FontSelector txtTitlePlayers;
    public FontSelector txtTitleEntryFees;
    public FontSelector txtTitleDate;
    public FontSelector txtPrize;
    public FontSelector txtPlayers;
    public FontSelector txtEntryFees;
    public FontSelector txtDate;


    protected override void Started()
    {
        base.Started();
    }

    public void Show(PR_Leaderboard tournament)
    {
        base.Show();
        string imgUrl = PR_Utility.ParseString(tournament.images, "banner_url_500",false);
        // The default sprite is assigned before the remote load starts, so the panel shows it
        // until the banner arrives.
        imgIcon.AssignDefault(defaultImage);
        imgIcon.LoadImage(imgUrl, false, null);
        txtTitle.SetText(PR_Utility.ParseString(tournament.name, "mm",false), false, ELanguage.None, false);
        txtPrize.SetText(PR_Utility.ParseString(tournament.description, "mm",false), false, ELanguage.None, false);

        txtTitleDate.SetText(Localisation.instance.GetText("ID_EndIn") + " :", true, ELanguage.None, false);
        txtTitlePlayers.SetText(Localisation.instance.GetText("ID_Players")+ " :", true, ELanguage.None, false);
        txtTitleEntryFees.SetText(Localisation.instance.GetText("ID_EntryFees")+ " :", true, ELanguage.None, false);

        // Only the first nonzero requirement is shown, checked in the order tickets, coins, gems.
        if (tournament.tickets_required > 0)
        {
            txtEntryFees.SetText(tournament.tickets_required + " ticket(s)", false, ELanguage.None, false);
        }
        else if (tournament.coins_required > 0)
        {

            txtEntryFees.SetText(string.Format(tournament.coins_required + " coins"), false, ELanguage.None, false);
        }
        else if (tournament.gems_required > 0)
        {

            txtEntryFees.SetText(string.Format(tournament.gems_required + " gems"), false, ELanguage.None, false);
        }
        else
        {

            txtEntryFees.SetText("ID_FreeEntry", true, ELanguage.None, false);
        }

        // A players_required of 0 is shown with "~" in place of a limit. For example, 12 players
        // gives "12/~".
        if (tournament.players_required == 0)
        {

            txtPlayers.SetText(string.Format("{0}/{1}", tournament.num_players, "~"), false, ELanguage.None, false);
        }
        else
        {

            txtPlayers.SetText(string.Format("{0}/{1}", tournament.num_players, tournament.players_required), false, ELanguage.None, false);
        }

        // The remaining time is measured from the current UTC clock, so end_date is compared as a
        // UTC time.
        TimeSpan timeRemaining = tournament.end_date - DateTime.UtcNow;

        string dateText = string.Empty;

        // Any positive remainder takes this branch. For example, 1 day 12 hours remaining gives
        // TotalDays 1.5, which shows as "1 days 12 hours".
        if(timeRemaining.TotalDays > 0)
        {

            dateText = string.Format("{0} days {1} hours", Mathf.FloorToInt((float)timeRemaining.TotalDays), timeRemaining.Hours);
        }
        else if(timeRemaining.TotalHours > 0)
        {

            dateText = string.Format("{0} hours {1} min", Mathf.FloorToInt((float)timeRemaining.TotalHours), timeRemaining.Minutes);
        }
        else
        {

            // Once end_date has passed, the remainder is negative and reaches this branch. For
            // example, 30.5 minutes past the end floors to "-31 minutes".
            dateText = string.Format("{0} minutes", Mathf.FloorToInt((float)timeRemaining.TotalMinutes));
        }

        // The checks run in this order: a started tournament always shows the countdown, even if
        // completed is also set. A tournament that is neither started nor completed shows the
        // countdown only when all three entry fees are zero.
        if (tournament.started)
        {

            txtDate.SetText(dateText, false, ELanguage.None, false);
        }
        else if(tournament.completed)
        {
            txtDate.SetText("ID_TournamentCompleted", true, ELanguage.None, false);

        }
        else if(tournament.tickets_required == 0 && tournament.coins_required == 0 && tournament.gems_required == 0)
        {

            txtDate.SetText(dateText, false, ELanguage.None, false);
        }
        else
        {

            // A paid tournament that is neither started nor completed shows the not-started label
            // instead of a countdown.
            txtDate.SetText("ID_NotStartedYet", true, ELanguage.None, false);

        }
    }

}
