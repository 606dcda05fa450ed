namespace AldaRex {
	/// <summary>
	/// What a store purchase (PR_IAPManager.PurchaseIAP) buys.
	/// </summary>
	public enum PR_ItemType {
		Promotion
	}
}
