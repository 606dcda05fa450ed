using UnityEngine;

/// <summary>
/// The choice of how to pay for the store item being bought (GlobalVariables.iapItem); the payment boxes go
/// back to it.
/// </summary>
public class Box_PaymentProviders : HUDBox
{
	static Box_PaymentProviders s_Instance = null;

	public static Box_PaymentProviders instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Box_PaymentProviders)) as Box_PaymentProviders;
				if (s_Instance == null)
					Debug.Log("Could not locate an Box_PaymentProviders object. \n You have to have exactly one Box_PaymentProviders in the scene.");
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}
}
