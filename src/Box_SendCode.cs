/*
 * Sends an unlock code by SMS. Show(string) stores the code; onSend hides the box and passes the
 * typed number and a message ending in the code to the native SMS call.
 */
using UnityEngine;
using AldaRex;
using UnityEngine.UI;

public class Box_SendCode : HUDBox
{
	private static Box_SendCode s_Instance = null; 
	
	public static Box_SendCode instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_SendCode)) as Box_SendCode;
				if (s_Instance == null)
				{
					Debug.Log ("Could not locate an Box_SendCode object. \n You have to have exactly one Box_SendCode in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	private void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public InputField inputPhoneNum;
	public UI_Button btnSend;

	/// <summary>
	/// Set by Show(string). If only the base Show is used, it keeps its previous value (null at
	/// first), and the concatenation in onSend then appends nothing.
	/// </summary>
	string unlockCode;


	protected override void Started()
	{
		base.Started();

		btnSend.AddEventListener(gameObject, "onSend", "onSelectionChanged");
	}

	public void Show(string unlockCode)
	{
		base.Show ();
		this.unlockCode = unlockCode;
	}

	void onSend()
	{
		Hide();
		string messageText = "I am sending you a free Children Village education game code for your kids. Let your kid play this game be a smarter one!" + "\n\n" + unlockCode;
		// The typed number is passed on as it stands, without any format check.
		PR_NativeWrapper.SendSMS(inputPhoneNum.text, messageText);
	}
}
