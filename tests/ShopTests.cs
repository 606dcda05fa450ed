// The shop and payments through the game's own boxes, against the GameServer stand-in hosted here (payments answer
// unpaid): the shop's tabs, an item through the payment ways, a promotion package, top-up cards, Easypoint, phone
// verification and carrier billing, the exchanges, the bank and auctions; then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AldaRex;
using GameWebServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestUi;

public class ShopTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly PhotonServer.Server photon = new PhotonServer.Server(0) { Quiet = true }.Start();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));

	public ShopTests()
	{
		Host.Reset();
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		int port = FreePort();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
		PlayerPrefs.DeleteAll();
		GlobalVariables.bAuthorised = false;
		GlobalVariables.Player = null;
		GlobalVariables.User = null;
		GlobalVariables.bUpdatedChecked = false;
		GlobalVariables.iapItem = null;
	}

	public void Dispose()
	{
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		Host.Reset();
		server.Stop();
		photon.Stop();
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	static string Message()
	{
		return Shown(UI_MessageBox.instance) ? UI_MessageBox.instance.txtMessage.Text : null;
	}

	// a player's session stored on this device (as after a sign-in): the server's record of the player
	JObject SignIn(string fbId, string name)
	{
		Request request = new Request { Method = "POST", Path = "/user/login_facebook" };
		request.Params["fb_id"] = fbId;
		request.Params["fb_token"] = "token";
		request.Params["name"] = name;
		JObject data = (JObject)server.Handle(request)["data"];
		PlayerProfile.LifeStartTime = DateTime.UtcNow.ToString("o");
		PR_Profile.AccessToken = (string)data["access_token"];
		PR_Profile.User = data["user"].ToString();
		JObject player = server.Players[(string)data["player"]["_id"]];
		PR_Profile.Player = player.ToString();
		GlobalVariables.User = PR_User.User;
		GlobalVariables.Player = PR_Player.Player;
		return player;
	}

	// the start up to the main menu with its application check done
	void StartMenu()
	{
		Boot.Start();
		Assert.True(Host.RunUntil(() => Find<MyMainMenu>() != null && GlobalVariables.bUpdatedChecked, 30));
		Host.Run(0.5f);
		if (Shown(UI_MessageBox.instance))
			UI_MessageBox.instance.Hide();
	}

	// the player read again from the server, as the boxes see it
	void Refresh()
	{
		bool done = false;
		PR_Player.RefreshPlayerData(www => { done = true; return 0; });
		Assert.True(Host.RunUntil(() => done, 5));
	}

	static void Click(Component c)
	{
		Host.Click(c.gameObject);
	}

	static string[] ShopTitles()
	{
		return UnityEngine.Object.FindObjectsOfType<ShopItem>().Select(i => i.iapItem.title).OrderBy(t => t).ToArray();
	}

	[Fact]
	public void ShopTabsListTheServersItemsLeavingOutOwnedBadges()
	{
		server.Configuration["iap_coins"] = new JArray(new JObject { { "sku", "coins_1" }, { "title", "1000 coins" }, { "localised_price", 1000 } },
			new JObject { { "sku", "coins_2" }, { "title", "5000 coins" }, { "localised_price", 4500 } });
		server.Configuration["iap_gems"] = new JArray(new JObject { { "sku", "gems_1" }, { "title", "50 gems" } });
		foreach (var (id, type) in new[] { ("b1", "badge"), ("b2", "badge"), ("h1", "house"), ("c1", "car") })
			server.SellableItems.Add(new JObject { { "_id", id }, { "type", type }, { "title", new JObject { { "mm", "title " + id } } } });
		server.StickerGroups.Add(new JObject { { "_id", "s1" }, { "title", "Cats" } });
		JObject player = SignIn("5151", "Ko Ko");
		((JArray)player["sellable_item_ids"]).Add("b1");
		PR_Profile.Player = player.ToString();
		StartMenu();
		Click(Find<MyMainMenu>().btnCoins);
		Assert.True(Shown(Box_Shop.instance));
		Assert.Equal(new[] { "1000 coins", "5000 coins" }, ShopTitles());
		Click(Box_Shop.instance.btnGems);
		Assert.Equal(new[] { "50 gems" }, ShopTitles());
		Click(Box_Shop.instance.btnBadges);
		Assert.True(Host.RunUntil(() => ShopTitles().Length > 0, 5));
		Assert.Equal(new[] { "title b2" }, ShopTitles());
		Click(Box_Shop.instance.btnHouses);
		Assert.True(Host.RunUntil(() => ShopTitles().SequenceEqual(new[] { "title h1" }), 5));
		Click(Box_Shop.instance.btnCars);
		Assert.True(Host.RunUntil(() => ShopTitles().SequenceEqual(new[] { "title c1" }), 5));
		Click(Box_Shop.instance.btnStickers);
		Assert.True(Host.RunUntil(() => ShopTitles().SequenceEqual(new[] { "Cats" }), 5));
		// a tab left before its items came lists none of them in the next one
		Click(Box_Shop.instance.btnBadges);
		Click(Box_Shop.instance.btnCars);
		Assert.True(Host.RunUntil(() => ShopTitles().Length > 0, 5));
		Host.Run(0.5f);
		Assert.Equal(new[] { "title c1" }, ShopTitles());
		Click(Box_Shop.instance.btnHouses);
		Click(Box_Shop.instance.btnCoins);
		Host.Run(0.5f);
		Assert.Equal(new[] { "1000 coins", "5000 coins" }, ShopTitles());
		Assert.False(Shown(BusyIndicatorBox.instance));
	}

	[Fact]
	public void TheStoreStaysOpenOnTheTabItsButtonOpens()
	{
		server.Configuration["iap_coins"] = new JArray(new JObject { { "sku", "coins_1" }, { "title", "1000 coins" } });
		SignIn("5151", "Ko Ko");
		StartMenu();
		Click(Find<MyMainMenu>().btnCoins);
		Host.Run(0.2f);
		Assert.True(Shown(Box_Shop.instance));
		Assert.Equal(new[] { "1000 coins" }, ShopTitles());
		Click(Box_BottomBar.instance.btnStore);
		Host.Run(0.2f);
		Assert.True(Shown(Box_Shop.instance));
		Assert.False(Shown(BusyIndicatorBox.instance));
		Assert.Equal(new[] { "1000 coins" }, ShopTitles());
	}

	[Fact]
	public void AShopItemChargedToTheVerifiedPhoneBillIsLeftUnpaid()
	{
		server.Configuration["iap_coins"] = new JArray(new JObject { { "sku", "coins_1" }, { "title", "1000 coins" }, { "iap_type", "coin" },
			{ "credits", 1000 }, { "localised_price", 1500 } });
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		List<string> log = LogOf(() =>
		{
			Click(Find<MyMainMenu>().btnCoins);
			Host.Run(0.2f);
			Click(Find<ShopItem>().btnBuy);
			Assert.True(Shown(Box_PaymentProviders.instance));
			Assert.Equal("coins_1", GlobalVariables.iapItem.sku);
			Click(Box_PaymentProviders.instance.btnMPT);
			Box_PhoneNumVerification box = Box_PhoneNumVerification.instance;
			box.inputPhoneNum.text = "0951234567";
			Click(box.btnSend);
			Assert.True(Host.RunUntil(() => Message() == "ID_ConfirmSMSCode", 5));
			PR_Events.FireVerificationCodeReceived(server.VerificationCodes["0951234567"]);
			Assert.True(Host.RunUntil(() => Message() == "Payment not completed", 5));
		});
		Assert.Contains("IAP: charging 1500 to mpt number 0951234567", log);
		Assert.Equal(GameServer.StartingCredits, (long)player["credits"]);
	}

	[Fact]
	public void APromotionPackageIsRecordedThenLeftUnpaidAndOfflineOnlyWarns()
	{
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		PR_Promotion promotion = new PR_Promotion(new JObject { { "_id", "p1" }, { "title", "Big pack" }, { "price_mm", 3000 }, { "price_en", 2.99 } });
		Box_PromotionPackage.instance.Show(promotion);
		Assert.Equal("3000 Ks", Box_PromotionPackage.instance.txtPrice.text);
		Click(Box_PromotionPackage.instance.btnBuy);
		Assert.True(Host.RunUntil(() => Message() == "Payment not completed", 5));
		Assert.Equal("Big pack", (string)server.AttemptedSales.Single()["title"]);
		Assert.Same(promotion, GlobalVariables.promotion);
		Assert.Equal(GameServer.StartingCredits, (long)player["credits"]);
		Assert.Equal(GameServer.StartingGems, (long)player["gems"]);
		server.Stop();
		Click(Box_PromotionPackage.instance.btnBuy);
		Assert.True(Host.RunUntil(() => Message() == "ID_NoInternetConnection", 10));
		Assert.Single(server.AttemptedSales);
	}

	[Fact]
	public void ATopupCardTheCarrierLeavesUnpaidIsReportedAndCounted()
	{
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		GlobalVariables.iapItem = new IAPItem(new JObject { { "sku", "coins_1" }, { "localised_price", 1000 } });
		Box_TopupCardPayment box = Box_TopupCardPayment.instance;
		box.Show();
		Click(box.toggleOoredoo);
		box.inputTopupCode.text = "123456789012345678";
		Click(box.btnSend);
		Assert.True(Host.RunUntil(() => server.Reports.Count == 1, 5));
		Assert.Equal("Using Invalid Topup Code", (string)server.Reports[0]["message"]);
		Assert.Equal(2, PR_Profile.InvalidTopupUsedCount);
		Assert.True(Shown(box));
		Assert.Equal(GameServer.StartingCredits, (long)player["credits"]);
		Assert.False((bool)player["banned"]);
	}

	[Fact]
	public void EasypointCodesLeftUnpaidKeepTheBoxOpen()
	{
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		GlobalVariables.iapItem = new IAPItem(new JObject { { "sku", "coins_1" }, { "iap_type", "coin" }, { "credits", 1000 }, { "localised_price", 1000 } });
		Box_Easypoint.instance.Show();
		Assert.Equal("ID_EasypointBonus", Box_Easypoint.instance.txtBonus.Text);
		Box_Easypoint.instance.inputCodes.text = "EP-1234";
		Click(Box_Easypoint.instance.btnSubmit);
		Assert.True(Host.RunUntil(() => !Shown(BusyIndicatorBox.instance), 5));
		Host.Run(0.2f);
		Assert.True(Shown(Box_Easypoint.instance));
		Assert.Equal("EP-1234", Box_Easypoint.instance.inputCodes.text);
		Assert.Equal(GameServer.StartingCredits, (long)player["credits"]);
	}

	[Fact]
	public void APhoneNumberIsVerifiedWithTheServersCodeThenChargedUnpaid()
	{
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		GlobalVariables.iapItem = new IAPItem(new JObject { { "sku", "gems_1" }, { "iap_type", "gem" }, { "credits", 50 }, { "localised_price", 1500 } });
		Box_PhoneNumVerification box = Box_PhoneNumVerification.instance;
		box.Show(TelecomType.Telenor);
		box.inputPhoneNum.text = "0991234567";
		Click(box.btnSend);
		Assert.Equal("ID_ValidPhoneNeeded", Message());
		UI_MessageBox.instance.Hide();
		box.inputPhoneNum.text = "0971234567";
		Click(box.btnSend);
		Assert.True(Host.RunUntil(() => Message() == "ID_ConfirmSMSCode", 5));
		PR_Events.FireVerificationCodeReceived(server.VerificationCodes["0971234567"]);
		Assert.True(Host.RunUntil(() => !Shown(box), 5));
		Assert.Equal("0971234567", GlobalVariables.User.ph_telenor);
		Assert.True(PR_User.User.ph_telenor_verified);
		Assert.True(Shown(Box_ConfirmPayment.instance));
		Assert.Equal("0971234567", Box_ConfirmPayment.instance.txtPhoneNum.Text);
		Click(Box_ConfirmPayment.instance.btnConfirm);
		Assert.True(Host.RunUntil(() => Message() == "Payment not completed", 5));
		Assert.Equal(GameServer.StartingGems, (long)player["gems"]);
	}

	[Fact]
	public void WaitingForAnSMSPaymentClosesAfterTenSecondsAndReadsThePlayerAgain()
	{
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		Box_WaitingSMS.instance.Show();
		player["gems"] = 60;
		Host.Run(9.5f);
		Assert.True(Shown(Box_WaitingSMS.instance));
		Assert.True(Host.RunUntil(() => !Shown(Box_WaitingSMS.instance), 1));
		Assert.True(Host.RunUntil(() => GlobalVariables.Player.gems == 60, 5));
	}

	[Fact]
	public void ExchangesMoveBothBalancesAtTheConfiguredRate()
	{
		server.Configuration["exchange_rate_coins_to_gems"] = 0.01;
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		Box_ExchangeWithGems.instance.Show();
		Assert.Equal(("100", "1"), (Box_ExchangeWithGems.instance.txtCoins.text, Box_ExchangeWithGems.instance.txtGems.text));
		Box_ExchangeWithGems.instance.slider.slider.value = 10;
		Assert.Equal("1000", Box_ExchangeWithGems.instance.txtCoins.text);
		Click(Box_ExchangeWithGems.instance.btnExchange);
		Assert.True(Host.RunUntil(() => GlobalVariables.Player.gems == GameServer.StartingGems + 10, 5));
		Assert.Equal(GameServer.StartingCredits - 1000, GlobalVariables.Player.credits);
		Assert.Equal(GameServer.StartingCredits - 1000, (long)player["credits"]);
		Box_ExchangeWithBullets.Instance.Show();
		Assert.Equal(("100", "8"), (Box_ExchangeWithBullets.Instance.txtCoins.text, Box_ExchangeWithBullets.Instance.txtBullets.text));
		Box_ExchangeWithBullets.Instance.slider.slider.value = 1000;
		Click(Box_ExchangeWithBullets.Instance.btnExchange);
		Assert.True(Host.RunUntil(() => (long?)player["key_value_data"]["bullets"] == 80, 5));
		Assert.Equal(GameServer.StartingCredits - 2000, (long)player["credits"]);
		player["credits"] = 5;
		Refresh();
		UI_MessageBox.instance.Hide();
		Box_ExchangeWithGems.instance.Show();
		Assert.Equal("Warning!", UI_MessageBox.instance.txtTitle.Text);
		Assert.False(Shown(Box_ExchangeWithGems.instance));
	}

	[Fact]
	public void ABankWithdrawalMovesBankCoinsToTheBalance()
	{
		JObject player = SignIn("5151", "Ko Ko");
		player["bank_credits"] = 5000;
		PR_Profile.Player = player.ToString();
		StartMenu();
		Box_WithdrawFromBank.instance.Show(true);
		Box_WithdrawFromBank.instance.slider.slider.value = 3;
		Click(Box_WithdrawFromBank.instance.btnExchange);
		Assert.True(Host.RunUntil(() => Message() == "ID_SuccessfullyWithdrawled", 5));
		Assert.Equal(2000, (long)player["bank_credits"]);
		Assert.Equal(GameServer.StartingCredits + 3000, (long)player["credits"]);
		Assert.Equal(GameServer.StartingCredits + 3000, GlobalVariables.Player.credits);
		// opened again, the amount shown is the one withdrawn
		UI_MessageBox.instance.Hide();
		Box_WithdrawFromBank.instance.Show(true);
		Assert.Equal("1000", Box_WithdrawFromBank.instance.txtAmountToExchange.Text);
		Click(Box_WithdrawFromBank.instance.btnExchange);
		Assert.True(Host.RunUntil(() => (long)player["bank_credits"] == 1000, 5));
	}

	[Fact]
	public void AnAuctionKeepsTheHighestBidForTheNextBidder()
	{
		JObject buyer = SignIn("6262", "Mya");
		buyer["gems"] = 1000;
		JObject seller = SignIn("5151", "Ko Ko");
		((JArray)seller["sellable_item_ids"]).Add("b1");
		StartMenu();
		PR_SellableItem badge = new PR_SellableItem(new JObject { { "_id", "b1" }, { "type", "badge" },
			{ "title", new JObject { { "en", "Gold badge" } } }, { "images", new JObject { { "icon_url_300", "http://127.0.0.1/b1.png" } } } });
		Box_CreateNewAuction.instance.Show(badge);
		Click(Box_CreateNewAuction.instance.btnPlus);
		Click(Box_CreateNewAuction.instance.btnCreateAuction);
		Assert.True(Host.RunUntil(() => Message() == "ID_NewAuctionCreated", 5));
		JObject auction = server.Auctions.Single();
		Assert.Equal(("Gold badge", "b1", 200L), ((string)auction["title"], (string)auction["sell_item_id"], (long)auction["minimum_gems"]));
		SignIn("6262", "Mya");
		Box_CreateNewBid.instance.Show(new PR_Auction(auction));
		Click(Box_CreateNewBid.instance.btnCreateNewBid);
		Assert.True(Host.RunUntil(() => (long)auction["highest_bid_gems"] == 220, 5));
		Assert.Equal((string)buyer["_id"], (string)auction["highest_bidder_id"]);
		Box_CreateNewBid.instance.Show(new PR_Auction(auction));
		Assert.Equal("242", Box_CreateNewBid.instance.txtAmount.Text);
	}

	[Fact]
	public void TopupCodesMustHave18CharactersAndFiveStrikesBan()
	{
		JObject player = SignIn("5151", "Ko Ko");
		StartMenu();
		GlobalVariables.iapItem = new IAPItem(new JObject { { "sku", "coins_1" }, { "localised_price", 1000 } });
		Box_TopupCardPayment box = Box_TopupCardPayment.instance;
		box.Show();
		box.inputTopupCode.text = "12345678901234567";
		Click(box.btnSend);
		Assert.Equal("ID_InvalidTopupCodeBannedMessage", Message());
		Assert.Equal(1, PR_Profile.InvalidTopupUsedCount);
		box.inputTopupCode.text = "1234567890123456789";
		Click(box.btnSend);
		Assert.Equal(2, PR_Profile.InvalidTopupUsedCount);
		Assert.Empty(server.Reports);
		box.inputTopupCode.text = "123456789012345678";
		Click(box.btnSend);
		Assert.True(Host.RunUntil(() => PR_Profile.InvalidTopupUsedCount == 4, 5));
		Assert.False((bool)player["banned"]);
		Click(box.btnSend);
		Assert.True(Host.RunUntil(() => (bool)player["banned"], 5));
		Assert.Equal("ID_TopupCardBannedMessage", Message());
		Assert.Equal("ID_BannedForCheatingTopupCard", (string)player["banned_reason"]);
		Click(UI_MessageBox.instance.btnOK);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PhoneNumbersMustCarryTheirCarriersPrefix()
	{
		SignIn("5151", "Ko Ko");
		StartMenu();
		Box_PhoneNumVerification box = Box_PhoneNumVerification.instance;
		string Verify(UI_ToggleButton carrier, string phone, string code)
		{
			UI_MessageBox.instance.Hide();
			Click(carrier);
			box.inputPhoneNum.text = phone;
			box.inputVerificationCode.text = code;
			Click(box.btnVerify);
			return Message();
		}
		box.Show(TelecomType.Ooredoo, false);
		const string shortCode = "Verification code should not  be less than 5 digits!";
		Assert.Equal(shortCode, Verify(box.toggleTelenor, "0971234567", "123"));
		Assert.Equal("ID_ValidPhoneNeeded", Verify(box.toggleOoredoo, "0971234567", "123"));
		Assert.Equal(shortCode, Verify(box.toggleOoredoo, "0991234567", "123"));
		Assert.Equal(shortCode, Verify(box.toggleMPT, "0951234567", "123"));
		Assert.Equal("ID_ValidPhoneNeeded", Verify(box.toggleMPT, "0961234567", "123"));
		Assert.Equal(shortCode, Verify(box.toggleMyTel, "09691234567", "123"));
		Assert.Equal("ID_ValidPhoneNeeded", Verify(box.toggleMyTel, "09612345678", "123"));
		Box_PhoneNumber.instance.Show(TelecomType.Telenor);
		Box_PhoneNumber.instance.inputPhoneNum.text = "0971234";
		UI_MessageBox.instance.Hide();
		Click(Box_PhoneNumber.instance.btnVerify);
		Assert.Equal("ID_ValidPhoneNeeded", Message());
		Box_PhoneNumber.instance.inputPhoneNum.text = "0971234567";
		Click(Box_PhoneNumber.instance.btnVerify);
		Assert.False(Shown(Box_PhoneNumber.instance));
		Assert.Equal("0971234567", GlobalVariables.verifyingPhoneNum);
		Assert.False(PR_User.User.ph_telenor_verified);
	}

	[Fact]
	public void ExchangeSlidersStopAtTheirLimits()
	{
		JObject player = SignIn("5151", "Ko Ko");
		player["credits"] = 2550;
		player["gems"] = 9000;
		player["bank_gems"] = 4500;
		PR_Profile.Player = player.ToString();
		StartMenu();
		Box_ExchangeWithGems.instance.Show();
		Assert.Equal((1f, 25f), (Box_ExchangeWithGems.instance.slider.slider.minValue, Box_ExchangeWithGems.instance.slider.slider.maxValue));
		Box_ExchangeWithCoins.Instance.Show();
		Assert.Equal((1f, 40f), (Box_ExchangeWithCoins.Instance.slider.Slider.minValue, Box_ExchangeWithCoins.Instance.slider.Slider.maxValue));
		Assert.Equal(("100", "100000"), (Box_ExchangeWithCoins.Instance.txtGems.text, Box_ExchangeWithCoins.Instance.txtCoins.text));
		Box_ExchangeWithBullets.Instance.Show();
		Assert.Equal((100f, 2550f), (Box_ExchangeWithBullets.Instance.slider.Slider.minValue, Box_ExchangeWithBullets.Instance.slider.Slider.maxValue));
		Box_WithdrawFromBank.instance.Show(false);
		Assert.Equal((1f, 4f), (Box_WithdrawFromBank.instance.slider.slider.minValue, Box_WithdrawFromBank.instance.slider.slider.maxValue));
	}

	[Fact]
	public void BidsOpenTenPercentAboveAndStepByATenthOfTheMinimum()
	{
		SignIn("5151", "Ko Ko");
		StartMenu();
		Box_CreateNewBid box = Box_CreateNewBid.instance;
		box.Show(new PR_Auction(new JObject { { "title", "Car" }, { "minimum_credits", 1000 } }));
		Assert.Equal("1100", box.txtAmount.Text);
		Click(box.btnPlus);
		Assert.Equal("1200", box.txtAmount.Text);
		Click(box.btnDoubleMinus);
		Click(box.btnDoubleMinus);
		Assert.Equal("200", box.txtAmount.Text);
		Click(box.btnMinus);
		Click(box.btnMinus);
		Assert.Equal("100", box.txtAmount.Text);
		box.Show(new PR_Auction(new JObject { { "title", "Car" }, { "minimum_credits", 1000 }, { "highest_bid_credits", 2000 } }));
		Assert.Equal("2200", box.txtAmount.Text);
		Click(box.btnMinus);
		Assert.Equal("2100", box.txtAmount.Text);
	}
}
