using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DalroMex.UI
{
	/// <summary>
	/// An input field of the game's UI framework: like UI_Button, AddEventListener names a listener object
	/// and the methods sent to it (SendMessage) when the field is selected and when it is submitted (the
	/// field itself is the argument).
	/// </summary>
	public class UI_UnityInputField : InputField
	{
		private GameObject listener;
		private string strSelectedMethod = string.Empty;
		private string strSubmitMethod = string.Empty;

		public void AddEventListener(GameObject listener, string selectedMethod, string submitMethod)
		{
			this.listener = listener;
			strSelectedMethod = selectedMethod;
			strSubmitMethod = submitMethod;
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			if (listener != null && !string.IsNullOrEmpty(strSelectedMethod))
				listener.SendMessage(strSelectedMethod, SendMessageOptions.DontRequireReceiver);
		}

		public override void OnSubmit(BaseEventData eventData)
		{
			if (listener != null && !string.IsNullOrEmpty(strSubmitMethod))
				listener.SendMessage(strSubmitMethod, this, SendMessageOptions.DontRequireReceiver);
			base.OnSubmit(eventData);
		}
	}
}
