/*
 * Shows one news item in detail: title, categories, description, date, author and a large image,
 * with a button that opens the item's original link. Show fills the texts and starts the
 * UpdateContentSize coroutine, which lets the layout resize the content and then slides it into
 * place with LeanTween through onValueUpdate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AldaRex;

public class Box_NewsDetails : HUDBox 
{
    public Sprite avaterIcon;

    public UI_Image imgIcon;
    public Text txtTitle;
    public Text txtDescription;
    public Text txtDate;
    public Text txtAuthor;
    public Text txtCategory;
    public UI_Button btnReadOnOriginalSite;

    public RectTransform contents;
    public ContentSizeFitter contentSizeFitter;

    private PR_News m_newsModel;

    private static Box_NewsDetails _instance = null;

    public static Box_NewsDetails instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(Box_NewsDetails)) as Box_NewsDetails;
                if (_instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return _instance;
        }
    }
    void OnApplicationQuit()
    {
        _instance = null;
    }

    protected override void Started()
    {
        base.Started();
        btnReadOnOriginalSite.AddEventListener(this.gameObject, "onReadOnOriginalSite", "onSelectionChanged");
    }

    /// <summary>
    /// Going back reopens the dashboard.
    /// </summary>
    protected override void onBack()
    {
        base.onBack();
        Box_Dashboard.instance.Show();
    }

    public void Show(PR_News newsModel)
    {
        base.Show();
        m_newsModel = newsModel;
        
        txtTitle.text = newsModel.title;
        txtCategory.text = newsModel.strCategories;
        txtDescription.text = newsModel.description;
        // ToShortDateString formats the date with the current culture.
        txtDate.text = newsModel.posted_at.ToShortDateString();

        txtAuthor.text = "posted by :" + PR_Utility.ParseString(PR_Utility.ParseHashtable(newsModel.author,"title"),"mm",false);

        // The placeholder sprite's texture shows until LoadImage replaces it.
        imgIcon.imgIcon.texture = avaterIcon.texture;
        imgIcon.LoadImage(newsModel.ImageLarge, false, null);

        StartCoroutine(UpdateContentSize());
    }

    /// <summary>
    /// Waits for the frame to end, then turns the ContentSizeFitter off and on with 0.1 s gaps so
    /// it recomputes the size from the new texts; only then is the height read. A content height of
    /// 800 moves the target y to -400, reached over 0.5 s.
    /// </summary>
    IEnumerator UpdateContentSize()
    {
        yield return new WaitForEndOfFrame();
        
        contentSizeFitter.enabled = false;

        yield return new WaitForSeconds(0.1f);

        contentSizeFitter.enabled = true;

        yield return new WaitForSeconds(0.1f);

        Vector3 vPos = contents.anchoredPosition3D;
        vPos.y = -contents.rect.height * 0.5f;

        LeanTween.value(this.gameObject, onValueUpdate, contents.anchoredPosition3D, vPos, 0.5f)
            .setEase(LeanTweenType.easeOutQuart);
    }

    void onReadOnOriginalSite()
    {
        Application.OpenURL(m_newsModel.original_link);
    }

    void onValueUpdate(Vector3 values)
    {
        // Ignores tween updates once the content transform has been destroyed.
        if (contents == null)
            return;

        contents.anchoredPosition3D = values;
    }
}
