// Stand-in for Facebook Account Kit (phone number sign-in by SMS), a sign-in service that is not rebuilt: a
// verification is started and never completed; the number is not verified.
using UnityEngine;

namespace AldaRex
{
	public class FBAccountKit
	{
		static readonly FBAccountKit s_Instance = new FBAccountKit();

		public static FBAccountKit instance
		{
			get { return s_Instance; }
		}

		public void StartVerification(GameObject listener, string phoneNumber)
		{
			Debug.Log("Account Kit: verification of " + phoneNumber + " started; the service is not available, nothing is verified");
		}
	}
}
