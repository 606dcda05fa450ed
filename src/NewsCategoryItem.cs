/*
 * A pooled row for one news category that shows whether the player is subscribed and toggles the
 * subscription on tap. Initialise stores the category, sets its title and chooses the add or
 * remove icon from the current subscription. onCheck reads the same status to decide between
 * unsubscribing and subscribing, changes the icons and sends the request without a callback.
 */
using UnityEngine;


public class NewsCategoryItem : PoolObject
{
    public UI_Button btnCheck;
    public UnityEngine.UI.Text txtName;

    public GameObject   objChecked;
    public GameObject   iconAdd;
    public GameObject   iconRemove;

    private AldaRex.PR_NewsCategory category;

    protected override void Started()
    {
        btnCheck.AddEventListener(gameObject, "onCheck", "onSelectionChanged");
    }

    public void Initialise( AldaRex.PR_NewsCategory  category )
    {
        // The checked mark is hidden first and then set from the subscription status below.
        objChecked.SetActive(false);
        this.category = category;
        txtName.text = AldaRex.PR_Utility.ParseString(category.title, "mm");

        bool bChecked = CheckStatus();
        if (bChecked)
        {
            iconAdd.gameObject.SetActive(false);
            iconRemove.gameObject.SetActive(true);

            objChecked.SetActive(true);
        }
        else
        {
            iconAdd.gameObject.SetActive(true);
            iconRemove.gameObject.SetActive(false);

            objChecked.SetActive(false);
        }
    }

    void    onCheck()
    {
        // The status is read before the request is sent. The call passes no callback, so the row
        // is not updated from the server's reply.
        if (CheckStatus())
        {
            iconAdd.gameObject.SetActive(false);
            iconRemove.gameObject.SetActive(true);
            objChecked.SetActive(false);
            AldaRex.PR_User.UnSubscribeNewsChannel(category.id, null);
        }
        else
        {
            iconAdd.gameObject.SetActive(true);
            iconRemove.gameObject.SetActive(false);
            objChecked.SetActive(true);
            AldaRex.PR_User.SubscribeNewsChannel(category.id, null);
        }

    }

    bool CheckStatus()
    {
        // The status is keyed by the category id stored in Initialise, so this must not run before
        // Initialise.
        return AldaRex.PR_User.bSubscribedToNews(category.id);
    }

}
