/*
 * Checks the game's handling of outside services: a Facebook sign-up that ends in an alert, and
 * store purchases whose result the test sets through the static
 * StandardPurchasingModule.TestAnswersPaid. Each test boots or loads a player, taps through the
 * title or shop with TestGame, waits for an alert, then compares the alert text, the loading state
 * and the stars held by the server user and the client. OpenShop and BuyFirstItem carry the shop
 * navigation the purchase tests share.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>The joins between the game's scripts and the plug-ins and SDK services they rest on.</summary>
	public class PluginTests
	{
		[Fact]
		public void ACancelledFacebookSignUpIsToldOnTheTitleAndMakesNoAccount()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();

			TestGame.Tap("TitlePanel GameStart", "NickName(Clone)/inputnickPanel Insert Fbyew", "NickName(Clone) Check_NickName");
			// Facebook start is tapped only after the check icon shows UI_check_nick_1.
			TestGame.RunUntil(() => GameObject.Find("NickName(Clone)").GetComponent<titl_nickname>().Icon_CheckNick.CurrentSprite.name == "UI_check_nick_1");
			TestGame.Tap("NickName(Clone) Start_Facebook", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(181), TestGame.AlertText());
			Assert.True(TestGame.Loaded());
			// No UUID saved on the device means no account was made.
			Assert.Equal(string.Empty, Load.LoadString("UUID"));
		}

		[Fact]
		public void TheShopRefusesAnUnpaidStorePurchaseAndStaysOpenForTheNext()
		{
			GameServer.User user = TestGame.NewPlayer("Payno");
			TestGame.ToGarden();
			OpenShop(0, "1");

			BuyFirstItem();
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal("Store Purchase Failed", TestGame.AlertText());
			Assert.True(TestGame.Loaded());
			// Stars stay at 10 on the server and the client, so the refused payment granted
			// nothing.
			Assert.Equal(10, user.Star);
			Assert.Equal(10, msystem.LoadUserData()[2]);
			// Tapping the same item after closing the alert must bring up the confirm window
			// again, so the shop still takes input.
			TestGame.Tap("Alert_Win(Clone) CloseWin", "Shop_Store(Clone) TouchBuyItem Shop_Store(Clone)/ItemListGrid/1");
			Assert.True(TestGame.Shown("Confirm_Win"));
		}

		[Fact]
		public void AStorePurchaseThatTheTestPaysReachesTheServerAndTheWallet()
		{
			GameServer.User user = TestGame.NewPlayer("Payyes");
			TestGame.ToGarden();
			OpenShop(0, "1");

			// While this static flag is true, purchases are answered as paid; the finally block
			// resets it even if the wait throws, so later tests see unpaid answers.
			StandardPurchasingModule.TestAnswersPaid = true;
			try
			{
				BuyFirstItem();
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win") && TestGame.Loaded());
			}
			finally
			{
				StandardPurchasingModule.TestAnswersPaid = false;
			}

			Assert.Equal(msystem.TextLoad(111), TestGame.AlertText());
			// 10 starting stars plus the item's 10 give 20 on the server, in the client data and
			// on the top label.
			Assert.Equal(20, user.Star);
			Assert.Equal(20, msystem.LoadUserData()[2]);
			Assert.Equal("20", GameObject.Find("main_top/label_have_star").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void AShopBuyWithTooFewStarsOffersTheStarShopAndLeavesTheShopOpen()
		{
			// Star is set to 0 on the returned server user before the garden loads it.
			TestGame.NewPlayer("Payless").Star = 0;
			TestGame.ToGarden();
			OpenShop(1, "3");

			TestGame.Tap("Shop_Store(Clone) TouchBuyItem Shop_Store(Clone)/ItemListGrid/3", "Confirm_Win(Clone) Confirm");
			// The confirm after the buy tap shows text entry 32 instead of completing the
			// purchase.
			Assert.Equal(msystem.TextLoad(32), GameObject.Find("Confirm_Win(Clone)/Label_Content").GetComponent<RPGTextMesh>().Text);
			TestGame.Tap("Confirm_Win(Clone) CloseWin");
			// One engine frame passes between closing the window and the next tap.
			EngineHost.Frame();

			TestGame.Tap("Shop_Store(Clone) TouchBuyItem Shop_Store(Clone)/ItemListGrid/3");
			Assert.True(TestGame.Shown("Confirm_Win"));
		}

		private static void BuyFirstItem()
		{
			TestGame.Tap("Shop_Store(Clone) TouchBuyItem Shop_Store(Clone)/ItemListGrid/1", "Confirm_Win(Clone) Confirm");
		}

		/// <summary>The store opened by the garden's scene control on a category page.</summary>
		private static void OpenShop(int category, string firstItem)
		{
			// The category is appended as the tap's argument; the wait needs that page's first
			// item to exist and loading to be done.
			TestGame.Tap("PublicControl/sceneControl Open_Shop_Store " + category);
			TestGame.RunUntil(() => GameObject.Find("Shop_Store(Clone)/ItemListGrid/" + firstItem) != null && TestGame.Loaded());
		}
	}
}
