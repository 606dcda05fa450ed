/*
 * A scroller cell for one timeline post, with like, share, comment and "more" actions. FillData
 * stores the post, works out the liked and shared state from whether the player's id is in each
 * list, and sets the labels, blue icon tints, title, counts and avatar. onLike and onShare change
 * the state and the view before the request, and callbackSocial only hides the busy indicator and
 * reports errors. onMore opens the edit and delete pop-up for the player's own posts and the
 * details panel for anyone else's.
 */
using UnityEngine;
using System.Collections;


public class PR_TimelineItem : EnhancedScrollerCellViewItem
{
    public UI_Button btnItem;
    public UI_Button btnLike;
    public UI_Button btnShare;
    public UI_Button btnComment;
    public UI_Button btnMore;

    private AldaRex.PR_SocialPost socialPost;
    private bool bLiked;
    private bool bShared;

    protected override void Started()
    {
        btnItem.AddEventListener(gameObject, "onItemClicked", "onSelectionChanged");
        btnLike.AddEventListener(gameObject, "onLike", "onSelectionChanged");
        btnShare.AddEventListener(gameObject, "onShare", "onSelectionChanged");
        btnComment.AddEventListener(gameObject, "onComment", "onSelectionChanged");
        btnMore.AddEventListener(gameObject, "onMore", "onSelectionChanged");

    }

    protected override   void    AssignData<T>( T data)
    {
        AldaRex.PR_SocialPost post = data as AldaRex.PR_SocialPost;
        FillData(post);
    }

    
    void    FillData( AldaRex.PR_SocialPost socialPost )
    {
        this.socialPost = socialPost;
        // The liked state is whether the current user's id is in liked_users; the label and a blue
        // icon tint follow it.
        bLiked = socialPost.liked_users.Contains(AldaRex.PR_User.MyDetails.id);

        if (bLiked)
        {
            btnLike.SetText("Liked");
            btnLike.SetIconColor(Color.blue);
        }
        else
        {
            btnLike.SetText("Like");
            btnLike.ResetIconColor();
        }

        bShared = socialPost.shared_users.Contains(AldaRex.PR_User.MyDetails.id);

        if (bShared)
        {
            btnShare.SetText("Shared");
            btnShare.SetIconColor(Color.blue);
        }
        else
        {
            btnShare.SetText("Share");
            btnShare.ResetIconColor();
        }

        // A post with activity type "activity_share" shows a fixed leading line; any other post
        // shows its description above its text.
        if (socialPost.activity_type == "activity_share")
            txtTitle.SetText("You shared this post\n" + socialPost.text);
        else
        {
            txtTitle.SetText(socialPost.activity_description + "\n" + socialPost.text);
        }


        string status = string.Format("{0} likes {1} shares {2} comments", socialPost.liked_users.Count, socialPost.shared_users.Count, socialPost.comments.Count);

        txtStatus.SetText(status);

		string urlIcon = socialPost.user.avatar.small;
        // The avatar is reset to the default before the load, so a reused cell does not keep the
        // previous post's picture.
        imgIcon.AssignDefault(defaultAvater);
        imgIcon.LoadImage(urlIcon);
    }

    void    onItemClicked()
    {
        Box_SocialPostDetails.Instance.Show(socialPost);
    }
    /// <summary>
    /// Changes the label and count before the reply; the stored list follows the player's own like
    /// and the count is its size, so 5 likes become 6 after liking.
    /// </summary>
    void    onLike()
    {
        // The busy indicator shown here is hidden in callbackSocial.
        BusyIndicatorBox.Instance.Show();

        if (bLiked)
        {
            AldaRex.PR_SocialPost.LikePost(socialPost.id, false, callbackSocial);
            btnLike.SetText("Like");

            btnLike.ResetIconColor();

            bLiked = false;
            socialPost.liked_users.Remove(AldaRex.PR_User.MyDetails.id);

            string status = string.Format("{0} likes {1} shares {2} comments", socialPost.liked_users.Count, socialPost.shared_users.Count, socialPost.comments.Count);
            txtStatus.SetText(status);
        }
        else
        {
            AldaRex.PR_SocialPost.LikePost(socialPost.id, true, callbackSocial);
            btnLike.SetText("Liked");
            btnLike.SetIconColor(Color.blue);

            bLiked = true;
            socialPost.liked_users.Add(AldaRex.PR_User.MyDetails.id);

            string status = string.Format("{0} likes {1} shares {2} comments", socialPost.liked_users.Count, socialPost.shared_users.Count, socialPost.comments.Count);
            txtStatus.SetText(status);
        }


    }

    void    onShare()
    {

        // There is no unshare. A second tap only warns, and returns before the busy indicator is
        // shown.
        if (bShared)
        {
            UI_MessageBox.Instance.Show(gameObject, "ID_Warning", "ID_AlreadyShared", MessageBoxType.OK, 0, true);
            return;
        }

        BusyIndicatorBox.Instance.Show();

        // The flag, label and tint change at once, but shared_users and the status count do not.
        bShared = true;
        btnShare.SetText("Shared");
        btnShare.SetIconColor(Color.blue);

        AldaRex.PR_SocialPost.SharePost(socialPost.id, "Check it out!", callbackSocial);
        
    }

    void onComment()
    {
        Box_Comments.Instance.Show(socialPost);
    }

    void    onMore()
    {
        // A post counts as the player's own when its user id equals the current user's id.
        if (socialPost.user.id == AldaRex.PR_User.MyDetails.id)
        {
            Vector3 position = transform.GetComponent<RectTransform>().anchoredPosition3D;
            // The pop-up is offset 400 to the right of the cell, and Box_TimelineMore then raises
            // x to at least 600. A cell at x 100 becomes 500 and is then placed at 600.
            position.x += 400;
            Box_TimelineMore.Instance.Show(socialPost, position);

        }
        else
        {
            Box_SocialPostDetails.Instance.Show(socialPost);
        }
    }

    int callbackSocial(WWW www)
    {
        BusyIndicatorBox.Instance.Hide();

        if (string.IsNullOrEmpty(www.error) == true)
        {
            int retCode;

            // Only the return code is checked; the parsed table is not read.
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
