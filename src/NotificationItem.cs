/*
 * A scroller cell for one activity notification on a post. FillData rebuilds the target post from
 * the activity's post field and writes a sentence naming the actor, the post's owner and the
 * application, followed by a relative time. A tap rebuilds the target post and opens it in the
 * social post details box.
 */
using UnityEngine;


public class NotificationItem : EnhancedScrollerCellViewItem
{
    public UI_Button btnNotification;

    private AldaRex.PR_SocialPost    socialPost;

    protected override void Started()
    {
        btnNotification.AddEventListener(gameObject, "onNotificationClicked", "onSelectionChanged");

    }

    protected override void AssignData<T>(T data)
    {
        AldaRex.PR_SocialPost post = data as AldaRex.PR_SocialPost;
        FillData(post);
    }

    void FillData(AldaRex.PR_SocialPost socialPost)
    {
        this.socialPost = socialPost;
        // The target post is a separate object built from the activity's post field; its user is
        // the post's owner.
        AldaRex.PR_SocialPost post = new AldaRex.PR_SocialPost(socialPost.post);
         
        string notice = string.Empty;
        // Only "like", "share" and "comment" produce text. Any other type leaves the notice empty,
        // so the title is set to an empty string.
        switch (socialPost.activity_type)
        {
            case "like":
                notice = string.Format("{0} liked {1}'s post from the application \"{2}\"", socialPost.user.name, post.user.name, socialPost.application.name);
                break;
            case "share":
                notice = string.Format("{0} shared {1}'s post from the application \"{2}\"", socialPost.user.name, post.user.name, socialPost.application.name);
                break;
            case "comment":
                notice = string.Format("{0} commented {1}'s post from the application \"{2}\"", socialPost.user.name, post.user.name, socialPost.application.name);
                break;
        }
        txtTitle.SetText(notice);

        // The time shown is the target post's action time, not the activity's.
        string time = AldaRex.PR_Utility.GetPrettyDate(post.action_time, true);
        txtStatus.SetText(time);

        string urlIcon = socialPost.user.avatar.small;
        imgIcon.LoadImage(urlIcon);
    }

    void    onNotificationClicked()
    {
        // A fresh post object is built from the stored activity on each tap, rather than reusing
        // the one built in FillData.
        AldaRex.PR_SocialPost post = new AldaRex.PR_SocialPost( socialPost.post );
        Box_SocialPostDetails.Instance.Show(post);
    }

}
