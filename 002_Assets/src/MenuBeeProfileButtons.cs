/*
 * Three menu button handlers that each pick their action from their own GameObject's name. The
 * profile buttons open a touch keyboard to edit the player name, and Update cleans and limits the
 * typed text each frame. They also switch profile sub-windows through
 * MainMenuBeeProfile.ChangeWindow, commit the selected country, body and trail on accept, and
 * toggle Facebook auto-posting. The buy button turns a custom body or trail id into a ShopItemInfo
 * and shows a buy popup, then pays in coins or through StoreKitUnity; if coins are short it offers
 * a coin pack and reopens the custom buy afterwards. Popups are found again by the GameObject
 * names given when they are created, so those names must match. The bee-of-the-week button closes,
 * sends or opens that panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MenuBeeProfileButtons : ButtonCallback
{
	/// <summary>
	/// Resolved in Awake from the scene objects named "Menu Principal" and "LocalInfo", so both
	/// must exist before this component wakes.
	/// </summary>
	MainMenu mainMenu;
	LocalInfo info;
	bool premiarMail = false;

	/// <summary>
	/// The flag is static, so every instance reports the keyboard as open while any name edit is in
	/// progress.
	/// </summary>
	public static bool IsKeyboardOpened()
	{
		return block_by_keyboard;
	}
	
	override public void reproducirSonido()
	{
		// No click sound while the keyboard is up, in step with click ignoring input then.
		if (!block_by_keyboard) info.ReproducirSonido (1);
	}
	
	override public void click()
	{
		// Blocks every profile button, including this one, until Update sees the keyboard finish.
		if (block_by_keyboard) return;

		ShowAndWaitInput ();
	}
	
	virtual public void ShowAndWaitInput()
	{
		// Looked up on each click; the name-edit and Facebook branches do not use it.
		MainMenuBeeProfile mmProfile =  (MainMenuBeeProfile) mainMenu.transform.FindChild("mainmenu_beeprofile").GetComponent(typeof(MainMenuBeeProfile));

		// A button whose name matches none of these branches does nothing.
		if(this.gameObject.name == "bt_editname")
		{
			// The keyboard starts with the current name, and name_start_y keeps the label's
			// resting height so Update can bob it and later put it back.
			keyboard = TouchScreenKeyboard.Open(info.usuario.name,TouchScreenKeyboardType.ASCIICapable);
			block_by_keyboard = true;
			editor_tmp_text = info.usuario.name;
			name_start_y = transform.parent.FindChild("profile_beename_txt").localPosition.y;
		}
		else if(this.gameObject.name == "bt_editcountry")
		{
			mmProfile.StartCoroutine(mmProfile.ChangeWindow(1));
			info.ChangeFlag();
		}
		else if(this.gameObject.name == "bt_acceptcountry")
		{
			// The country is written only here on accept; bt_editcountry only switches to window
			// 1, and ChangeWindow(0) is the window shown after each accept.
			info.usuario.codCountry = mmProfile.selected_country_id;
			mmProfile.StartCoroutine(mmProfile.ChangeWindow(0));
		}
		else if(this.gameObject.name == "bt_editbeecustom")
		{
			mmProfile.StartCoroutine(mmProfile.ChangeWindow(2));
		}
		else if(this.gameObject.name == "bt_acceptbeecustom")
		{
			// Body and trail are committed together from the picker's current selections.
			info.usuario.SetCustomBody(mmProfile.selected_body_id,info);
			info.usuario.SetCustomTrail(mmProfile.selected_trail_id,info);
			mmProfile.StartCoroutine(mmProfile.ChangeWindow(0));
		}
		else if(this.gameObject.name == "profile_facebook_but_back")
		{
			GameObject dot = gameObject.transform.FindChild("profile_facebook_but_dot").gameObject;
			if(dot) LocalInfo.MutantSetActiveRecursively(dot,!dot.activeInHierarchy);

			// Read after the toggle, so the setting follows the dot: a visible dot becomes hidden
			// and auto posting becomes false.
			info.usuario.auto_facebook_post = dot.activeInHierarchy;
		}
	}
	
	override public void Awake()
	{
		mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
	
	[System.NonSerialized]
	private static bool block_by_keyboard = false;
	/// <summary>
	/// Non-null exactly while a name edit is running; Update uses this as its state.
	/// </summary>
	private TouchScreenKeyboard keyboard;
	private float name_start_y;
	private string editor_tmp_text;
	
	override public void Update()
	{
		// Once the user finishes, the text is committed, the keyboard released, the global block
		// cleared and the label returned to its start height.
		if(keyboard != null  &&  keyboard.done)
		{
			info.usuario.name = keyboard.text;
			keyboard = null;
			block_by_keyboard = false;
			
			transform.parent.FindChild("profile_beename_txt").localPosition = new Vector3(transform.parent.FindChild("profile_beename_txt").localPosition.x,name_start_y,transform.parent.FindChild("profile_beename_txt").localPosition.z);
			// For example, "ABCDEFGHIJKL" becomes "ABCDEFGHIJ", and an empty name reverts to
			// user_backup.name.
			if(info.usuario.name.Length > 10) info.usuario.name = info.usuario.name.Substring(0,10); else if(info.usuario.name.Length == 0) info.usuario.name = info.user_backup.name;
		}
		else if(keyboard != null)
		{
			// While typing, the text is cut to 10 characters and every character not in
			// TextManager.all_characters is dropped. The cleaned text is written back to the
			// keyboard and mirrored live into the user's name.
			if(keyboard.text.Length > 10) keyboard.text = keyboard.text.Substring(0,10);
			string text = "";
			for(int i=0;i<keyboard.text.Length;i++) if(TextManager.all_characters.Contains(""+keyboard.text[i])) text += keyboard.text[i];
			keyboard.text = text;
			
			info.usuario.name = keyboard.text;
		}
		
		if(keyboard != null)
		{
			// PingPong(t*0.88, 0.125) moves between 0 and 0.125 above the start height, taking
			// about 0.14 s each way. The done branch clears keyboard first, so its reset position
			// is not overwritten.
			transform.parent.FindChild("profile_beename_txt").localPosition = new Vector3(transform.parent.FindChild("profile_beename_txt").localPosition.x,name_start_y + Mathf.PingPong(Time.realtimeSinceStartup * 0.88f,0.125f),transform.parent.FindChild("profile_beename_txt").localPosition.z);
		}

		if (premiarMail && StoreKitUnity.mail_sended) {
			// The flag is cleared before the reward coroutine starts, so one sent mail grants one
			// reward.
			StoreKitUnity.mail_sended = false;
			StartCoroutine (info.gratsMandarMail ());
				}
	}
}






[System.Serializable]
public class MenuBeeSelectBuyButton : ButtonCallback
{
	LocalInfo info;
	MainMenuBeeSelect beeselect;
	/// <summary>
	/// Either a custom body or trail id_name, or the special value "download", which triggers the
	/// download flow instead of a purchase.
	/// </summary>
	public string presh_item;
	/// <summary>
	/// Set from the coin offer popup's selection in AcceptMoreCoins and bought in MakePurchase.
	/// </summary>
	ShopItemInfo coin_item;
	/// <summary>
	/// A single instance created here and overwritten on each buy click, then reused by
	/// ReopenCustomBuy.
	/// </summary>
	ShopItemInfo custom_item;

	public MenuBeeSelectBuyButton()
	{
		custom_item = new ShopItemInfo();
	}

	override public void Start()
	{
		beeselect = (MainMenuBeeSelect) GameObject.Find("mainmenu_beeselect").GetComponent(typeof(MainMenuBeeSelect));
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}

	override public void click()
	{
		StartCoroutine(do_click());
	}

	virtual public IEnumerator do_click()
	{
		// Looked up again in case Start has not run or the reference was lost.
		if(!beeselect) beeselect = (MainMenuBeeSelect) GameObject.Find("mainmenu_beeselect").GetComponent(typeof(MainMenuBeeSelect));

		if(presh_item != "download")
		{
			GameObject notification = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
			notification.name = "CustomBuyNotificationPopup";

			//REM: search item id
			CustomInfo ifound = null; int ishop_id = 0; bool ibody = false;
			// ishop_id counts the entries passed before the match, and bodies are searched first.
			// Example: the third body gives shopId 10002; if no body matches, the counter resets
			// and the fourth trail gives 20003.
			foreach(CustomInfo item in info.custom_bodies_list) if(item.id_name == presh_item)
			{
				ifound = item; ibody = true; break;
			}
			else ishop_id++;

			if(ifound == null)
			{
				ishop_id = 0;
				foreach(CustomInfo item in info.custom_trails_list) if(item.id_name == presh_item)
					{
						ifound = item; break;
					}
					else ishop_id++;
			}

			if(ifound != null)
			{
				custom_item.shopId = (ibody ? 10000 : 20000) + ishop_id;
				custom_item.name = ifound.name; custom_item.iconName = ifound.id_name;
				custom_item.description = ifound.description;
				custom_item.value = ifound.value;
				custom_item.category = ShopItemCategories.Custom;

				PlayerItemsDisplay playeritemsdisplay = (PlayerItemsDisplay) FindObjectOfType(typeof(PlayerItemsDisplay));
				// Coins stay visible while the buy popup is open; CancelPurchase turns this off
				// again.
				if(playeritemsdisplay) playeritemsdisplay.bForceShowCoins = true;
				
				float start_pos = notification.transform.localPosition.x;
				// The popup sits 1000 units to the right while MakeBuyNotification builds it, then
				// moves to x 0 once that coroutine finishes.
				notification.transform.localPosition = new Vector3(start_pos + 1000,notification.transform.localPosition.y,notification.transform.localPosition.z);
				yield return StartCoroutine(((NotificationPopup) notification.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(CancelPurchase,AcceptCustom,custom_item,null,0));
				int start_pos2 = 0;
				notification.transform.localPosition = new Vector3(start_pos2,notification.transform.localPosition.y,notification.transform.localPosition.z);
			}
		}
		else
		{
			// Download path: show the loading screen, check which customs are already local,
			// download the rest, rebuild the scroll bars, then hide the loading screen.
			info.setDestiniLoad(TiposPantallas.MenuPrincipalProfile);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));

			info.HasAllBodiesInLocal(); info.HasAllTrailsInLocal(); info.HasAllSpecialsInLocal();
			yield return StartCoroutine(info.CheckCustomsDownload());

			yield return StartCoroutine(beeselect.InitScrollBars(true));

			yield return StartCoroutine(info.loadingScreen(string.Empty,"Blanco"));
		}
	}

	virtual public void CancelPurchase()
	{
		// Found by the name given at creation, so this also closes the popup reopened by
		// ReopenCustomBuy.
		Destroy(GameObject.Find("CustomBuyNotificationPopup"));
		
		PlayerItemsDisplay playeritemsdisplay = (PlayerItemsDisplay) FindObjectOfType(typeof(PlayerItemsDisplay));
		if(playeritemsdisplay) playeritemsdisplay.bForceShowCoins = false;
	}

	virtual public void AcceptCustom()
	{
		// Only the window child is removed; the popup stays so DoPurchaseCustom can show progress
		// on it, and CancelPurchase removes it at the end.
		Destroy(GameObject.Find("CustomBuyNotificationPopup").transform.FindChild("window").gameObject);

		StartCoroutine(DoPurchaseCustom());
	}

	virtual public IEnumerator DoPurchaseCustom()
	{
		ShopItemInfo item = custom_item; //de momento solo los customos. No me voy a complicar la vida para meter las otras cosas en el mismo script.
		
		// Real-money items always go ahead here; coin items need coins >= value, so 50 coins
		// against a price of 80 takes the coin-offer branch.
		if(item.pay_in_money() || info.usuario.coins >= item.value)
		{
			if(!item.pay_in_money()) info.InitCoinAnim(item);
			else StoreKitUnity.purchaseProduct(item.productStoreId,1);

			GameObject notification = GameObject.FindWithTag("NotificationPopup");
			if(StoreKitUnity.WaitingForPurchase())
			{
				Destroy(notification.transform.FindChild("window").gameObject);
				((NotificationPopup) notification.GetComponent(typeof(NotificationPopup))).ChangeInfoBar("Completing transaction...");
			}
			while(StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim()) yield return null;

			// Coin purchases are always recorded; money purchases only when the store reports a
			// successful transaction.
			if((item.pay_in_money() == true && StoreKitUnity.isOKTransaction() == true) || item.pay_in_money() == false)
			{
				info.SaveTransaction(item);
				MenuFleaMarket.StaticMakePurchase(item);
			}

			while(StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim()) yield return null;
			
			//REM: final. reconfiguro datos que quiero dejar visibles.
			StartCoroutine(beeselect.InitScrollBars(false));

			// Runs on both success and failure: the popup is closed and the forced coin display
			// reset.
			CancelPurchase();
		}
		else
		{
			// The custom popup is closed before the coin offer replaces it, and getItemCoinNeeded
			// supplies the packs shown in mode 1.
			CancelPurchase();
			
			GameObject notification = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
			notification.name = "MoreCoinsNotificationPopup";

			PlayerItemsDisplay playeritemsdisplay = (PlayerItemsDisplay) FindObjectOfType(typeof(PlayerItemsDisplay));
			if(playeritemsdisplay) playeritemsdisplay.bForceShowCoins = true;
			UnityScript.Lang.Array coin_item = info.getItemCoinNeeded();

			StartCoroutine(((NotificationPopup) notification.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(CancelMoreCoins,AcceptMoreCoins,null,coin_item,1));
		}
	}

	virtual public void CancelMoreCoins()
	{
		Destroy(GameObject.Find("MoreCoinsNotificationPopup"));

		PlayerItemsDisplay playeritemsdisplay = (PlayerItemsDisplay) FindObjectOfType(typeof(PlayerItemsDisplay));
		if(playeritemsdisplay) playeritemsdisplay.bForceShowCoins = false;
	}

	virtual public void AcceptMoreCoins()
	{
		coin_item =  ((NotificationPopup) GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup))).selected_item;

		Destroy(GameObject.Find("MoreCoinsNotificationPopup").transform.FindChild("window").gameObject);

		// An empty localized price is taken as the store being unreachable, so the no-internet
		// message is shown instead of a purchase.
		if(coin_item.priceLocale != string.Empty)
			StartCoroutine(MakePurchase());
		else
		{
			Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
			
			NotificationPopup noInternet_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			noInternet_popup.name = "NotificationPopup";
			
			noInternet_popup.ChangeHeader("n_header_attention",1);
			noInternet_popup.AddButton("m_btext_accept",delegate {
				Destroy(GameObject.Find("NotificationPopup"));
			},0,false);
			noInternet_popup.ChangeImage("n_illust_sad");
			noInternet_popup.AddTextLine("You need internet connection to buy.");
			noInternet_popup.AddTextLine("Connect to internet and try again.");
			noInternet_popup.RepositionNotification(false);
		}
	}

	virtual public IEnumerator MakePurchase ()
	{
		NotificationPopup new_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup));

		StoreKitUnity.purchaseProduct(coin_item.productStoreId,1);
		if(StoreKitUnity.WaitingForPurchase())
		{
			LocalInfo.MutantSetActiveRecursively(new_popup.transform.FindChild("window").gameObject,false);
			new_popup.ChangeInfoBar("Completing transaction...");
		}
		while(StoreKitUnity.WaitingForPurchase()) yield return new WaitForSeconds(0.33f);

		// On success the coins are credited, the offer is closed, and the custom buy popup is
		// shown again so the user can finish the original purchase.
		if(StoreKitUnity.isOKTransaction() == true)
		{
			info.SaveTransaction(coin_item);
			MenuFleaMarket.StaticMakePurchase(coin_item);
			
			while(StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim()) yield return null;

			Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
			StartCoroutine(CloseCoinsOffer());
			StartCoroutine(ReopenCustomBuy());
		}
		else
		{
			Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
			
			NotificationPopup noInternet_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			noInternet_popup.name = "NotificationPopup";
			
			noInternet_popup.ChangeHeader("n_header_attention",1);
			noInternet_popup.AddButton("m_btext_accept",delegate {
				Destroy(GameObject.Find("NotificationPopup"));
			},0,false);
			noInternet_popup.ChangeImage("n_illust_sad");
			noInternet_popup.AddTextLine("You need internet connection to buy.");
			noInternet_popup.AddTextLine("Connect to internet and try again.");
			noInternet_popup.RepositionNotification(false);
		}
	}

	virtual public IEnumerator ReopenCustomBuy ()
	{
		// Destroy takes effect at the end of the frame, so the offer popup destroyed in
		// MakePurchase is still found here; the loop then waits until it is really gone before
		// building the new popup.
		NotificationPopup new_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup));
		while(new_popup) yield return null;

		GameObject notification = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
		notification.name = "CustomBuyNotificationPopup";
		
		float start_pos = notification.transform.localPosition.x;
		notification.transform.localPosition = new Vector3(start_pos + 1000,notification.transform.localPosition.y,notification.transform.localPosition.z);
		yield return StartCoroutine(((NotificationPopup) notification.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(CancelPurchase,AcceptCustom,custom_item,null,0));
		int start_pos2 = 0;
		notification.transform.localPosition = new Vector3(start_pos2,notification.transform.localPosition.y,notification.transform.localPosition.z);
	}

	virtual public IEnumerator CloseCoinsOffer ()
	{
		// Removes the first object named "window" that Find returns.
		Destroy(GameObject.Find("window"));

		yield return new WaitForSeconds(0.33f);
	}
}

[System.Serializable]
public class MenuButtonBeeOfTheWeek : ButtonCallback
{
	LocalInfo info;

	override public void Start()
	{
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	}

	override public void reproducirSonido()
	{
		info.ReproducirSonido(1);
	}
	
	override public void click()
	{
		// A button whose name matches none of these branches does nothing.
		if(this.gameObject.name == "bt_accept_beeoftheweek")
		{
			Destroy(GameObject.Find("mainmenu_beeoftheweek"));
		}
		else if(this.gameObject.name == "bt_send_beeoftheweek")
		{
			// Sending reuses the info panel's Facebook button click and sets the Facebook section
			// to "Send", then closes the panel.
			GameObject menu_principal = GameObject.Find("Menu Principal");
			if(menu_principal)
			{
				((MainMenuFacebookLogin) menu_principal.transform.FindChild("mainmenu_infopanel/bt_facebook").GetComponent(typeof(MainMenuFacebookLogin))).click();
				((MainMenu) menu_principal.GetComponent(typeof(MainMenu))).apartadoFacebook = "Send";
			}

			Destroy(GameObject.Find("mainmenu_beeoftheweek"));
		}
		else if(this.gameObject.name == "bt_bee_of_the_week")
		{
			MainMenu mainmenu = (MainMenu) GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
			if(info.EsAccesible("bee of the week",true))
			{
				//REM: mira de chequear si necesito download o no y si necesito download, muestra diálogo.
				if(info.IsBodyInLocal(info.usuario.bee_letter_gift.Replace(":OK","")) != true)
				{
					StartCoroutine(info.NotifyDownloadBOTW());
				}
				else
				{
					// The panel is created only if it is not already a child of the main menu, and
					// it is activated either way.
					if(!mainmenu.transform.FindChild("mainmenu_beeoftheweek"))
					{
						GameObject mainmenu_beeoftheweek = Instantiate(Resources.Load("MainMenu/mainmenu_beeoftheweek")) as GameObject;
						mainmenu_beeoftheweek.name = "mainmenu_beeoftheweek";
						mainmenu_beeoftheweek.transform.parent = mainmenu.transform;
					}
					
					LocalInfo.MutantSetActiveRecursively(mainmenu.transform.FindChild("mainmenu_beeoftheweek").gameObject,true);
				}
			}
		}
	}
}
