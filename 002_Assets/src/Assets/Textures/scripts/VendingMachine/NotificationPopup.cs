/*
 * Builds and lays out a modal notification box in front of the main camera. Callers clear it, then
 * set a header style, images, text lines, buttons and shop item panels, and then call
 * RepositionNotification, which stacks everything from the top of the box downward and resizes the
 * box to fit. Content lives as clones of hidden template objects in current_text, current_buttons
 * (with a parallel list of callbacks) and current_items, and each Clean method destroys its own
 * clones. Shop panels load item thumbnails through the LocalInfo object inside coroutines, so
 * ChangeMarketInfo, ChangeMarketInfoMulti and MakeBuyNotification must run under StartCoroutine,
 * and they lay out only after their waits end. Update animates the header image and the trailing
 * dots while the info bar shows text.
 */
#pragma warning disable 109
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
/// <summary>
/// The component expects a child named window holding new_notification_box, the text and button
/// templates, box_image and the market and level panels, plus direct children notification_bee_bg,
/// info_bar and fondo. Awake and the layout code look these up by path and fail if any is missing.
/// </summary>
[System.Serializable]
public class NotificationPopup : MonoBehaviour
{
	/// <summary>
	/// Shared LocalInfo component, found or created in Awake. It supplies the language suffix for
	/// button sounds and the thumbnail requests for shop items.
	/// </summary>
	private LocalInfo info;
	/// <summary>
	/// True while ChangeImage has a non-empty image name. RepositionNotification then reserves the
	/// image height and places the image at the top of the box.
	/// </summary>
	private bool image;
	private GameObject body_elem;
	private GameObject img_elem;
	private GameObject footer_elem;
	private GameObject header_elem;
	private GameObject headerlbl_elem;
	private GameObject bee_img_elem;
	private GameObject infobar_elem;
	private GameObject market_info_elem_center;
	private GameObject market_info_elem_button;
	private GameObject level_info_elem;
	public NotHeaderTex tex_head_normal;
	public NotHeaderTex tex_head_warn;
	public NotHeaderTex tex_head_continue;
	public NotHeaderTex tex_head_mision;
	/// <summary>
	/// Hidden template objects. AddTextLine and AddButton clone them, and RepositionNotification
	/// keeps the originals inactive so only the clones show.
	/// </summary>
	private GameObject text_tpl;
	private GameObject button_tpl;
	private GameObject button_big_tpl;
	/// <summary>
	/// Button backgrounds in normal/pressed pairs: index bg_id*2 and bg_id*2+1 for normal buttons,
	/// and 4 and 5 for big buttons. At least six entries are needed once a big button is used.
	/// </summary>
	public Texture2D[] tex_buttons_bg;
	/// <summary>
	/// current_buttons and current_buttons_callbacks are filled together, so index i of the
	/// callback list belongs to button i. Gift entries push null to keep the two lists aligned.
	/// </summary>
	public UnityScript.Lang.Array current_buttons = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array current_buttons_callbacks = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array current_text = new UnityScript.Lang.Array();
	private string current_img;
	private string current_header;
	private float current_height;
	/// <summary>
	/// Cloned shop item panels from ChangeMarketInfoMulti. RepositionNotification lays them out two
	/// per row.
	/// </summary>
	private UnityScript.Lang.Array current_items = new UnityScript.Lang.Array();
	public bool lock_button;
	/// <summary>
	/// Header image height recorded by ChangeHeaderImage. Update pulses the scale around this value
	/// and restores it when the info bar is empty.
	/// </summary>
	private float bee_img_elem_orig_scale;
	private ShopItemInfo market_info;
	public ShopItemInfo selected_item;
	/// <summary>
	/// Action invoked by SelectItem. MakeBuyNotification assigns it only after
	/// ChangeMarketInfoMulti has finished building the item panels.
	/// </summary>
	public object buy_item_callback;
	private string infobar_text = string.Empty;
	/// <summary>
	/// Vertical gap added between stacked elements, both when measuring the box height and when
	/// placing elements.
	/// </summary>
	public float inter_elem_dist;
	/// <summary>
	/// Extra top offset applied in RepositionNotification. Only ChangeMarketInfo sets it (to -0.5
	/// when the price is hidden), and nothing here sets it back, so later layouts of the same popup
	/// keep that value.
	/// </summary>
	private float header_margin;
	private GameObject back_button;
	/// <summary>
	/// realtimeSinceStartup of the last dot step in Update. It spaces the steps 0.25 s apart,
	/// independent of timeScale.
	/// </summary>
	private float last_infobar_change;
	/// <summary>
	/// Current dot suffix for the info bar. Update cycles it through ".", ".." and "...".
	/// </summary>
	private string infobar_points = "...";
	/// <summary>
	/// Prepares the popup once: it makes sure a LocalInfo object exists, centres the popup on the
	/// main camera, caches the child elements, applies the normal header textures, hides every
	/// optional element and template, and sets a default box size.
	/// </summary>
	public virtual void  Awake()
	{
		GameObject new_info = default(GameObject);
		// If no object named LocalInfo is in the scene, one is created from the LocalInfo resource
		// and given that exact name, so the Find on the next line and later lookups succeed.
		if (!(bool)GameObject.Find("LocalInfo"))
		{
			new_info = (GameObject)Instantiate(Resources.Load("LocalInfo"));
			new_info.name = "LocalInfo";
		}
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		// Only x and y follow the camera; the popup's own z is kept here. RepositionNotification
		// later reparents the popup to the camera and sets z by popup name.
		transform.position = new Vector3(Camera.main.transform.position.x, transform.position.y, transform.position.z);
		transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
		Transform window = transform.FindChild("window");
		body_elem = window.FindChild("new_notification_box/box_main/box_bg_center").gameObject;
		footer_elem = window.FindChild("new_notification_box/box_footer/box_footer_bg").gameObject;
		header_elem = window.FindChild("new_notification_box/box_header/box_header_bg").gameObject;
		headerlbl_elem = window.transform.FindChild("new_notification_box/box_header/box_header_label").gameObject;
		text_tpl = window.FindChild("text").gameObject;
		img_elem = window.FindChild("box_image").gameObject;
		button_tpl = window.FindChild("bt_tpl").gameObject;
		button_big_tpl = window.FindChild("bt_big_tpl").gameObject;
		bee_img_elem = transform.FindChild("notification_bee_bg").gameObject;
		infobar_elem = transform.FindChild("info_bar").gameObject;
		market_info_elem_center = window.transform.FindChild("notification_market_info").gameObject;
		market_info_elem_button = window.transform.FindChild("notification_market_button").gameObject;
		level_info_elem = window.transform.FindChild("notification_level_info").gameObject;
		header_elem.renderer.material.mainTexture = tex_head_normal.main;
		header_elem.transform.parent.FindChild("box_header_r").gameObject.renderer.material.mainTexture = tex_head_normal.corner;
		header_elem.transform.parent.FindChild("box_header_l").gameObject.renderer.material.mainTexture = tex_head_normal.corner;
		LocalInfo.MutantSetActiveRecursively(img_elem, false);
		LocalInfo.MutantSetActiveRecursively(bee_img_elem, false);
		LocalInfo.MutantSetActiveRecursively(infobar_elem, false);
		LocalInfo.MutantSetActiveRecursively(market_info_elem_center, false);
		LocalInfo.MutantSetActiveRecursively(market_info_elem_button, false);
		LocalInfo.MutantSetActiveRecursively(level_info_elem, false);
		LocalInfo.MutantSetActiveRecursively(text_tpl, false);
		LocalInfo.MutantSetActiveRecursively(button_tpl, false);
		// The lists are empty at this point, so these calls only reset the containers.
		CleanTextLines();
		CleanButtons();
		((NotificationBoxComposer)transform.FindChild("window/new_notification_box").GetComponent(typeof(NotificationBoxComposer))).SetBoxSize(7.15f, 10f);
	}
	/// <summary>
	/// Sets the header style and label. type 0 to 3 picks a header and corner texture set (normal,
	/// warn, continue, mission). Types 1 and 3 also tint the fondo backdrop green or red, and any
	/// other type keeps the default brownish tint at alpha 0.85. An unknown type leaves the header
	/// textures unchanged.
	/// </summary>
	public virtual void  ChangeHeader(string new_header, int type = 1)
	{
		current_header = new_header;
		Color header_color = new Color();
		header_color = new Color(0.5294118f, 0.4509804f, 0.3647059f, 0.85f);
		switch (type)
		{
		case 0:
			header_elem.renderer.material.mainTexture = tex_head_normal.main;
			((GameObject)header_elem.transform.parent.FindChild("box_header_r").gameObject).renderer.material.mainTexture = tex_head_normal.corner;
			((GameObject)header_elem.transform.parent.FindChild("box_header_l").gameObject).renderer.material.mainTexture = tex_head_normal.corner;
			break;
		case 1:
			header_elem.renderer.material.mainTexture = tex_head_warn.main;
			((GameObject)header_elem.transform.parent.FindChild("box_header_r").gameObject).renderer.material.mainTexture = tex_head_warn.corner;
			((GameObject)header_elem.transform.parent.FindChild("box_header_l").gameObject).renderer.material.mainTexture = tex_head_warn.corner;
			header_color = new Color(0f, 0.35686275f, 0.26666668f, 0.75f);
			break;
		case 2:
			header_elem.renderer.material.mainTexture = tex_head_continue.main;
			((GameObject)header_elem.transform.parent.FindChild("box_header_r").gameObject).renderer.material.mainTexture = tex_head_continue.corner;
			((GameObject)header_elem.transform.parent.FindChild("box_header_l").gameObject).renderer.material.mainTexture = tex_head_continue.corner;
			break;
		case 3:
			header_elem.renderer.material.mainTexture = tex_head_mision.main;
			((GameObject)header_elem.transform.parent.FindChild("box_header_r").gameObject).renderer.material.mainTexture = tex_head_mision.corner;
			((GameObject)header_elem.transform.parent.FindChild("box_header_l").gameObject).renderer.material.mainTexture = tex_head_mision.corner;
			header_color = new Color(0.35686275f, 0f, 0f, 0.75f);
			break;
		}
		// The label is a texture named after new_header under Notification/images/headers. If it
		// is not found, the previous label texture stays, so ChangeHeader(string.Empty) does not
		// blank the label.
		Texture2D new_img = (Texture2D)Resources.Load("Notification/images/headers/" + new_header, typeof(Texture2D));
		if ((bool)new_img)
		{
			headerlbl_elem.renderer.material.mainTexture = new_img;
		}
		// The Localization component is added only once, but its Awake is called directly on every
		// header change so that it runs again for the new label.
		if (!(bool)headerlbl_elem.GetComponent(typeof(Localization)))
		{
			headerlbl_elem.AddComponent("Localization");
		}
		((Localization)headerlbl_elem.gameObject.GetComponent("Localization")).Awake();
		((GameObject)transform.FindChild("fondo").gameObject).renderer.material.SetColor("_Color", header_color);
	}
	/// <summary>
	/// An empty name hides the image and clears the image flag. Otherwise the image element is
	/// shown and sized from the texture at 64 pixels per unit; for example, a 256x128 texture gives
	/// a scale of 4 by 2. If the texture fails to load, the element is still shown with its
	/// previous texture and scale.
	/// </summary>
	public virtual void  ChangeImage(string new_img)
	{
		image = new_img != string.Empty;
		if (image)
		{
			LocalInfo.MutantSetActiveRecursively(img_elem, true);
			Texture2D new_img_file = (Texture2D)Resources.Load("Notification/images/bg/" + new_img, typeof(Texture2D));
			if ((bool)new_img_file)
			{
				img_elem.renderer.material.mainTexture = new_img_file;
				img_elem.transform.localScale = new Vector3(new_img_file.width * 0.015625f, img_elem.transform.localScale.y, img_elem.transform.localScale.z);
				img_elem.transform.localScale = new Vector3(img_elem.transform.localScale.x, new_img_file.height * 0.015625f, img_elem.transform.localScale.z);
			}
		}
		else
		{
			LocalInfo.MutantSetActiveRecursively(img_elem, false);
		}
	}
	// La imagen alterna entre las dos cada interval segundos mientras la notificacion exista
	public virtual void  AddChangingImage(string first_img, string second_img, float interval)
	{
		StartCoroutine(ChangingImage(first_img, second_img, interval));
	}
	/// <summary>
	/// Endless loop: even steps show first_img and odd steps show second_img. It runs until the
	/// coroutine is stopped or the GameObject is deactivated or destroyed. Each step calls
	/// ChangeImage, so an empty name hides the image for that interval.
	/// </summary>
	public virtual IEnumerator  ChangingImage(string first_img, string second_img, float interval)
	{
		for (int i = 0; ; i++)
		{
			ChangeImage(i % 2 == 0 ? first_img : second_img);
			yield return new WaitForSeconds(interval);
		}
	}
	// Muestra u oculta la barra de informacion con el aviso de descarga
	public virtual void  ToggleDownloadProgressBar()
	{
		// Uses infobar_text as the state: when it is empty, the info bar is filled with the
		// Downloading text (its translation, or the key itself); otherwise the bar is cleared.
		ChangeInfoBar(infobar_text == string.Empty ? "Downloading" : string.Empty);
	}
	/// <summary>
	/// Shows the header image above the box, scaled at 80 pixels per unit; for example, 200x160 px
	/// becomes 2.5 by 2. It is hidden when the name is empty or no texture loads. The scale is
	/// saved as the base for Update's pulse. Textures whose name contains gameover are raised by
	/// 0.5, although RepositionNotification later overwrites the y position.
	/// </summary>
	public virtual void  ChangeHeaderImage(string new_img)
	{
		Texture2D new_img_file = (Texture2D)Resources.Load("Notification/images/bg/" + new_img, typeof(Texture2D));
		if (new_img == string.Empty || !(bool)new_img_file)
		{
			LocalInfo.MutantSetActiveRecursively(bee_img_elem, false);
		}
		else
		{
			LocalInfo.MutantSetActiveRecursively(bee_img_elem, true);
			bee_img_elem.transform.localScale = new Vector3(new_img_file.width * 0.0125f, bee_img_elem.transform.localScale.y, bee_img_elem.transform.localScale.z);
			bee_img_elem.transform.localScale = new Vector3(bee_img_elem.transform.localScale.x, new_img_file.height * 0.0125f, bee_img_elem.transform.localScale.z);
			bee_img_elem_orig_scale = bee_img_elem.transform.localScale.y;
			bee_img_elem.renderer.material.mainTexture = new_img_file;
			if ((bool)bee_img_elem.renderer.material.mainTexture && bee_img_elem.renderer.material.mainTexture.name.Contains("gameover"))
			{
				bee_img_elem.transform.localPosition = new Vector3(bee_img_elem.transform.localPosition.x, bee_img_elem.transform.localPosition.y + 0.5f, bee_img_elem.transform.localPosition.z);
			}
		}
	}
	public virtual void  ChangeHeaderImagePos()
	{
		// Raises the header image by 0.5 in world space. A later RepositionNotification resets its
		// local y.
		bee_img_elem.transform.position = new Vector3(bee_img_elem.transform.position.x, bee_img_elem.transform.position.y + 0.5f, bee_img_elem.transform.position.z);
	}
	/// <summary>
	/// Coroutine that fills the single shop item panel. It shows the item's description lines as
	/// text, the name, the price and the icon, then lays out the box. A null item hides the panel;
	/// in that case nothing is awaited, so the whole body runs within the StartCoroutine call.
	/// </summary>
	public virtual IEnumerator  ChangeMarketInfo(ShopItemInfo new_market_info)
	{
		market_info = new_market_info;
		if (market_info != null)
		{
			LocalInfo.MutantSetActiveRecursively(market_info_elem_center, true);
			if (market_info.description != null)
			{
				int i = 0;
				string[] lines = market_info.description;
				int count = ((System.Array)lines).Length;
				for (; i < count; i++)
				{
					AddTextLine(lines[i]);
				}
			}
			// The name is looked up as ShopItem followed by shopId (for example ShopItem105). If
			// no translation is found, the item's own name is used.
			string item_name = TextManager.GetText("ShopItem" + market_info.shopId);
			if (string.IsNullOrEmpty(item_name) || item_name == string.Empty)
			{
				item_name = market_info.name;
			}
			((TextMesh)market_info_elem_center.transform.FindChild("notification_item_name").gameObject.GetComponent("TextMesh")).text = item_name;
			LocalInfo.MutantSetActiveRecursively(market_info_elem_center.transform.FindChild("notification_item_name").gameObject, true);
			// On these scene and popup-name combinations the price is not shown: the coin icon and
			// number are hidden and the top margin shrinks by 0.5. Otherwise real-money items show
			// priceLocale centred at x 0, and coin items show the coin icon and the value rounded
			// to a whole number at x 0.22.
			if ((bool)GameObject.FindObjectOfType(typeof(MenuVendingPushPay)) && gameObject.name != "MoreCoinsNotificationPopup" || ((bool)GameObject.Find("gratsNotificationPopup") || (bool)GameObject.Find("ReminderNoLoggedInFBNotificationPopup") || ((bool)GameObject.Find("EndOfRace") && gameObject.name != "ComprarPowerUpsNotificationPopup" && gameObject.name != "MoreCoinsNotificationPopup" && gameObject.name != "MarketExpressNotificationPopup" && gameObject.name != "MarketNotificationPopup" && gameObject.name != "CoinOfferNotificationPopup" || (gameObject.name != "ReminderPopup" && (bool)GameObject.FindObjectOfType(typeof(EndOfCup)) || ((bool)GameObject.Find("Mobiliario") || (gameObject.name == "BeeOfTheWeekNotificationPopup" && market_info.value <= 0 || (gameObject.name == "MissionInfoNotificationPopup" || gameObject.name == "DarPremioNotificationPopup")))))))
			{
				LocalInfo.MutantSetActiveRecursively(market_info_elem_center.transform.FindChild("notification_coins_bg_icon").gameObject, false);
				LocalInfo.MutantSetActiveRecursively(market_info_elem_center.transform.FindChild("notification_coins_number").gameObject, false);
				header_margin = -0.5f;
			}
			else if (market_info.pay_in_money())
			{
				LocalInfo.MutantSetActiveRecursively(market_info_elem_center.transform.FindChild("notification_coins_bg_icon").gameObject, false);
				market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.transform.localPosition = new Vector3(0, market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.transform.localPosition.y, market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.transform.localPosition.z);
				((TextMesh)market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.GetComponent("TextMesh")).text = market_info.priceLocale;
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(market_info_elem_center.transform.FindChild("notification_coins_bg_icon").gameObject, true);
				market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.transform.localPosition = new Vector3(0.22f, market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.transform.localPosition.y, market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.transform.localPosition.z);
				((TextMesh)market_info_elem_center.transform.FindChild("notification_coins_number").gameObject.GetComponent("TextMesh")).text = market_info.value.ToString("0");
			}
			// The MissionReward child is visible only in the popup named
			// MissionInfoNotificationPopup.
			LocalInfo.MutantSetActiveRecursively(market_info_elem_center.transform.FindChild("MissionReward").gameObject, gameObject.name == "MissionInfoNotificationPopup");
			bool is_generic_gift = false;
			var is_wallpaper = false;
			// The icon prefab comes from MainMenu/MarketIcons plus iconName. If it is missing, the
			// generic gift icon is used and flagged, so it can be rescaled when no thumbnail
			// replaces its texture.
			Object icon_resource = Resources.Load("MainMenu/MarketIcons/" + market_info.iconName);
			if (!(bool)icon_resource)
			{
				icon_resource = Resources.Load("MainMenu/MarketIcons/market_icon_gift");
				is_generic_gift = true;
			}
			if ((bool)icon_resource)
			{
				GameObject new_icon = Instantiate(icon_resource) as GameObject;
				LocalInfo.MutantSetActiveRecursively(new_icon, true);
				GameObject parent_icon = market_info_elem_center.transform.FindChild("notification_item_icon").gameObject;
				// Earlier icons under the holder are destroyed first, so repeated calls do not
				// stack icons.
				foreach (Transform old_icon in parent_icon.transform) Destroy(old_icon.gameObject);
				new_icon.transform.position = parent_icon.transform.position;
				new_icon.transform.parent = parent_icon.transform;
				Texture2D img = null;
				if (market_info.category == ShopItemCategories.Furniture)
				{
					// Furniture ids are offset by 2000 for the furniture request; for example,
					// shopId 2015 requests piece 15. Each request is awaited before its last
					// loaded texture is read back from LocalInfo.
					yield return StartCoroutine(info.RequestMueble(market_info.shopId - 2000, true));
					img = info.GetLastLoadedMueble();
				}
				else if (market_info.category == ShopItemCategories.Custom)
				{
					// Custom items with shopId 20000 or more are treated as trails, and lower ids
					// as bodies. Both read the result through GetLastLoadedCustom.
					if (market_info.shopId >= 20000)
					{
						yield return StartCoroutine(info.RequestTrailThumb(market_info.iconName));
						img = info.GetLastLoadedCustom();
					}
					else
					{
						yield return StartCoroutine(info.RequestBodyThumb(market_info.iconName));
						img = info.GetLastLoadedCustom();
					}
				}
				else if (market_info.category == ShopItemCategories.Extra)
				{
					yield return StartCoroutine(info.RequestWallpaperThumb(market_info.iconName));
					img = info.GetLastLoadedCustom();
					is_wallpaper = true;
				}
				if (img != null)
				{
					new_icon.renderer.material.mainTexture = img;
				}
				// The holder is widened to x 2.34375 for wallpapers, and for the generic gift icon
				// when no thumbnail was loaded.
				if (img == null && is_generic_gift != false || is_wallpaper)
				{
					new_icon.transform.parent.localScale = new Vector3(2.34375f, new_icon.transform.parent.localScale.y, new_icon.transform.parent.localScale.z);
				}
			}
		}
		else
		{
			LocalInfo.MutantSetActiveRecursively(market_info_elem_center, false);
		}
		RepositionNotification(false);
	}
	/// <summary>
	/// Called with the chosen item from a multi-item panel. It stores the item in selected_item for
	/// the buy callback to read, then invokes buy_item_callback as an Action.
	/// </summary>
	public virtual void  SelectItem(ShopItemInfo item)
	{
		selected_item = item;
		(buy_item_callback as System.Action).Invoke();
	}
	/// <summary>
	/// Coroutine that replaces all item panels with one clone of the market button template per
	/// item. Items are placed two per row at x -2.1 and 2.1, and an odd last item is centred at x
	/// 0; five items give rows of two, two and one centred. Thumbnails are awaited one item at a
	/// time.
	/// </summary>
	public virtual IEnumerator  ChangeMarketInfoMulti(UnityScript.Lang.Array new_market_info)
	{
		for (int i = 0; i < current_items.Count; i++) Destroy((GameObject)current_items[i]);
		current_items = new UnityScript.Lang.Array();
		for (int i = 0; i < new_market_info.length; i++)
		{
			ShopItemInfo market_info = (ShopItemInfo)new_market_info[i];
			// An empty localized price is replaced in the passed ShopItemInfo itself, so the
			// caller's object keeps the No Internet text.
			if (market_info.priceLocale == string.Empty)
			{
				market_info.priceLocale = "No Internet";
			}
			GameObject market_info_elem = (GameObject)Instantiate(market_info_elem_button);
			market_info_elem.transform.parent = market_info_elem_button.transform.parent;
			market_info_elem.transform.position = market_info_elem_button.transform.position;
			current_items.Push(market_info_elem);
			LocalInfo.MutantSetActiveRecursively(market_info_elem, true);
			string item_name = TextManager.GetText("ShopItem" + market_info.shopId);
			if (string.IsNullOrEmpty(item_name) || item_name == string.Empty)
			{
				item_name = market_info.name;
			}
			((TextMesh)market_info_elem.transform.FindChild("notification_item_name").gameObject.GetComponent("TextMesh")).text = item_name;
			LocalInfo.MutantSetActiveRecursively(market_info_elem.transform.FindChild("notification_item_name").gameObject, true);
			if (new_market_info.length % 2 != 0 && i == new_market_info.length - 1)
			{
				market_info_elem.transform.position = new Vector3(0, market_info_elem.transform.position.y, market_info_elem.transform.position.z);
			}
			else if (i % 2 == 0)
			{
				market_info_elem.transform.position = new Vector3(-2.1f, market_info_elem.transform.position.y, market_info_elem.transform.position.z);
			}
			else
			{
				market_info_elem.transform.position = new Vector3(2.1f, market_info_elem.transform.position.y, market_info_elem.transform.position.z);
			}
			// Each panel has a money button and a coin button. The one that does not match the
			// item's payment type is hidden, and the visible one gets the price text and the item
			// reference for selection.
			if (market_info.pay_in_money())
			{
				LocalInfo.MutantSetActiveRecursively(market_info_elem.transform.FindChild("market_bt_purcharse_coin").gameObject, false);
				((TextMesh)market_info_elem.transform.FindChild("market_bt_purcharse_money/market_purchase_money_text").gameObject.GetComponent(typeof(TextMesh))).text = market_info.priceLocale;
				((NotificationPopupSelectItem)market_info_elem.transform.FindChild("market_bt_purcharse_money").GetComponent(typeof(NotificationPopupSelectItem))).item = market_info;
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(market_info_elem.transform.FindChild("market_bt_purcharse_money").gameObject, false);
				((TextMesh)market_info_elem.transform.FindChild("market_bt_purcharse_coin/market_purchase_coin_text").gameObject.GetComponent(typeof(TextMesh))).text = market_info.value.ToString("0");
				((NotificationPopupSelectItem)market_info_elem.transform.FindChild("market_bt_purcharse_coin").GetComponent(typeof(NotificationPopupSelectItem))).item = market_info;
			}
			bool is_generic_gift = false;
			var is_wallpaper = false;
			Object icon_resource = Resources.Load("MainMenu/MarketIcons/" + market_info.iconName);
			if (!(bool)icon_resource)
			{
				icon_resource = Resources.Load("MainMenu/MarketIcons/market_icon_gift");
				is_generic_gift = true;
			}
			if ((bool)icon_resource)
			{
				GameObject new_icon = Instantiate(icon_resource) as GameObject;
				LocalInfo.MutantSetActiveRecursively(new_icon, true);
				GameObject parent_icon = market_info_elem.transform.FindChild("notification_item_icon").gameObject;
				new_icon.transform.position = parent_icon.transform.position;
				new_icon.transform.parent = parent_icon.transform;
				Texture2D img = null;
				if (market_info.category == ShopItemCategories.Furniture)
				{
					yield return StartCoroutine(info.RequestMueble(market_info.shopId - 2000, true));
					img = info.GetLastLoadedMueble();
				}
				else if (market_info.category == ShopItemCategories.Custom)
				{
					if (market_info.shopId >= 20000)
					{
						yield return StartCoroutine(info.RequestTrailThumb(market_info.iconName));
						img = info.GetLastLoadedCustom();
					}
					else
					{
						yield return StartCoroutine(info.RequestBodyThumb(market_info.iconName));
						img = info.GetLastLoadedCustom();
					}
				}
				else if (market_info.category == ShopItemCategories.Extra)
				{
					yield return StartCoroutine(info.RequestWallpaperThumb(market_info.iconName));
					img = info.GetLastLoadedCustom();
					is_wallpaper = true;
				}
				if (img != null)
				{
					new_icon.renderer.material.mainTexture = img;
				}
				if (img == null && is_generic_gift != false || is_wallpaper)
				{
					new_icon.transform.parent.localScale = new Vector3(2.34375f, new_icon.transform.parent.localScale.y, new_icon.transform.parent.localScale.z);
				}
			}
		}
		// Any text lines added before this point, such as the not-enough messages in
		// MakeBuyNotification, are destroyed, so the multi-item box shows only panels and buttons.
		CleanTextLines();
		RepositionNotification(false);
	}
	/// <summary>
	/// Widens the box by width: the right-side pieces move by +width/2, the left-side pieces by
	/// -width/2, and the centre strips grow by width in x. Values are added to the current ones, so
	/// each call widens the box further.
	/// </summary>
	public virtual void  SetWidth(float width)
	{
		Transform main_body = transform.FindChild("window/new_notification_box/box_main/box_bg_center");
		Transform header_body = transform.FindChild("window/new_notification_box/box_header/box_header_bg");
		Transform footer_body = transform.FindChild("window/new_notification_box/box_footer/box_footer_bg");
		Transform right_body_r = transform.FindChild("window/new_notification_box/box_main/box_bg_r");
		Transform right_body_l = transform.FindChild("window/new_notification_box/box_main/box_bg_l");
		Transform right_header_r = transform.FindChild("window/new_notification_box/box_header/box_header_r");
		Transform right_header_l = transform.FindChild("window/new_notification_box/box_header/box_header_l");
		Transform right_header_up = transform.FindChild("window/new_notification_box/box_header/box_header_up");
		Transform right_footer_r = transform.FindChild("window/new_notification_box/box_footer/box_footer_r");
		Transform right_footer_l = transform.FindChild("window/new_notification_box/box_footer/box_footer_l");
		Transform right_footer_down = transform.FindChild("window/new_notification_box/box_footer/box_footer_down");
		right_body_r.localPosition = new Vector3(right_body_r.localPosition.x + width / 2, right_body_r.localPosition.y, right_body_r.localPosition.z);
		right_header_r.localPosition = new Vector3(right_header_r.localPosition.x + width / 2, right_header_r.localPosition.y, right_header_r.localPosition.z);
		right_footer_r.localPosition = new Vector3(right_footer_r.localPosition.x + width / 2, right_footer_r.localPosition.y, right_footer_r.localPosition.z);
		right_body_l.localPosition = new Vector3(right_body_l.localPosition.x - width / 2, right_body_l.localPosition.y, right_body_l.localPosition.z);
		right_header_l.localPosition = new Vector3(right_header_l.localPosition.x - width / 2, right_header_l.localPosition.y, right_header_l.localPosition.z);
		right_footer_l.localPosition = new Vector3(right_footer_l.localPosition.x - width / 2, right_footer_l.localPosition.y, right_footer_l.localPosition.z);
		header_body.localScale = new Vector3(header_body.localScale.x + width, header_body.localScale.y, header_body.localScale.z);
		right_header_up.localScale = new Vector3(right_header_up.localScale.x + width, right_header_up.localScale.y, right_header_up.localScale.z);
		main_body.localScale = new Vector3(main_body.localScale.x + width, main_body.localScale.y, main_body.localScale.z);
		footer_body.localScale = new Vector3(footer_body.localScale.x + width, footer_body.localScale.y, footer_body.localScale.z);
		right_footer_down.localScale = new Vector3(right_footer_down.localScale.x + width, right_footer_down.localScale.y, right_footer_down.localScale.z);
	}
	/// <summary>
	/// Coroutine that builds a purchase prompt. is_notenough selects the mode: 0 is a plain buy
	/// prompt, 1 and 2 add not-enough messages for Beechips or Hearts, and 3 uses the tadaaa header
	/// with play-again and back-to-menu labels. Other values keep the current header. A non-null
	/// shop_item_list shows several items; otherwise shop_item is required.
	/// </summary>
	public virtual IEnumerator  MakeBuyNotification(System.Action cancel_callback, System.Action buy_callback, ShopItemInfo shop_item, UnityScript.Lang.Array shop_item_list, int is_notenough)
	{
		CleanTextLines();
		CleanButtons();
		ChangeHeaderImage("s_flea");
		if (is_notenough == 0)
		{
			ChangeHeader("n_header_wannabuy", 1);
		}
		else if (is_notenough == 1)
		{
			ChangeHeader("n_header_notenoughcoins", 1);
			AddTextLine("Wanna buy Beechips? You need");
			AddTextLine("to buy them at the Market");
		}
		else if (is_notenough == 2)
		{
			ChangeHeader("n_header_notenoughheart", 1);
			AddTextLine("Wanna buy Hearts? You need");
			AddTextLine("to buy them at the Market");
		}
		else if (is_notenough == 3)
		{
			ChangeHeader("n_header_tadaaa", 1);
		}
		// The cancel button is always added first, so it sits above or left of the buy button in
		// the layout.
		AddButton(is_notenough != 3 ? "m_btext_store_nothanks" : "m_btext_playagain", cancel_callback, 0, false);
		if (shop_item_list != null)
		{
			yield return StartCoroutine(ChangeMarketInfoMulti(shop_item_list));
			// Set only after all item panels and thumbnails are ready.
			buy_item_callback = buy_callback;
		}
		else
		{
			// Mode 3 uses v_notification_box as the box image. Otherwise a real-money item uses
			// the realmoney variant and a coin item uses the plain one.
			ChangeImage(is_notenough != 3 ? !shop_item.pay_in_money() ? "s_notification_box" : "s_notification_box_realmoney" : "v_notification_box");
			string but_down_id = is_notenough != 3 ? (is_notenough != 1 ? "m_btext_store_buy" : "m_btext_store_buygreen") : "m_btext_nobacktomenu";
			// Background pair 1 is used for real-money items outside mode 3, and pair 0 for
			// everything else.
			GameObject buy_but = AddButton(but_down_id, buy_callback, shop_item.pay_in_money() && is_notenough != 3 ? 1 : 0, false);
			yield return StartCoroutine(ChangeMarketInfo(shop_item));
		}
		RepositionNotification(false);
	}
	/// <summary>
	/// Shows the level panel with the number padded to two digits (5 becomes 05). Zero or negative
	/// levels hide it.
	/// </summary>
	public virtual void  ShowLevel(int new_level)
	{
		if (new_level > 0)
		{
			LocalInfo.MutantSetActiveRecursively(level_info_elem, true);
			((TextMesh)level_info_elem.transform.FindChild("notification_level_number").gameObject.GetComponent("TextMesh")).text = new_level.ToString("00");
		}
		else
		{
			LocalInfo.MutantSetActiveRecursively(level_info_elem, false);
		}
	}
	/// <summary>
	/// Takes the translation of new_text, or new_text itself when no translation is found. An empty
	/// result hides the bar, and a non-empty one shows it and makes Update animate the dots and the
	/// header image.
	/// </summary>
	public virtual void  ChangeInfoBar(string new_text)
	{
		infobar_text = TextManager.GetText(new_text);
		if (string.IsNullOrEmpty(infobar_text))
		{
			infobar_text = new_text;
		}
		if (infobar_text != string.Empty)
		{
			LocalInfo.MutantSetActiveRecursively(infobar_elem, true);
			((TextMesh)infobar_elem.transform.FindChild("text_bar").gameObject.GetComponent("TextMesh")).text = infobar_text;
		}
		else
		{
			LocalInfo.MutantSetActiveRecursively(infobar_elem, false);
		}
	}
	/// <summary>
	/// Lays the popup out. It attaches the popup to the main camera with z set by popup name,
	/// stretches the backdrop to the view, measures the total content height, sizes the box to it,
	/// then places image, item rows, text lines and buttons from the top down. Call it after all
	/// content changes.
	/// </summary>
	public virtual void  RepositionNotification(bool buttonsHorizontalOrientation = false)
	{
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = Vector3.zero;
		if (gameObject.name == "IngameNotificationPopup")
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 1.5f);
		}
		else if (gameObject.name == "MarketExpressNotificationPopup")
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1.2f);
		}
		else if (gameObject.name == "CoinOfferNotificationPopup" && (bool)GameObject.Find("Camara"))
		{
			if ((bool)GameObject.Find("FleaMarketExpress"))
			{
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1.2f);
			}
			else
			{
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.3f);
			}
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.5f);
		}
		GameObject fondo = transform.FindChild("fondo").gameObject;
		// Backdrop height equals the full orthographic view (twice orthographicSize). Its width
		// comes from limit_w of whichever camera script is present; if several are present, the
		// last one checked wins (Camara, then CamaraMenu, then CamaraPlayer).
		fondo.transform.localScale = new Vector3(fondo.transform.localScale.x, Camera.mainCamera.orthographicSize * 2, fondo.transform.localScale.z);
		Camara camera = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
		if ((bool)camera)
		{
			fondo.transform.localScale = new Vector3(camera.limit_w * 2, fondo.transform.localScale.y, fondo.transform.localScale.z);
		}
		CamaraMenu camera_menu = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
		if ((bool)camera_menu)
		{
			fondo.transform.localScale = new Vector3(camera_menu.limit_w * 2, fondo.transform.localScale.y, fondo.transform.localScale.z);
		}
		CamaraPlayer camera_player = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
		if ((bool)camera_player)
		{
			fondo.transform.localScale = new Vector3(camera_player.limit_w * 2, fondo.transform.localScale.y, fondo.transform.localScale.z);
		}
		// The info bar is stretched to the backdrop width and each child's x scale is divided by
		// the stretch ratio so children keep their world width; for example, going from 10 to 20
		// halves a child scale of 1 to 0.5.
		float infobar_elem_old_scale_x = infobar_elem.transform.localScale.x;
		infobar_elem.transform.localScale = new Vector3(fondo.transform.localScale.x, infobar_elem.transform.localScale.y, infobar_elem.transform.localScale.z);
		System.Collections.IEnumerator infobar_children = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(infobar_elem.transform);
		while (infobar_children.MoveNext())
		{
			Transform infobar_elem_child = (Transform)infobar_children.Current;
			infobar_elem_child.localScale = new Vector3(infobar_elem_child.localScale.x / (infobar_elem.transform.localScale.x / infobar_elem_old_scale_x), infobar_elem_child.localScale.y, infobar_elem_child.localScale.z);
		}
		LocalInfo.MutantSetActiveRecursively(market_info_elem_button, false);
		LocalInfo.MutantSetActiveRecursively(button_tpl, false);
		LocalInfo.MutantSetActiveRecursively(button_big_tpl, false);
		LocalInfo.MutantSetActiveRecursively(text_tpl, false);
		// Height measure: image height, one gap, the header margin, per text line half the first
		// line's height plus a gap, per vertical button its height plus a gap (only one button row
		// when horizontal), and 3.7 plus a gap per item row. Part of the footer is then
		// subtracted.
		current_height = 0;
		if (image)
		{
			current_height = img_elem.transform.lossyScale.y;
		}
		current_height += inter_elem_dist;
		current_height += header_margin;
		if (current_text.Count > 0)
		{
			current_height += (((GameObject)current_text[0]).renderer.bounds.size.y * 0.5f + inter_elem_dist) * current_text.Count;
		}
		if (buttonsHorizontalOrientation)
		{
			current_height += ((GameObject)current_buttons[0]).transform.lossyScale.y + inter_elem_dist;
		}
		else if (current_buttons.Count > 0)
		{
			for (int i = 0; i < current_buttons.Count; i++)
			{
				current_height += ((GameObject)current_buttons[i]).transform.lossyScale.y + inter_elem_dist;
			}
		}
		// Only even indices count, so n items add ceil(n/2) rows; for example, 3 items give two
		// rows of 3.7 plus a gap each.
		for (int i = 0; i < current_items.Count; i++)
		{
			if (i % 2 == 0)
			{
				current_height += 3.7f + inter_elem_dist;
			}
		}
		current_height -= footer_elem.transform.lossyScale.y * 0.8f;
		float box_width = !buttonsHorizontalOrientation ? 7.16f : 20f;
		((NotificationBoxComposer)transform.FindChild("window/new_notification_box").GetComponent(typeof(NotificationBoxComposer))).SetBoxSize(box_width, current_height + 1.1875f + 0.875f);
		// The header image sits above the box top: half the content height plus the header height
		// plus half its own height. Textures whose name contains flea are lowered by 0.7.
		bee_img_elem.transform.localPosition = new Vector3(bee_img_elem.transform.localPosition.x, current_height * 0.5f + header_elem.transform.lossyScale.y + bee_img_elem.transform.lossyScale.y * 0.5f, bee_img_elem.transform.localPosition.z);
		if ((bool)bee_img_elem.renderer.material.mainTexture && bee_img_elem.renderer.material.mainTexture.name.Contains("flea"))
		{
			bee_img_elem.transform.localPosition = new Vector3(bee_img_elem.transform.localPosition.x, bee_img_elem.transform.localPosition.y - 0.7f, bee_img_elem.transform.localPosition.z);
		}
		// Placement starts at the top edge (half the content height) and moves downward. Each
		// element is centred by subtracting half its height before placing it and the rest after.
		float height = current_height * 0.5f;
		if (image)
		{
			height -= img_elem.transform.lossyScale.y * 0.5f;
			img_elem.transform.localPosition = new Vector3(img_elem.transform.localPosition.x, height, img_elem.transform.localPosition.z);
			height -= img_elem.transform.lossyScale.y * 0.5f;
		}
		height -= inter_elem_dist;
		height -= header_margin;
		// Items in a pair share one y: the height drops 3.7 before each even index and drops by
		// the gap after each odd index.
		for (int i = 0; i < current_items.Count; i++)
		{
			if (i % 2 == 0) height -= 3.7f;
			((GameObject)current_items[i]).transform.position = new Vector3(((GameObject)current_items[i]).transform.position.x, height, ((GameObject)current_items[i]).transform.position.z);
			if (i % 2 != 0) height -= inter_elem_dist;
		}
		for (int i = 0; i < current_text.Count; i++)
		{
			GameObject current_text_el = (GameObject)current_text[i];
			float cte_hh = current_text_el.renderer.bounds.size.y * 0.5f;
			height -= cte_hh;
			current_text_el.transform.localPosition = new Vector3(current_text_el.transform.localPosition.x, height, current_text_el.transform.localPosition.z);
			height -= inter_elem_dist;
		}
		height -= 0.1f;
		float line_width = -2.4f;
		// Vertical buttons stack down the centre. Horizontal buttons start at x -2.4, advance by
		// their width plus 0.2, and all sit 0.5 below the body's local y, and the last one gets a
		// blinking component with speed 2.
		for (int i = 0; i < current_buttons.Count; i++)
		{
			GameObject current_button = (GameObject)current_buttons[i];
			if (!buttonsHorizontalOrientation)
			{
				height -= current_button.transform.lossyScale.y * 0.5f;
				current_button.transform.localPosition = new Vector3(current_button.transform.localPosition.x, height, current_button.transform.localPosition.z);
				height -= current_button.transform.lossyScale.y * 0.5f + inter_elem_dist;
			}
			else
			{
				height -= current_button.transform.lossyScale.y * 0.5f;
				current_button.transform.localPosition = new Vector3(line_width, current_button.transform.localPosition.y, current_button.transform.localPosition.z);
				float bottm_height = body_elem.transform.localPosition.y - 0.5f;
				current_button.transform.localPosition = new Vector3(current_button.transform.localPosition.x, bottm_height, current_button.transform.localPosition.z);
				line_width += current_button.transform.lossyScale.x + 0.2f;
				if (i == current_buttons.Count - 1)
				{
					current_button.AddComponent("BotonParpadeante");
					((BotonParpadeante)current_button.GetComponent("BotonParpadeante")).blink_speed = 2;
				}
			}
		}
		// With more than one item panel the box is widened by 1.5. This runs on every reposition,
		// and SetWidth adds to the current size each time.
		if (current_items.Count > 1)
		{
			SetWidth(1.5f);
		}
		// The single item panel and the level panel follow the box image's position, and the level
		// panel is shifted 1.8 to the left of it.
		market_info_elem_center.transform.position = img_elem.transform.position;
		level_info_elem.transform.position = img_elem.transform.position;
		level_info_elem.transform.position = new Vector3(level_info_elem.transform.position.x - 1.8f, level_info_elem.transform.position.y, level_info_elem.transform.position.z);
	}
	/// <summary>
	/// Clones the normal or big button template, sets its label texture from
	/// Notification/images/buttons, and sets its background pair from tex_buttons_bg. The button
	/// and callback are appended to the parallel lists, and the clone is returned. It does not lay
	/// the button out; RepositionNotification does that.
	/// </summary>
	public virtual GameObject  AddButton(string new_button_id, System.Action callback, int bg_id = 0, bool bigButton = false)
	{
		GameObject new_button = !bigButton ? (GameObject)Instantiate(button_tpl) : (GameObject)Instantiate(button_big_tpl);
		LocalInfo.MutantSetActiveRecursively(new_button, true);
		new_button.transform.position = button_tpl.transform.position;
		new_button.transform.parent = button_tpl.transform.parent;
		Texture2D new_but_label = (Texture2D)Resources.Load("Notification/images/buttons/" + new_button_id, typeof(Texture2D));
		if ((bool)new_but_label)
		{
			new_button.transform.FindChild("btn_label").renderer.material.mainTexture = new_but_label;
		}
		Button _button = (Button)new_button.GetComponent("Button");
		if ((bool)_button)
		{
			if (bigButton)
			{
				_button.imgA = tex_buttons_bg[4];
				_button.imgB = tex_buttons_bg[5];
			}
			else
			{
				_button.imgA = tex_buttons_bg[bg_id * 2];
				_button.imgB = tex_buttons_bg[bg_id * 2 + 1];
			}
		}
		new_button.renderer.material.mainTexture = _button.imgA;
		current_buttons.Add(new_button);
		current_buttons_callbacks.Add(callback);
		// The sound number passed to SonidoLocal is chosen from the label texture's name, matching
		// either the plain id or the id with an underscore and the current language suffix; any
		// other label uses sound 1. The continue-heart label also sets the camera AudioSource
		// volume to 0.75.
		if (new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_store_buy" || new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_store_buygreen" || new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_store_buy" + "_" + info.idioma || new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_store_buygreen" + "_" + info.idioma)
		{
			((NotificationPopupButton)new_button.GetComponent("NotificationPopupButton")).SonidoLocal(5);
		}
		else if (new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_continueyes_-1heart" || new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_continueyes_-1heart" + "_" + info.idioma)
		{
			((NotificationPopupButton)new_button.GetComponent("NotificationPopupButton")).SonidoLocal(12);
			((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).audio.volume = 0.75f;
		}
		else if ((new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_nobacktomenu" || new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_nobacktomenu" + "_" + info.idioma) && Application.loadedLevel > 0)
		{
			((NotificationPopupButton)new_button.GetComponent("NotificationPopupButton")).SonidoLocal(13);
		}
		else if (new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_continueyes_-1heart_new")
		{
			((NotificationPopupButton)new_button.GetComponent("NotificationPopupButton")).SonidoLocal(12);
		}
		else if (new_button.transform.FindChild("btn_label").renderer.material.mainTexture.name == "m_btext_nobacktomenupng_new")
		{
			((NotificationPopupButton)new_button.GetComponent("NotificationPopupButton")).SonidoLocal(9);
		}
		else
		{
			((NotificationPopupButton)new_button.GetComponent("NotificationPopupButton")).SonidoLocal(1);
		}
		((Button)new_button.GetComponent("Button")).Boing();
		((GameObject)new_button.transform.FindChild("btn_label").gameObject).AddComponent("Localization");
		return new_button;
	}
	/// <summary>
	/// Adds the gift buttons prefab as a button row entry with no callback, so it is stacked with
	/// the other buttons and destroyed by CleanButtons.
	/// </summary>
	public virtual void  Giftbuttons()
	{
		GameObject new_button = (GameObject)Instantiate((GameObject)Resources.Load("Notification/gift_buttons", typeof(GameObject)));
		LocalInfo.MutantSetActiveRecursively(new_button, true);
		new_button.transform.position = button_tpl.transform.position;
		new_button.transform.parent = button_tpl.transform.parent;
		current_buttons.Add(new_button);
		current_buttons_callbacks.Add(null);
	}
	/// <summary>
	/// Adds two prefabs. gift_letters is parented directly to the popup at the button template's
	/// depth and is not tracked, so CleanButtons leaves it in place. gift_reguards is tracked as a
	/// button entry and receives the heart, letter and power-up counts.
	/// </summary>
	public virtual void  GiftReguard(int corazones, int letras, int powerups)
	{
		GameObject new_button = Instantiate((GameObject)Resources.Load("Notification/gift_letters", typeof(GameObject))) as GameObject;
		new_button.name = "gift_letters";
		Vector3 v = new_button.transform.position;
		v = new Vector3(v.x, v.y, button_tpl.transform.position.z);
		new_button.transform.position = v;
		new_button.transform.parent = transform;
		GameObject new_button2 = Instantiate((GameObject)Resources.Load("Notification/gift_reguards", typeof(GameObject))) as GameObject;
		new_button2.name = "gift_reguards";
		LocalInfo.MutantSetActiveRecursively(new_button2, true);
		new_button2.transform.position = button_tpl.transform.position;
		new_button2.transform.parent = button_tpl.transform.parent;
		Gift_Reguard gift_hearts = (Gift_Reguard)new_button2.transform.GetComponent(typeof(Gift_Reguard));
		gift_hearts.SetCorazones(corazones);
		gift_hearts.SetPowerups(powerups);
		gift_hearts.SetLetras(letras);
		current_buttons.Add(new_button2);
		current_buttons_callbacks.Add(null);
	}
	/// <summary>
	/// Destroys every tracked button and empties both lists together, keeping them the same length.
	/// </summary>
	public virtual void  CleanButtons()
	{
		for (int i = 0; i < current_buttons.Count; i++)
		{
			Destroy((GameObject)current_buttons[i]);
		}
		current_buttons.Clear();
		current_buttons_callbacks.Clear();
	}
	/// <summary>
	/// Adds a block of text as lines. Text containing a newline is split only on newlines.
	/// Otherwise words are packed greedily while the joined line stays under 35 characters; for
	/// example, words of 20 and 15 characters give 36, so they go on separate lines. An empty
	/// string still adds one empty line.
	/// </summary>
	public virtual void  AddText(string text)
	{
		if (!string.IsNullOrEmpty(TextManager.GetText(text)))
		{
			text = TextManager.GetText(text);
		}
		string[] text_words = null;
		if (text.Contains("\n"))
		{
			text_words = text.Split("\n"[0]);
			for (int i = 0; i < text_words.Length; i++)
			{
				AddTextLine(text_words[i]);
			}
		}
		else
		{
			text_words = text.Split(" "[0]);
			string new_string = text_words[0];
			for (int i = 1; i < text_words.Length; i++)
			{
				if ((new_string + " " + text_words[i]).Length < 35)
				{
					new_string += " " + text_words[i];
				}
				else
				{
					AddTextLine(new_string);
					new_string = text_words[i];
				}
			}
			AddTextLine(new_string);
		}
	}
	public virtual void  AddTextLine(string new_text_line)
	{
		// The clone is placed at the template's position, and RepositionNotification later sets
		// its y.
		GameObject new_text_el = (GameObject)Instantiate(text_tpl);
		LocalInfo.MutantSetActiveRecursively(new_text_el, true);
		new_text_el.transform.position = text_tpl.transform.position;
		new_text_el.transform.parent = text_tpl.transform.parent;
		// Each line is looked up again as a translation key, so an already translated line that is
		// itself a key would be replaced.
		if (!string.IsNullOrEmpty(TextManager.GetText(new_text_line)))
		{
			new_text_line = TextManager.GetText(new_text_line);
		}
		((TextMesh)new_text_el.GetComponent("TextMesh")).text = new_text_line;
		current_text.Push(new_text_el);
	}
	// Linea de texto seguida de un valor (precio...) con el numero de cifras indicado
	public virtual void  AddTextLine2(string new_text_line, int value, int digits)
	{
		if (!string.IsNullOrEmpty(TextManager.GetText(new_text_line)))
		{
			new_text_line = TextManager.GetText(new_text_line);
		}
		// The value is zero-padded to digits places; for example, value 7 with digits 3 gives 007,
		// appended to the text with no space.
		AddTextLine(new_text_line + value.ToString("D" + digits));
	}
	public virtual void  CleanTextLines()
	{
		for (int i = 0; i < current_text.Count; i++)
		{
			Destroy((GameObject)current_text[i]);
		}
		current_text.Clear();
	}
	/// <summary>
	/// While the popup is enabled, the scene's bt_back object is hidden. The reference is kept so
	/// OnDisable can show it again.
	/// </summary>
	public virtual void  OnEnable()
	{
		back_button = GameObject.Find("bt_back");
		if ((bool)back_button)
		{
			LocalInfo.MutantSetActiveRecursively(back_button, false);
		}
	}
	public virtual void  OnDisable()
	{
		if ((bool)back_button)
		{
			LocalInfo.MutantSetActiveRecursively(back_button, true);
		}
		GameObject current_but = default(GameObject);
		// Reading renderer.material gives the button its own material instance; destroying each
		// one before UnloadUnusedAssets lets unused textures be released.
		System.Collections.IEnumerator buttons_enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(current_buttons);
		while (buttons_enumerator.MoveNext())
		{
			current_but = (GameObject)buttons_enumerator.Current;
			if ((bool)current_but && (bool)current_but.renderer)
			{
				Destroy(current_but.renderer.material);
			}
		}
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Resets the popup: it clears all content, sets the normal header type, hides the optional
	/// images, info bar, item panel and level, lays out the empty box, and puts the window back at
	/// local y 0. ChangeMarketInfo(null) finishes within the StartCoroutine call because it never
	/// yields.
	/// </summary>
	public virtual void  ClearNotification()
	{
		CleanButtons();
		CleanTextLines();
		ChangeHeader(string.Empty, 0);
		ChangeHeaderImage(string.Empty);
		ChangeImage(string.Empty);
		ChangeInfoBar(string.Empty);
		StartCoroutine(ChangeMarketInfo(null));
		ShowLevel(-1);
		RepositionNotification(false);
		transform.FindChild("window").localPosition = new Vector3(transform.FindChild("window").localPosition.x, 0, transform.FindChild("window").localPosition.z);
	}
	/// <summary>
	/// While the info bar has text, the header image height pulses between 0.95 and 1.05 of its
	/// saved scale with a 0.66 s period, and the dots step every 0.25 s.
	/// </summary>
	public virtual void  Update()
	{
		if (infobar_text != string.Empty)
		{
			bee_img_elem.transform.localScale = new Vector3(bee_img_elem.transform.localScale.x, bee_img_elem_orig_scale * (0.95f + 0.1f * Mathf.PingPong(Time.realtimeSinceStartup, 0.33f) / 0.33f), bee_img_elem.transform.localScale.z);
			GameObject inf_go = infobar_elem.transform.FindChild("text_bar").gameObject;
			TextMesh inf_text = (TextMesh)inf_go.GetComponent(typeof(TextMesh));
			if (!(last_infobar_change >= Time.realtimeSinceStartup - 0.25f))
			{
				// The text moves -0.1125 when the dots reset to one, and +0.05625 on each of the
				// two following steps, so it returns to its start position after every full cycle.
				if (infobar_points == "...")
				{
					infobar_points = ".";
					inf_go.transform.position = new Vector3(inf_go.transform.position.x - 0.1125f, inf_go.transform.position.y, inf_go.transform.position.z);
				}
				else if (infobar_points == "..")
				{
					infobar_points = "...";
					inf_go.transform.position = new Vector3(inf_go.transform.position.x + 0.05625f, inf_go.transform.position.y, inf_go.transform.position.z);
				}
				else if (infobar_points == ".")
				{
					infobar_points = "..";
					inf_go.transform.position = new Vector3(inf_go.transform.position.x + 0.05625f, inf_go.transform.position.y, inf_go.transform.position.z);
				}
				last_infobar_change = Time.realtimeSinceStartup;
			}
			while (infobar_text.LastIndexOf(".") == infobar_text.Length - 1) infobar_text = infobar_text.Substring(0, infobar_text.Length - 1);
			// Trailing dots are first stripped from the stored text itself, so the animated suffix
			// is the only set of dots shown.
			inf_text.text = infobar_text + infobar_points;
		}
		else
		{
			bee_img_elem.transform.localScale = new Vector3(bee_img_elem.transform.localScale.x, bee_img_elem_orig_scale, bee_img_elem.transform.localScale.z);
		}
	}
}
