/*
 * Gives the scene a single push notification component, reached through a static property that
 * searches the scene the first time it is read and caches what it finds. Scheduling turns an
 * absolute time into a whole-second delay from now and passes that delay to the sending method.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AldaRex
{
	public class PR_PushNotificationsManager : MonoBehaviour
	{
		bool bInitialised = false;
		public string PushWooshApplicationCode = string.Empty;
		public string OneSignalAppID = "Enter your one signal App ID";
		public string OneSignalRestKey = "Do not put that in the application!";
		public string GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
		
		string tokenString = "Unsubscribed";
		string hwidString = string.Empty;
		string launchNotificationString = "{}";
		/// <summary>
		/// Cache filled by the instance getter and cleared on quit, so a later read searches the
		/// scene again instead of keeping a destroyed object.
		/// </summary>
		static PR_PushNotificationsManager s_Instance = null;
		
		public static PR_PushNotificationsManager instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType(typeof(PR_PushNotificationsManager)) as PR_PushNotificationsManager;
					
					if (s_Instance == null)
						Debug.Log("Could not locate an PR_PushNotificationsManager object. \n You have to have exactly one PR_PushNotificationsManager in the scene.");
				}
				
				return s_Instance;
			}
		}
		
		void OnApplicationQuit() 
		{
			s_Instance = null;
		}
		
		void Start () {
		}

		void InitialiseOneSignal()
		{
		}

		void ApplyTags()
		{

		}

		public void ScheduleLocalNotifications(DateTime scheduleTime, string message, List<string> idListToSend, bool bIsLocal = true)
		{
			//NO DEEPLINK - THIS WILL SEND A STOREFRONT
			Dictionary<string,string> data = new Dictionary<string, string> { { "l", "https://store.example" }, { "u", "show" } };
			
			// Example: called at 10:00:00 with a time of 10:01:30.5, this gives 90.5 seconds,
			// which the cast on the next call truncates to 90. A time already past gives a
			// negative count.
			TimeSpan timeDiff = scheduleTime - DateTime.Now;
			
			SendLocalNotification (message, (int)timeDiff.TotalSeconds, idListToSend, bIsLocal);
		}
		
		
		public void SendLocalNotification(string message, int seconds, List<string> idListToSend, bool bIsLocal = true)
		{
		}
	}
}
