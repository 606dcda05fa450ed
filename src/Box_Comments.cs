/*
 * Shows the comments of one social post and lets the player add one. Show stores the post and
 * fetches up to 50 comments. callbackComments then despawns the previous CommentItem objects and
 * spawns one per comment under spawnPoint. onSubmit sends the typed text for the stored post, and
 * callbackGiveComment clears the field and closes the box on success. Every request shows the busy
 * indicator, and its callback hides it first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AldaRex;
using DG.Tweening;

public class Box_Comments : HUDBox
{
	private static Box_Comments mInstance = null;
	public static Box_Comments Instance
	{
		get
		{
			if (mInstance == null) 
			{
				mInstance = FindObjectOfType(typeof(Box_Comments)) as Box_Comments;
				if (mInstance == null)
				{
					Debug.Log ("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
				}
			}
			return mInstance;
		}
	}
	
	void OnApplicationQuit () 
	{
		mInstance = null;
	}
	
	public RectTransform spawnPoint;
	
	public InputField inputFieldText;
	public UI_Button btnSubmit;
	
	protected override void Started ()
	{
		base.Started ();
		
		// The handler is named by a string, so it must match the onSubmit method name.
		btnSubmit.AddEventListener(gameObject, "onSubmit", "onSelectionChanged");
	}
	
	
	
	private PR_SocialPost socialPost;
	/// <summary>
	/// CommentItem objects now on screen; emptied and refilled on each successful load.
	/// </summary>
	ArrayList arrCommentItem = new ArrayList();
	
	public void Show(PR_SocialPost post)
	{
		base.Show();
		
		// onSubmit reads this post, so Show must run first; until then the field is null.
		this.socialPost = post;

		BusyIndicatorBox.Instance.Show();
		
		PR_Comment.GetComments(post.postid, "updated_at" , -1 , 0, 50 , callbackComments);
	}
	
	void onSubmit()
	{
		// Only an exactly empty string is refused; text made only of spaces is still sent.
		if(inputFieldText.text == string.Empty)
		{
			UI_MessageBox.Instance.Show(gameObject, "Warning", "Please type your comment", MessageBoxType.OK);
			return;
		}
		
		BusyIndicatorBox.Instance.Show();
		
		PR_SocialPost.CommentPost(socialPost.postid, inputFieldText.text, callbackGiveComment);
	}
	
	private int callbackComments(WWW www)
	{
		BusyIndicatorBox.Instance.Hide();
		
		if(string.IsNullOrEmpty(www.error))
		{
			//Recieved data from server
			//Handle resource availble, get response code
			int responseCode = -1;
			ArrayList dataArray = PR_Resource.LoadDataArray(www.text, out responseCode);
			
			//If process was successful then continue getting data
			if(responseCode == PR_Resource.HTTP_OK)
			{
				// Old items are despawned before the list is cleared, so none stay in the scene
				// after a reload.
				foreach (CommentItem item in arrCommentItem)
				{
					item.DeSpawn();
				}
				
				arrCommentItem.Clear();

				foreach (Hashtable data in dataArray)
				{
					PR_Comment commentObj = new PR_Comment(data);

					CommentItem commentItem = SpawnManager.Instance.SpawnCommentItem(Vector3.zero);
					// SetParent with false keeps local values, which are then reset to unit scale
					// and the spawn point's origin.
					commentItem.transform.SetParent(spawnPoint, false);
					commentItem.transform.localScale = Vector3.one;
					commentItem.transform.localPosition = Vector3.zero;
					
					commentItem.Initialise(commentObj);
					
					arrCommentItem.Add(commentItem);
				}
			}
			else
			{
				// A non-OK server code shows the raw response text.
				UI_MessageBox.Instance.Show(gameObject, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		
		return 0;
	}
	
	private int callbackGiveComment(WWW www)
	{
		BusyIndicatorBox.Instance.Hide();
		
		if(string.IsNullOrEmpty(www.error))
		{
			//Recieved data from server
			//Handle resource availble, get response code
			int responseCode = -1;
			Hashtable data = PR_Resource.LoadData(www.text, out responseCode);
			
			//If process was successful then continue getting data
			if(responseCode == PR_Resource.HTTP_OK)
			{
				UI_MessageBox.Instance.Show(gameObject, "ID_Successful", "ID_CommentCreated", MessageBoxType.OK, 0, true);
				
				// The field is cleared only on success, so a failed post keeps the typed comment
				// for another try.
				inputFieldText.text = string.Empty;
				
				Hide();
			}
			else
			{
				UI_MessageBox.Instance.Show(gameObject, "Error", www.text, MessageBoxType.OK);
			}
		}
		else
		{
			UI_MessageBox.Instance.Show(gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
		}
		
		return 0;
	}
}
