using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;
using AldaRex;

/// <summary>
/// Easypoint codes redeemed for the store item being bought, through the game's server; the answer carries
/// Easypoint's result code ("00" when the codes paid the price).
/// </summary>
public class EasyPoint
{
	public string ResCode = string.Empty;

	public EasyPoint(JObject data)
	{
		ResCode = PR_Utility.ParseString(data, "ResCode");
	}

	public static void RedeemEasypoints(string codes, int price, Func<WWW,int> callbackFunction = null)
	{
		Hashtable data = new Hashtable();
		PR_Resource.AddAppDetails(ref data);
		data.Add("codes", codes);
		data.Add("price", price);
		PR_Resource.Post("/payment/easypoint", data, callbackFunction);
	}
}
