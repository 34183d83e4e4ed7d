/*
 * Drives the buttons of the end-of-cup screen, together with the prize, rating and shop popups
 * they can open. A click first checks info.usuario.newCupRecord (1, 2 or 3) for a cup furniture
 * prize the user does not own yet. If there is one, it adds it to the inventory and shows a popup,
 * and the button's own action (click2) waits until that popup is accepted. For "bt_next", click2
 * enables further buttons through MenuFinalCopa. For the three leaving buttons it may queue a
 * rating, power-up or upgrade reminder before Exit loads the main menu. The fields last_but_name,
 * reminder, item_up_prod, item_display and new_popup carry state between these coroutines and
 * popup callbacks. Any purchase made from a reminder ends by closing it or by showing the offer
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;

[Serializable]
public class EndCupFinalButtons : ButtonCallback
{
	private bool fade;

	/// <summary>
	/// Set by the reminder coroutines. When it is still false at the end of click2, Exit runs at
	/// once; when it is true, leaving waits for the reminder popup's buttons.
	/// </summary>
	private bool reminder;

	/// <summary>
	/// The player's finishing position, read once in Start. Values 0 to 2 offer the next cup, and 2
	/// or more allows upgrade suggestions.
	/// </summary>
	private short posicionPlayer;

	private MenuFinalCopa botones;

	private string last_but_name;

	private NotificationPopup new_popup;

	private LocalInfo info;

	private ShopItemInfo item_display;

	private ShopItemInfo item_display_anterior;

	/// <summary>
	/// Index into info.shop_item_list of the item being offered. A value of -1 makes
	/// NotificationUpgradeYellowFlower pick a new random index, and 12 marks the power-up offer so
	/// that CancelPurchase can show the same offer again.
	/// </summary>
	private int item_up_prod;

	public override void Awake()
	{
		info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
	}

	public override void Start()
	{
		botones = (((Component)transform.parent).GetComponent("MenuFinalCopa") as MenuFinalCopa);
		EndOfCup endOfCup = GameObject.Find("EndOfCup").GetComponent("EndOfCup") as EndOfCup;
		// The short cast keeps whatever ObtenerPosicionPlayer returns. The switch in click2
		// compares it against 0 to 2.
		posicionPlayer = (short)endOfCup.ObtenerPosicionPlayer();
	}

	public override void reproducirSonido()
	{
		// No sound plays when the gold record (3) is pending.
		if (info.usuario.newCupRecord != 3)
		{
			if (last_but_name == "bt_next")
			{
				info.ReproducirSonido(1);
			}
			if (last_but_name == "bt_next_cup")
			{
				info.ReproducirSonido(15);
			}
			if (last_but_name == "bt_play_again")
			{
				info.ReproducirSonido(15);
			}
			if (last_but_name == "bt_main_menu")
			{
				info.ReproducirSonido(15);
			}
		}
	}

	public override void click()
	{
		// Stored here because ContinueAfterPrice and Exit run later from popup callbacks and need
		// to know which button started the flow.
		last_but_name = gameObject.name;
		Mueble mueble;
		// Picks the gold, silver or bronze furniture of the cup just finished (info.end_of_cup).
		// Any other record value means there is no prize.
		if (info.usuario.newCupRecord == 3)
		{
			mueble = (info.mueblesDB[info.jetbee_cups[info.end_of_cup].cup_mueble_gold] as Mueble);
		}
		else if (info.usuario.newCupRecord == 2)
		{
			mueble = (info.mueblesDB[info.jetbee_cups[info.end_of_cup].cup_mueble_silver] as Mueble);
		}
		else if (info.usuario.newCupRecord == 1)
		{
			mueble = (info.mueblesDB[info.jetbee_cups[info.end_of_cup].cup_mueble_bronze] as Mueble);
		}
		else
		{
			mueble = null;
		}
		// A prize the user already owns skips the popup, and the button acts at once.
		if (mueble != null && !info.UserHasMueble(mueble.mueble))
		{
			new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			new_popup.gameObject.name = "CupPrizePopup";
			new_popup.ChangeHeader("n_header_tadaaa", 1);
			new_popup.ChangeImage("v_notification_box");
			new_popup.AddTextLine("You got the cup as a furniture");
			new_popup.AddTextLine("for your Sweet Home!");
			new_popup.AddButton("m_btext_accept", ContinueAfterPrice, 0, false);
			ShopItemInfo shopItemInfo = new ShopItemInfo();
			if (mueble != null)
			{
				// The furniture number is offset by 2000 to form the shop id, so furniture 5 gives
				// shopId 2005.
				shopItemInfo.shopId = 2000 + mueble.mueble;
				shopItemInfo.name = mueble.nombre;
				shopItemInfo.iconName = mueble.imagen;
				shopItemInfo.value = mueble.precio;
				shopItemInfo.category = ShopItemCategories.Furniture;
				// The flag becomes true when the furniture is found either in the stored inventory
				// or placed in the house. A new unit is added only when it is in neither.
				bool flag = false;
				int i = 0;
				for (; i < info.muebles_inventario.Count; i++)
				{
					if ((info.muebles_inventario[i] as MuebleInv).mueble == mueble.mueble)
					{
						flag = true;
						break;
					}
				}
				i = 0;
				for (; i < info.muebles_casa.Count; i++)
				{
					if ((info.muebles_casa[i] as MueblePos).mueble == mueble.mueble)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					MuebleInv muebleInv = new MuebleInv();
					muebleInv.mueble = mueble.mueble;
					muebleInv.unidades = 1;
					info.muebles_inventario.Add(muebleInv);
				}
			}
			// Because the accept button calls ContinueAfterPrice, the button action is deferred
			// until the prize popup is dismissed.
			StartCoroutine_Auto(PutMuebleInNotification(new_popup, shopItemInfo));
		}
		else
		{
			click2(last_but_name);
		}
		// Cleared in both branches, so a second click neither grants the prize again nor mutes the
		// sound in reproducirSonido.
		info.usuario.newCupRecord = 0;
	}

	public virtual void ContinueAfterPrice()
	{
		// Closes the prize popup before running the deferred button action.
		Destroy(GameObject.Find("CupPrizePopup"));
		click2(last_but_name);
	}

	public virtual IEnumerator PutMuebleInNotification(NotificationPopup new_popup, ShopItemInfo item_picked)
	{
		// Shifts the popup 1000 units along z before its market info is filled in.
		new_popup.transform.localPosition = new Vector3(z: new_popup.transform.localPosition.z + 1000f, x: new_popup.transform.localPosition.x, y: new_popup.transform.localPosition.y);
		yield return StartCoroutine_Auto(new_popup.ChangeMarketInfo(item_picked));
	}

	public virtual void click2(string but_name)
	{
		// Uses Unity's object-to-bool test, so this also re-finds info if the component was
		// destroyed.
		if (!info)
		{
			info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		}
		if (but_name == "bt_next")
		{
			Destroy(GameObject.Find("RedesSociales"));
			Destroy(GameObject.Find("bt_next"));
			// Positions 0 to 2 look for another cup to offer. Any other position enables buttons 1
			// and 2 instead.
			switch (posicionPlayer)
			{
			case 0:
			case 1:
			case 2:
			{
				bool flag = false;
				// The search starts at the cup after the finished one, at the last selected
				// difficulty. For example, with end_of_cup 3 and 6 cups, it checks cups 4 and 5,
				// then restarts at cup 1 on the next difficulty.
				int num = info.end_of_cup + 1;
				int i = info.usuario.last_difficult_selected;
				for (; i < info.numdificulties; i++)
				{
					for (int num2 = num; num2 < info.jetbee_cups.Length; num2++)
					{
						if (info.ComprobarCopa(num2, i))
						{
							flag = true;
							num = num2;
							break;
						}
					}
					if (flag)
					{
						break;
					}
					// Later difficulties start at cup 1, not at cup 0.
					num = 1;
				}
				// A cup found by ComprobarCopa becomes the selection for the next cup, and buttons
				// 0 and 2 are enabled.
				if (flag)
				{
					botones.Boton(0, estado: true);
					botones.Boton(2, estado: true);
					info.usuario.last_cup_selected = num;
					info.usuario.last_difficult_selected = i;
				}
				else
				{
					// With no cup left, only button 2 is enabled, and the main menu button is
					// moved down to y = -4.4.
					botones.Boton(2, estado: true);
					Vector3 localPosition = GameObject.Find("bt_main_menu").transform.localPosition;
					localPosition.y = -4.4f;
					GameObject.Find("bt_main_menu").transform.localPosition = localPosition;
				}
				break;
			}
			default:
				botones.Boton(1, estado: true);
				botones.Boton(2, estado: true);
				break;
			}
		}
		// After "bt_next" the method stops here. Only the three leaving buttons go on to reminders
		// and Exit.
		if (!(but_name == "bt_next_cup") && !(but_name == "bt_play_again") && !(but_name == "bt_main_menu"))
		{
			return;
		}
		// The rating request needs a position below 3, last_cup_selected equal to 2 and the
		// rateApp flag still set. NotificationRateIt clears that flag so the request is asked
		// once.
		if (posicionPlayer < 3 && info.usuario.last_cup_selected == 2 && info.usuario.rateApp)
		{
			StartCoroutine_Auto(NotificationRateIt());
		}
		if (posicionPlayer >= 2)
		{
			item_up_prod = -1;
			// Suggestions are rate-limited: at least 0.25 hours (15 minutes) must have passed
			// since the last one, and the timestamp is refreshed as soon as this check passes.
			if (!((System.DateTime.Now - info.usuario.last_upgrade_suggestion).TotalHours <= 0.25))
			{
				info.usuario.last_upgrade_suggestion = System.DateTime.Now;
				// Users with no power-ups are offered a pack. Users with all four levels still at
				// 1 are offered the yellow flower upgrade instead.
				if (info.usuario.powerUps == 0)
				{
					info.usuario.last_upgrade_suggestion = System.DateTime.Now;
					StartCoroutine_Auto(NotificationPowerUps());
				}
				else if (info.usuario.blue_flower_lvl == 1 && info.usuario.yellow_flower_lvl == 1 && info.usuario.red_flower_lvl == 1 && info.usuario.honey_lvl == 1)
				{
					info.usuario.last_upgrade_suggestion = System.DateTime.Now;
					StartCoroutine_Auto(NotificationUpgradeYellowFlower());
				}
			}
		}
		// A reminder coroutine runs up to its first yield inside StartCoroutine, so it has already
		// set reminder when no ReminderPopup was present. In that case leaving is left to the
		// popup's buttons.
		if (!reminder)
		{
			CancelReminder();
		}
	}

	public virtual IEnumerator NotificationRateIt()
	{
		GameObject reminder_popup = GameObject.Find("ReminderPopup");
		// Waits until any earlier reminder popup is destroyed, because every reminder reuses the
		// name "ReminderPopup".
		while ((bool)reminder_popup)
		{
			yield return new WaitForSeconds(0.33f);
		}
		reminder = true;
		info.usuario.rateApp = false;
		new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
		new_popup.transform.parent = Camera.main.transform;
		new_popup.transform.localPosition = new Vector3(new_popup.transform.localPosition.x, new_popup.transform.localPosition.y, 0.5f);
		new_popup.gameObject.name = "ReminderPopup";
		new_popup.ChangeHeader("n_header_wait", 1);
		new_popup.ChangeImage("n_illust_atencion");
		new_popup.AddTextLine("Do you like JetBee?");
		new_popup.AddTextLine("Bimmy would be super happy");
		new_popup.AddTextLine("if you could rate it!");
		new_popup.AddButton("m_btext_accept", RateIt, 0, false);
		new_popup.AddButton("home_ranking_but_cancel", CancelReminder, 0, false);
		new_popup.RepositionNotification(false);
	}

	public virtual IEnumerator NotificationUpgradeYellowFlower()
	{
		reminder = true;
		GameObject reminder_popup = GameObject.Find("ReminderPopup");
		while ((bool)reminder_popup)
		{
			yield return new WaitForSeconds(0.33f);
		}
		if (item_up_prod < 0)
		{
			// Picks an odd index from 17 upward. For example, a Random.value of 0.6 gives
			// floor(2.4) = 2 and index 21. Since item_up_prod only resets in click2, a retry
			// through CancelPurchase shows the same item.
			item_up_prod = (int)(17f + Mathf.Floor(UnityEngine.Random.value * 4f) * 2f);
		}
		item_display = info.shop_item_list[item_up_prod];
		item_display_anterior = item_display;
		((PlayerItemsDisplay)(Camera.main.transform.FindChild("PlayerItemsDisplay").GetComponent(typeof(PlayerItemsDisplay)))).bForceShowCoins = true;
		new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
		new_popup.transform.parent = Camera.main.transform;
		new_popup.transform.localPosition = new Vector3(new_popup.transform.localPosition.x, new_popup.transform.localPosition.y, 0.5f);
		new_popup.gameObject.name = "ReminderPopup";
		// Declining exits through CancelReminder, and accepting starts AcceptReminder. The text
		// lines are replaced after the buy layout is built.
		yield return StartCoroutine_Auto(new_popup.MakeBuyNotification(CancelReminder, delegate
		{
			StartCoroutine_Auto(AcceptReminder());
		}, item_display, null, 0));
		new_popup.CleanTextLines();
		new_popup.AddTextLine("Remember that you can upgrade");
		new_popup.AddTextLine("your Jet-B at the Shop.");
		new_popup.AddTextLine("Upgrade Yellow Flower now?");
		new_popup.RepositionNotification(false);
	}

	public virtual IEnumerator NotificationPowerUps()
	{
		GameObject reminder_popup = GameObject.Find("ReminderPopup");
		while ((bool)reminder_popup)
		{
			yield return new WaitForSeconds(0.33f);
		}
		reminder = true;
		// The fixed index 12 is also what CancelPurchase checks to show this offer again.
		item_up_prod = 12;
		item_display = info.shop_item_list[item_up_prod];
		item_display_anterior = item_display;
		((PlayerItemsDisplay)(Camera.main.transform.FindChild("PlayerItemsDisplay").GetComponent(typeof(PlayerItemsDisplay)))).bForceShowCoins = true;
		new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
		new_popup.transform.parent = Camera.main.transform;
		new_popup.transform.localPosition = new Vector3(new_popup.transform.localPosition.x, new_popup.transform.localPosition.y, 0.5f);
		new_popup.gameObject.name = "ReminderPopup";
		yield return StartCoroutine_Auto(new_popup.MakeBuyNotification(CancelReminder, delegate
		{
			StartCoroutine_Auto(AcceptReminder());
		}, item_display, null, 0));
		new_popup.CleanTextLines();
		new_popup.AddTextLine("Use Power-Ups to crush");
		new_popup.AddTextLine("the other bees.");
		new_popup.AddTextLine("Buy a Power-Up pack now?");
		new_popup.RepositionNotification(false);
	}

	public virtual void RateIt()
	{
		object game_url = LocalInfo.game_url;
		if (!(game_url is string))
		{
			// LocalInfo.game_url is stored as an object, so it goes through the Boo runtime
			// coercion to string before OpenURL.
			game_url = RuntimeServices.Coerce(game_url, typeof(string));
		}
		Application.OpenURL((string)game_url);
		CancelReminder();
	}

	public virtual IEnumerator AcceptReminder()
	{
		// Users with enough coins buy at once. Otherwise the offer is replaced by the coin pack at
		// shop index 0.
		if (info.usuario.coins >= item_display.value)
		{
			StartCoroutine_Auto(MakePurchase());
			yield break;
		}
		Destroy(GameObject.Find("ReminderPopup"));
		// Destroy only takes effect at the end of the frame, so the old popup is usually still
		// found here and the loop waits for it to disappear.
		GameObject reminder_popup = GameObject.Find("ReminderPopup");
		while ((bool)reminder_popup)
		{
			yield return new WaitForSeconds(0.33f);
		}
		new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
		new_popup.gameObject.name = "ReminderPopup";
		// Cancelling the coin offer brings back the original reminder through CancelPurchase.
		StartCoroutine_Auto(new_popup.MakeBuyNotification(CancelPurchase, AcceptMoreCoins, info.shop_item_list[0], null, 1));
	}

	public virtual void CancelReminder()
	{
		StartCoroutine_Auto(Exit());
	}

	public virtual IEnumerator Exit()
	{
		Destroy(GameObject.Find("ReminderPopup"));
		// "bt_next_cup" and "bt_play_again" start a new cup and flag bComingFromCup before loading
		// the menu. "bt_main_menu" loads the menu without them, and any other name only closes the
		// popup.
		if (!(last_but_name == "bt_next_cup") && !(last_but_name == "bt_play_again"))
		{
			if (last_but_name == "bt_main_menu")
			{
				info.level_should_load = "Menu Principal";
				info.setDestiniLoad(TiposPantallas.MenuPrincipal);
				info.bOpenWelcomeMenu = true;
				yield return StartCoroutine_Auto(info.loadingScreen("Marron", string.Empty, false, false));
			}
		}
		else
		{
			info.StartNewCup();
			info.level_should_load = "Menu Principal";
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			info.bOpenWelcomeMenu = true;
			info.bComingFromCup = true;
			yield return StartCoroutine_Auto(info.loadingScreen("Marron", string.Empty, false, false));
		}
	}

	public virtual void AcceptMoreCoins()
	{
		item_display = info.shop_item_list[0];
		// A non-empty priceLocale means the store price is available, so the purchase proceeds.
		// Without it, a message asks for an internet connection.
		if (item_display.priceLocale != string.Empty)
		{
			StartCoroutine_Auto(MakePurchase());
			StartCoroutine_Auto(CloseCoinsOffer());
			return;
		}
		NotificationPopup notificationPopup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
		notificationPopup.gameObject.name = "NotificationPopup";
		notificationPopup.ChangeHeader("n_header_attention", 1);
		notificationPopup.AddButton("m_btext_accept", delegate
		{
			Destroy(GameObject.Find("NotificationPopup"));
		}, 0, false);
		notificationPopup.ChangeImage("n_illust_sad");
		notificationPopup.AddTextLine("You need internet connection to buy.");
		notificationPopup.AddTextLine("Connect to internet and try again.");
		notificationPopup.RepositionNotification(false);
	}

	public virtual IEnumerator MakePurchase()
	{
		// Coin-priced items play the coin animation. Items paid with money go through a
		// StoreKitUnity purchase of one unit.
		if (!item_display.pay_in_money())
		{
			info.InitCoinAnim(item_display);
		}
		else
		{
			StoreKitUnity.purchaseProduct(item_display.productStoreId, 1);
		}
		// While a store purchase is pending, the popup window is hidden and a status line is shown
		// instead.
		if (StoreKitUnity.WaitingForPurchase())
		{
			LocalInfo.MutantSetActiveRecursively(new_popup.transform.FindChild("window").gameObject, false);
			new_popup.ChangeInfoBar("Completing transaction...");
		}
		while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
		{
			yield return null;
		}
		// Coin items always count as bought, while money items count only if the store transaction
		// succeeded. Bought items are logged, saved and applied through MenuFleaMarket.
		if (item_display.pay_in_money() && StoreKitUnity.isOKTransaction() || !item_display.pay_in_money())
		{
			FlurryUnityPlugin.LogEventWithParams("Buy in FleaMarket", item_display.name, "Item");
			info.SaveTransaction(item_display);
			MenuFleaMarket.StaticMakePurchase(item_display);
		}
		else if (item_display.pay_in_money() && !StoreKitUnity.isOKTransaction() && StoreKitUnity.ShowFailedTransaction())
		{
			// Only for failures that StoreKitUnity reports as worth showing. Accepting the message
			// closes it and leaves through CancelReminder.
			Destroy(GameObject.Find("ReminderPopup"));
			NotificationPopup noInternet_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			noInternet_popup.gameObject.name = "NoInternetNotificationPopup";
			noInternet_popup.ChangeHeader("n_header_attention", 1);
			noInternet_popup.AddButton("m_btext_accept", delegate
			{
				Destroy(GameObject.Find("NoInternetNotificationPopup"));
				CancelReminder();
			}, 0, false);
			noInternet_popup.ChangeImage("n_illust_sad");
			noInternet_popup.AddTextLine("The transaction failed.");
			noInternet_popup.AddTextLine("Try later.");
			noInternet_popup.RepositionNotification(false);
			yield break;
		}
		while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
		{
			yield return null;
		}
		((PlayerItemsDisplay)(Camera.main.transform.FindChild("PlayerItemsDisplay").GetComponent(typeof(PlayerItemsDisplay)))).bForceShowCoins = false;
		// After buying the coin pack, the original offer is shown again so it can now be paid with
		// coins. Any other purchase ends the flow.
		if (RuntimeServices.EqualityOperator(item_display, info.shop_item_list[0]))
		{
			CancelPurchase();
		}
		else
		{
			CancelReminder();
		}
	}

	public virtual IEnumerator CloseCoinsOffer()
	{
		Destroy(GameObject.Find("window"));
		yield return new WaitForSeconds(0.33f);
	}

	public virtual void CancelPurchase()
	{
		Destroy(GameObject.Find("ReminderPopup"));
		// Index 12 re-shows the power-up offer. Any other index re-shows the yellow flower offer
		// with the same stored item.
		if (item_up_prod == 12)
		{
			StartCoroutine_Auto(NotificationPowerUps());
		}
		else
		{
			StartCoroutine_Auto(NotificationUpgradeYellowFlower());
		}
	}
}
