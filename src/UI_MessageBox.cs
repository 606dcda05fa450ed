using UnityEngine;

/// <summary>
/// The game's message box: a title, a message and OK (or OK and Cancel). The object that opened it
/// gets onMessageBoxOKClicked(code) or onMessageBoxCancelledClicked(code) with the code it was shown
/// with, so one listener can tell its questions apart. The back key cancels.
/// </summary>
public class UI_MessageBox : HUDBox
{
	// codes for a listener with two questions
	public enum EReturnedCode
	{
		eButton1 = 1,
		eButton2 = 2
	}

	public FontSelector txtTitle;
	public FontSelector txtMessage;
	public UI_Button btnOK;
	public UI_Button btnCancel;

	private GameObject listener;
	private int returnedCode = -1;

	private static UI_MessageBox s_Instance = null;

	// the scene's message box; a scene without one gets one
	public static UI_MessageBox instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(UI_MessageBox)) as UI_MessageBox;
				if (s_Instance == null)
					s_Instance = new GameObject("UI_MessageBox").AddComponent<UI_MessageBox>();
			}
			return s_Instance;
		}
	}

	public static UI_MessageBox Instance
	{
		get { return instance; }
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	protected override void Awaked()
	{
		btnOK.AddEventListener(gameObject, "onOK");
		btnCancel.AddEventListener(gameObject, "onCancel");
	}

	public void Show(GameObject messageBoxOpenner, string title, string message, MessageBoxType messageBoxType = MessageBoxType.OK, int iButtonclickedID = -1, bool bIsLocalizationText = false)
	{
		listener = messageBoxOpenner;
		returnedCode = iButtonclickedID;

		txtTitle.SetText(title, bIsLocalizationText);
		txtMessage.SetText(message, bIsLocalizationText);
		btnCancel.gameObject.SetActive(messageBoxType == MessageBoxType.OK_CANCEL);
		Debug.Log("Message box: " + txtTitle.Text + ": " + txtMessage.Text);

		Show();
	}

	void onOK()
	{
		Hide();
		if (listener != null)
			listener.SendMessage("onMessageBoxOKClicked", returnedCode, SendMessageOptions.DontRequireReceiver);
	}

	void onCancel()
	{
		Hide();
		if (listener != null)
			listener.SendMessage("onMessageBoxCancelledClicked", returnedCode, SendMessageOptions.DontRequireReceiver);
	}

	protected override void onBack()
	{
		onCancel();
	}
}
