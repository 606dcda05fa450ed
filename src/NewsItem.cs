/*
 * A scroller cell for one news entry. Initialise stores the data, resets the icon and fills the
 * title, categories and image only when the data holds a news item. onMore sets the no-refresh
 * flag, hides the dashboard and opens the details box for the stored entry.
 */
using UnityEngine;


public class NewsItem : EnhancedScrollerCellViewItem
{
    public UI_Button btnMore;
    public UnityEngine.UI.Text txtName;
    public UnityEngine.UI.Text txtCategory;

    private AldaRex.PR_News news;

    protected override void Started()
    {
        btnMore.AddEventListener(gameObject, "onMore", "onSelectionChanged");

        imgIcon.AssignDefault(defaultAvater);
    }

    public override void Initialise(BaseEnhancedScrollerData    data)
    {
        this.myData = data;

        // The icon is reset to the default on every Initialise, before any image load, so a reused
        // cell starts from the default picture.
        imgIcon.AssignDefault(defaultAvater);
        
        if (data.news != null)
           AssignData(data.news);
    }

    protected override   void    AssignData<T>( T data)
    {
        // A value that is not a PR_News becomes null here. FillData then stores null and leaves
        // the texts unchanged.
        AldaRex.PR_News news = data as AldaRex.PR_News;
        FillData(news);
    }

    void FillData(AldaRex.PR_News news)
    {
        this.news = news;
        if (news != null)
        {
            txtName.text = news.title;
            txtCategory.text = news.strCategories;

            imgIcon.LoadImage(news.ImageSmall);
        }
    }

    void    onMore()
    {
        // The no-refresh flag is set before the dashboard is hidden.
        GlobalVariables.bDontRefresh = true;

        Box_Dashboard.Instance.Hide();
        Box_NewsDetails.instance.Show(news);
    }
}
