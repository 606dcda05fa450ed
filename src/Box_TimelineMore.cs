/*
 * A single scene-wide pop-up offering edit and delete for one of the player's posts, placed beside
 * the item that opened it. Show clamps the requested position and stores the post. onEdit hides
 * the pop-up and hands the post to the new-post box. onDelete hides it, shows the busy indicator
 * and asks the server to delete the post. callbackDelete hides the indicator and, on success,
 * refreshes the user data and shows a success message.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class Box_TimelineMore : HUDBox
{
    public RectTransform mainBody;
    public UI_Button btnEdit;
    public UI_Button btnDelete;


    private AldaRex.PR_SocialPost socialPost;

  
    private static  Box_TimelineMore instance = null;
    public static Box_TimelineMore Instance
    {
        get
        {
            if (instance == null)
            {
                // The first access searches the scene and caches the result, which is null if no
                // such box exists.
                instance = FindObjectOfType(typeof(Box_TimelineMore)) as Box_TimelineMore;
                if (instance == null)
                {
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
                }

            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        instance = null;
    }

    protected override void Started()
    {
        btnEdit.AddEventListener(gameObject, "onEdit", "onSelectionChanged");
        btnDelete.AddEventListener(gameObject, "onDelete", "onSelectionChanged");

    }

    public void    Show( AldaRex.PR_SocialPost post, Vector3 position)
    {
        base.Show();

        // make sure it appear in the right place
        if (position.x < 600) position.x = 600;
        if (position.y < -400) position.y = -400;

        // Positions below 600 on x or below -400 on y are raised to those floors first, so (450,
        // -700) is placed at (600, -400).
        mainBody.localPosition = position;

        this.socialPost = post;
    }

    void    onEdit()
    {
        Hide();

        Box_NewPost.instance.Show(socialPost);
    }

    void onDelete()
    {
        // The pop-up closes before the request is sent, so only the busy indicator shows while the
        // delete is in progress.
        Hide();

        BusyIndicatorBox.Instance.Show();

        AldaRex.PR_SocialPost.DeletePost(socialPost.id, callbackDelete);
    }


    int callbackDelete(WWW www)
    {
        BusyIndicatorBox.Instance.Hide();

        if (string.IsNullOrEmpty(www.error) == true)
        {
            int retCode;

            System.Collections.Hashtable jsonObject = AldaRex.PR_Resource.LoadData(www.text, out retCode);

            if (retCode == AldaRex.PR_Resource.HTTP_OK)
            {
                Hide();
                // After a successful delete the user data is refreshed, and then the success
                // message is shown.
                AldaRex.PR_User.RefreshUserData();

                UI_MessageBox.Instance.Show(gameObject, "ID_Successful", "ID_PostDeleted", MessageBoxType.OK, 0, true);
            }
            else
            {
                UI_MessageBox.Instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
            }
        }
        else
        {
            UI_MessageBox.Instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
        }
        return 0;
    }

}
