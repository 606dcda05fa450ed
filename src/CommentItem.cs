using UnityEngine;
using AldaRex;

/// <summary>
/// A row of Box_Comments: who wrote the comment and its text.
/// </summary>
public class CommentItem : PoolObject
{
	public FontSelector txtName;
	public FontSelector txtComment;

	public void Initialise(PR_Comment comment)
	{
		txtName.SetText(comment.user_name);
		txtComment.SetText(comment.text);
	}
}
