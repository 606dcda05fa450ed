/*
 * A single scene-wide panel that shows one social post in detail and lets the player like, share
 * or comment on it. Show opens the panel, shows the busy indicator and requests the post's
 * details. callbackPostDetails hides the indicator, rebuilds the post from the reply and hands it
 * to Initialise, which fills the title, date, counts, the like and share labels and the avatar.
 * onLike and onShare change the local state and labels before their request is sent.
 * callbackSocial only hides the indicator and reports a failed reply.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class Box_SocialPostDetails : HUDBox
{
    public UI_Image imgIcon;
    public UI_Button btnLike;
    public UI_Button btnShare;
    public UI_Button btnComment;

    public FontSelector  txtTitle;
    public FontSelector  txtDescription;
    public FontSelector  txtDate;
    public FontSelector  txtStatus;

    private AldaRex.PR_SocialPost socialPost;
    private bool bLiked;
    private bool bShared;

    /// <summary>
    /// The instance is looked up in the scene on first access and cached. If none is found,
    /// Instance logs a message and returns null.
    /// </summary>
    private static  Box_SocialPostDetails instance = null;
    public static Box_SocialPostDetails Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(Box_SocialPostDetails)) as Box_SocialPostDetails;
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
        // Clearing the cache makes the next Instance access search the scene again.
        instance = null;
    }

    protected override void Started()
    {
        // The base setup runs before the buttons are wired.
        base.Started();

        btnLike.AddEventListener(gameObject, "onLike", "onSelectionChanged");
        btnShare.AddEventListener(gameObject, "onShare", "onSelectionChanged");
        btnComment.AddEventListener(gameObject, "onComment", "onSelectionChanged");

    }


    public  void    Show( AldaRex.PR_SocialPost post )
    {
        base.Show();

        this.socialPost = post;

        BusyIndicatorBox.Instance.Show();

        // The post stored just above is replaced by the one built from the reply when the request
        // succeeds.
        AldaRex.PR_SocialPost.GetPostDetails(post.id, callbackPostDetails);
    }

    public  void    Initialise( AldaRex.PR_SocialPost post )
    {
        this.socialPost = post;
        // The liked state is whether the current user's id appears in liked_users; bShared is
        // found the same way from shared_users.
        bLiked = post.liked_users.Contains(AldaRex.PR_User.MyDetails.id);

        txtDate.SetText("posted on : " + post.action_time);

        if (bLiked)
            btnLike.SetText("Liked");
        else
            btnLike.SetText("Like");

        bShared = post.shared_users.Contains(AldaRex.PR_User.MyDetails.id);

        if (bShared)
            btnShare.SetText("Shared");
        else
            btnShare.SetText("Share");

        // Posts with activity type "activity_share" get a leading line before the description.
        if (post.activity_type == "activity_share")
            txtTitle.SetText("You shared this post\n" + post.activity_description);
        else
            txtTitle.SetText(post.activity_description);


        // The counts are the sizes of the three lists, so 3 liked users, 1 sharer and 0 comments
        // read "3 likes 1 shares 0 comments".
        string status = string.Format("{0} likes {1} shares {2} comments", post.liked_users.Count, post.shared_users.Count, post.comments.Count);
        txtStatus.SetText(status);
        txtDescription.SetText(post.text);

		string urlIcon = post.user.avatar.small;
        imgIcon.LoadImage(urlIcon);

    }

    /// <summary>
    /// Updates the button and counts at once instead of waiting for the server: the stored list
    /// follows the player's own like and the count is its size.
    /// </summary>
    void    onLike()
    {
        // callbackSocial hides the busy indicator when the reply arrives.
        BusyIndicatorBox.Instance.Show();

        if (bLiked)
        {
            AldaRex.PR_SocialPost.LikePost(socialPost.id, false, callbackSocial);
            btnLike.SetText("Like");

            bLiked = false;
            socialPost.liked_users.Remove(AldaRex.PR_User.MyDetails.id);

            string status = string.Format("{0} likes {1} shares {2} comments", socialPost.liked_users.Count, socialPost.shared_users.Count, socialPost.comments.Count);
            txtStatus.SetText(status);
        }
        else
        {
            AldaRex.PR_SocialPost.LikePost(socialPost.id, true, callbackSocial);
            btnLike.SetText("Liked");

            bLiked = true;
            socialPost.liked_users.Add(AldaRex.PR_User.MyDetails.id);

            string status = string.Format("{0} likes {1} shares {2} comments", socialPost.liked_users.Count, socialPost.shared_users.Count, socialPost.comments.Count);
            txtStatus.SetText(status);
        }


    }

    void    onShare()
    {

        // Sharing only goes one way. A second tap returns with a warning before the busy indicator
        // is shown, so the indicator is not left up.
        if (bShared)
        {
            UI_MessageBox.Instance.Show(gameObject, "ID_Warning", "ID_AlreadyShared", MessageBoxType.OK, 0, true);
            return;
        }

        BusyIndicatorBox.Instance.Show();

        // Only the flag and the label change here. shared_users and the status count stay as they
        // were, unlike in onLike.
        bShared = true;
        btnShare.SetText("Shared");

        AldaRex.PR_SocialPost.SharePost(socialPost.id, "Check it out!", callbackSocial);
        
    }

    void onComment()
    {
        Box_Comments.Instance.Show(socialPost);
    }


    int callbackPostDetails(WWW www)
    {
        BusyIndicatorBox.Instance.Hide();

        // An empty error means the transfer itself succeeded; the return code parsed from the body
        // then decides the outcome.
        if (string.IsNullOrEmpty(www.error) == true)
        {
            int retCode = -1;

            JObject jResult = AldaRex.PR_Resource.LoadJData(www.text, out retCode);
            if (retCode == AldaRex.PR_Resource.HTTP_OK)
            {
                socialPost = new AldaRex.PR_SocialPost(jResult);

                Initialise(socialPost);
            }
            else
            {
                UI_MessageBox.Instance.Show(gameObject, "Error", www.text, MessageBoxType.OK, -1, false);
                // A server-side error shows the reply text and closes the panel through onBack. A
                // connection error shows a message and leaves the panel open.
                onBack();
            }


        }
        else
        {
            UI_MessageBox.Instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
        }
        return 0;
    }

    int callbackSocial(WWW www)
    {
        BusyIndicatorBox.Instance.Hide();

        if (string.IsNullOrEmpty(www.error) == true)
        {
            int retCode;

            // Only the return code from the parse is checked; nothing is read from the parsed
            // table.
            System.Collections.Hashtable jsonObject = AldaRex.PR_Resource.LoadData(www.text, out retCode);

            if (retCode != AldaRex.PR_Resource.HTTP_OK)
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
