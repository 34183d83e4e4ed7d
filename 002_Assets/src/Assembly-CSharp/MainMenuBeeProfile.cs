/*
 * Runs the player profile screen of the main menu, which has three sub-windows: the main profile
 * card, a country picker and a bee body/trail picker. ChangeWindow switches between them and fills
 * each one, using FillCountryScreen or FillCustomScreen to lay out items in two-row columns on a
 * MenuScrollStrip. Presses recorded by SetLastPress are applied through SetCountry, SetCustomBee
 * and SetCustomTrail. Picking a locked item opens a buy popup, and the chain AcceptCustom,
 * DoPurchaseCustom, MakePurchase and ReopenCustomBuy handles coins or store payments. The static
 * twin methods run the same buy flow on the LocalInfo object, so it works without a profile
 * instance.
 */
using System;
using System.Collections;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Popups are created and destroyed by GameObject name ("CustomBuyNotificationPopup",
/// "MoreCoinsNotificationPopup") and found again with GameObject.Find. Only one of each should
/// exist at a time, or Find may return the wrong one.
/// </summary>
[System.Serializable]
public class MainMenuBeeProfile : MonoBehaviour
{

	/// <summary>
	/// Set in Start. OnEnable skips all setup while this or info is still null.
	/// </summary>
	private MainMenu mainMenu;

	/// <summary>
	/// Texture for an owned or unselected item's text label. Awake may swap it for a localized
	/// version.
	/// </summary>
	public Texture2D imgA;

	/// <summary>
	/// Texture for a selected or not-yet-bought item's text label. Awake may swap it for a
	/// localized version.
	/// </summary>
	public Texture2D imgB;

	private LocalInfo info;

	private GameObject info_panel;

	private GameObject main_window;

	private GameObject country_window;

	private GameObject custombee_window;

	private MenuScrollStrip pais_item_strip;

	/// <summary>
	/// One clone of pais_item_tpl for each entry of paises, in the same sorted order. The whole
	/// array is destroyed and rebuilt on every FillCountryScreen.
	/// </summary>
	private GameObject[] paises_items;

	private GameObject paises_continents_strip;

	/// <summary>
	/// Start column of each continent on the country strip, indexed by the priority value that
	/// PrioContinent returns. Update reads it to find which continent button to wobble.
	/// </summary>
	private int[] paises_cat_column = new int[6];

	private TextMesh achievements_text;

	private TextMesh idUser_text;

	/// <summary>
	/// Coin pack chosen in the "more coins" popup. It is static so both MakePurchase and
	/// StaticMakePurchase read the value stored by their callers.
	/// </summary>
	[NonSerialized]
	private static ShopItemInfo coin_item;

	private MenuScrollStrip beecustom_item_strip;

	/// <summary>
	/// Bodies fill the first custom_bodies_list.length slots and trails fill the rest. The array is
	/// kept between fills when its length still matches.
	/// </summary>
	private GameObject[] beecustom_items;

	private GameObject beecustom_categories_strip;

	/// <summary>
	/// Index 0 holds the column where bodies start (always 0). Index 1 holds the column where
	/// trails start.
	/// </summary>
	private int[] beecustom_cat_column = new int[2];

	private GameObject bee_model;

	public Texture2D[] rank_star;

	/// <summary>
	/// A re-sorted copy of info.paises.lista_paises. Each entry's id keeps its original index,
	/// which is the id passed to info.paises for flags and names.
	/// </summary>
	private PaisInfo[] paises;

	private GameObject beecustom_item_tpl;

	private GameObject pais_item_tpl;

	/// <summary>
	/// Country last applied by SetCountry. It is not saved to info.usuario here.
	/// </summary>
	public int selected_country_id;

	public string selected_body_id;

	public string selected_trail_id;

	/// <summary>
	/// Item described by the static BuyCustomBee flow. It is kept apart from custom_item so the
	/// static and instance flows do not overwrite each other.
	/// </summary>
	[NonSerialized]
	private static ShopItemInfo prev_custom_item = new ShopItemInfo();

	/// <summary>
	/// Buy description reused by SetCustomBee and SetCustomTrail. Its shopId is 10000 plus the body
	/// index, or 20000 plus the trail index.
	/// </summary>
	private ShopItemInfo custom_item = new ShopItemInfo();

	/// <summary>
	/// Remembered so ReopenCustomBuy can show the same offer again after the player buys coins.
	/// </summary>
	private ShopItemInfo last_custom_item;

	/// <summary>
	/// Button object the player pressed last, set through SetLastPress. The highlight swaps and
	/// DoPurchaseCustom read it, so a buy must follow a recorded press.
	/// </summary>
	private GameObject last_press_object;

	private float prev_time;

	private float my_delta_time;

	/// <summary>
	/// The country button currently drawn with its selected texture. It is swapped out when a new
	/// press is applied.
	/// </summary>
	private Button last_country_but;

	private Button last_body_but;

	private Button last_trail_but;

	/// <summary>
	/// 0 is the main card, 1 is the country picker and 2 is the body/trail picker.
	/// </summary>
	private int profile_active_win;

	public virtual void Awake()
	{
		// Loads a localized copy of each label texture from Resources when one exists. For
		// example, with idioma "es" and a texture named "lbl", the path is
		// "Localization/es/lbl_es". If no such resource exists, the inspector texture stays.
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		if (Resources.Load(new StringBuilder().Append("Localization/").Append(info.idioma).Append("/").Append(imgA.name).Append("_").Append(info.idioma).ToString()))
		{
			imgA = (Texture2D)Resources.Load(new StringBuilder().Append("Localization/").Append(info.idioma).Append("/").Append(imgA.name).Append("_").Append(info.idioma).ToString(), typeof(Texture2D));
		}
		if (Resources.Load(new StringBuilder().Append("Localization/").Append(info.idioma).Append("/").Append(imgB.name).Append("_").Append(info.idioma).ToString()))
		{
			imgB = (Texture2D)Resources.Load(new StringBuilder().Append("Localization/").Append(info.idioma).Append("/").Append(imgB.name).Append("_").Append(info.idioma).ToString(), typeof(Texture2D));
		}
	}

	public virtual void Start()
	{
		// Unity calls OnEnable before Start, so on the first enable mainMenu is still null and
		// OnEnable returns without doing anything. Calling it again here, after the lookups, runs
		// the real setup.
		mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		info_panel = GameObject.Find("mainmenu_infopanel");
		OnEnable();
	}

	public virtual void OnEnable()
	{
		// In weibo mode the Facebook toggle and the achievements panel are destroyed. Later code
		// guards every use of achievements_text with the same flag.
		if (FacebookUnityPlugin.use_weibo)
		{
			UnityEngine.Object.Destroy(transform.FindChild("profile_main_img/profile_bg_down/profile_bg_faceebook_check").gameObject);
			UnityEngine.Object.Destroy(transform.FindChild("profile_main_img/profile_bg_up/profile_bg_achievements").gameObject);
		}
		// Setup runs only once the references from Start exist and the profile hierarchy is
		// present.
		if ((bool)info && (bool)mainMenu && (bool)transform.FindChild("profile_main_img"))
		{
			main_window = transform.FindChild("profile_main_img").gameObject;
			country_window = transform.FindChild("profile_country_select_img").gameObject;
			custombee_window = transform.FindChild("profile_beecustom_select_img").gameObject;
			CamaraMenu camaraMenu = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			// Twice the camera's horizontal limit is passed as the target width for every
			// aspect-ratio correction below.
			float num = camaraMenu.limit_w * (float)2;
			GameObject gameObject = GameObject.Find("mainmenu_header");
			Transform bgUp = main_window.transform.FindChild("profile_bg_up");
			if ((bool)bgUp && (bool)gameObject)
			{
				// Places the top panel just under the header. The y value is half the camera
				// height, minus the header height, minus half the panel height, with lossyScale.y
				// used as each object's world height.
				float num2 = Camera.mainCamera.orthographicSize - gameObject.transform.lossyScale.y - bgUp.lossyScale.y * (float)0.5;
				Vector3 position = bgUp.position;
				position.y = num2;
				bgUp.position = position;
			}
			LocalInfo.MutantCorrectAspectRatioChildren(bgUp, num);
			Transform transform2 = main_window.transform.FindChild("profile_bg_down");
			if ((bool)transform2)
			{
				// Pins the bottom panel to the bottom of the screen: -orthographicSize plus half
				// its own height puts its lower edge on the screen edge.
				float num4 = -Camera.mainCamera.orthographicSize + transform2.lossyScale.y * (float)0.5;
				Vector3 position2 = transform2.position;
				position2.y = num4;
				transform2.position = position2;
			}
			LocalInfo.MutantCorrectAspectRatioChildren(transform2, num);
			transform2 = transform.FindChild("mainmenu_beeprofile_bg");
			LocalInfo.MutantCorrectAspectRatioChildren(transform2, num);
			transform2 = custombee_window.transform.FindChild("profile_beecustom_select_bg");
			LocalInfo.MutantCorrectAspectRatioChildren(transform2, num);
			transform2 = country_window.transform.FindChild("profile_country_select_bg");
			LocalInfo.MutantCorrectAspectRatioChildren(transform2, num);
			transform2 = custombee_window.transform.FindChild("beecustom_active_bg");
			if ((bool)transform2)
			{
				float num6 = -Camera.mainCamera.orthographicSize + transform2.lossyScale.y * (float)0.5;
				Vector3 position3 = transform2.position;
				position3.y = num6;
				transform2.position = position3;
			}
			LocalInfo.MutantCorrectAspectRatioChildren(transform2, num);
			transform2 = country_window.transform.FindChild("country_active_bg");
			if ((bool)transform2)
			{
				float num8 = -Camera.mainCamera.orthographicSize + transform2.lossyScale.y * (float)0.5;
				Vector3 position4 = transform2.position;
				position4.y = num8;
				transform2.position = position4;
			}
			LocalInfo.MutantCorrectAspectRatioChildren(transform2, num);
			transform2 = custombee_window.transform.FindChild("beecustom_category_strip");
			if ((bool)transform2 && (bool)gameObject)
			{
				// Both category strips sit 1.6 units below the top of the camera, measured to
				// their top edge.
				float num10 = Camera.mainCamera.orthographicSize - 1.6f - transform2.lossyScale.y * (float)0.5;
				Vector3 position5 = transform2.position;
				position5.y = num10;
				transform2.position = position5;
			}
			transform2 = country_window.transform.FindChild("country_continent_strip");
			if ((bool)transform2 && (bool)gameObject)
			{
				float num12 = Camera.mainCamera.orthographicSize - 1.6f - transform2.lossyScale.y * (float)0.5;
				Vector3 position6 = transform2.position;
				position6.y = num12;
				transform2.position = position6;
			}
			paises_continents_strip = country_window.transform.FindChild("country_continent_strip").gameObject;
			beecustom_categories_strip = custombee_window.transform.FindChild("beecustom_category_strip").gameObject;
			bee_model = main_window.transform.FindChild("bee_flying").gameObject;
			((TextMesh)main_window.transform.FindChild("profile_bg_up/profile_bg_bee_name/profile_beename_txt").gameObject.GetComponent("TextMesh")).text = info.usuario.name;
			PaisInfo[] lista_paises = info.paises.lista_paises;
			// Builds a new PaisInfo for each country instead of sorting the shared list. That
			// leaves info.paises untouched and keeps each original index in id.
			paises = new PaisInfo[lista_paises.Length];
			for (int i = 0; i < lista_paises.Length; i++)
			{
				PaisInfo paisInfo = new PaisInfo();
				paisInfo.id = i;
				paisInfo.nomPais = lista_paises[i].nomPais;
				// Stores the display priority rather than the raw continent. The sort and
				// paises_cat_column then both work in priority order.
				paisInfo.continente = PrioContinent(lista_paises[i].continente);
				paises[i] = paisInfo;
			}
			// Sorts by continent priority, then by name, so each continent forms one contiguous
			// run on the strip.
			System.Array.Sort(paises, ComparePaises);
			// Started without waiting. last_press_object is normally null at this point, so only
			// the flag and name are set and no highlight is swapped.
			StartCoroutine_Auto(SetCountry(info.usuario.codCountry));
			if (!FacebookUnityPlugin.use_weibo)
			{
				achievements_text = (TextMesh)transform.FindChild("profile_main_img/profile_bg_up/profile_bg_achievements/profile_achievements_txt").gameObject.GetComponent("TextMesh");
			}
			idUser_text = (TextMesh)transform.FindChild("profile_main_img/profile_bg_up/profile_bg_id/profile_id_txt").gameObject.GetComponent("TextMesh");
			// Opens the main card. It runs as a coroutine because it waits for loading screens and
			// asset loads.
			StartCoroutine_Auto(ChangeWindow(0));
		}
	}

	/// <summary>
	/// Swaps three continent codes and leaves the rest unchanged: 3 becomes 0, 4 becomes 3, 0
	/// becomes 4, and 1 stays 1.
	/// </summary>
	public static int PrioContinent(int a)
	{
		return (a != 3) ? (a != 4) ? ((a != 0) ? a : 4) : 3 : 0;
	}

	/// <summary>
	/// Comparison that sorts continents 0, 4, 2, 1, 5 from first to last. Each code in that list
	/// compares greater than any code before it, and it returns 0 only when neither argument is one
	/// of these five codes.
	/// </summary>
	public virtual int OrderContinents(int a, int b)
	{
		return (a == 5) ? 1 : ((b == 5) ? (-1) : ((a == 1) ? 1 : ((b == 1) ? (-1) : ((a == 2) ? 1 : ((b == 2) ? (-1) : ((a == 4) ? 1 : ((b == 4) ? (-1) : ((a == 0) ? 1 : ((b == 0) ? (-1) : 0)))))))));
	}

	/// <summary>
	/// Lays out all bodies, then all trails, two rows per column, on the custom strip. Item x is
	/// the column times item_dist, and y alternates between the template's y and that y minus
	/// 3.71957. It yields while thumbnails load, so callers should wait for it to finish.
	/// </summary>
	public virtual IEnumerator FillCustomScreen()
	{
		beecustom_item_strip = (MenuScrollStrip)transform.FindChild("profile_beecustom_select_img/beecustom_items_strip").gameObject.GetComponent("MenuScrollStrip");
		// Overwrites the spacing every fill. The x values below step by this amount for each
		// column.
		beecustom_item_strip.item_dist = 4;
		if (!beecustom_item_tpl)
		{
			beecustom_item_tpl = beecustom_item_strip.transform.FindChild("beecustom_item_tpl").gameObject;
			if (!beecustom_item_tpl)
			{
				beecustom_item_tpl = beecustom_item_strip.transform.parent.FindChild("beecustom_item_tpl").gameObject;
			}
		}
		// The template is parented to the strip during the fill, so its localPosition.y is in the
		// same space as the items' localPosition. It is moved back out at the end.
		beecustom_item_tpl.transform.parent = beecustom_item_strip.transform;
		// The template stays inactive. Clones are activated one by one, so the template never
		// shows up as an extra item.
		LocalInfo.MutantSetActiveRecursively(beecustom_item_tpl, false);
		int length = info.custom_bodies_list.length + info.custom_trails_list.length;
		float num = 3.71957f;
		float num2 = (float)0;
		float num3 = beecustom_item_tpl.transform.localPosition.y;
		int num4 = 0;
		// num4 counts finished columns. Bodies always start at column 0.
		beecustom_cat_column[0] = num4;
		// Keeps existing clones when the total count is unchanged, so their stored presh_item can
		// skip reloading thumbnails. Otherwise every clone is destroyed and recreated.
		if (beecustom_items == null || beecustom_items.Length != length)
		{
			if (beecustom_items != null)
			{
				GameObject[] array = beecustom_items;
				for (int i = 0; i < array.Length; i++)
				{
					GameObject gameObject = array[i];
					UnityEngine.Object.Destroy(gameObject);
				}
			}
			beecustom_items = new GameObject[length];
			GameObject[] array2 = beecustom_items;
			// The loop's increment step activates each clone right after it is created.
			for (int j = 0; j < array2.Length; LocalInfo.MutantSetActiveRecursively(array2[j], true), j++)
			{
				array2[j] = (GameObject)UnityEngine.Object.Instantiate(beecustom_item_tpl);
			}
		}
		// num5 counts filled slots. Even values fill the top row and odd values fill the bottom
		// row.
		int num5 = 0;
		CustomInfo[] arrayN = (CustomInfo[])new Array(info.custom_bodies_list).ToBuiltin(typeof(CustomInfo));
		// Sorts by value from cheapest to most expensive. Position k in this sorted array is also
		// the slot index in beecustom_items.
		System.Array.Sort(arrayN, CompareCustomValue);
		for (int k = 0; k < arrayN.Length; k++)
		{
			CustomInfo customInfo = arrayN[k];
			string id_name = customInfo.id_name;
			// A body that is not available locally loses its clone and takes no slot. num5 is not
			// advanced, so the next body fills this position.
			if (!info.IsBodyInLocal(id_name))
			{
				UnityEngine.Object.Destroy(beecustom_items[k]);
				continue;
			}
			// The clone may have been destroyed by an earlier fill when the body was not local
			// then, so it is recreated.
			if (!beecustom_items[k])
			{
				beecustom_items[k] = (GameObject)UnityEngine.Object.Instantiate(beecustom_item_tpl);
				LocalInfo.MutantSetActiveRecursively(beecustom_items[k], true);
			}
			beecustom_items[k].transform.parent = beecustom_item_strip.transform;
			beecustom_items[k].transform.position = beecustom_item_tpl.transform.position;
			Vector3 localPosition = beecustom_items[k].transform.localPosition;
			localPosition.x = num2;
			beecustom_items[k].transform.localPosition = localPosition;
			Vector3 localPosition2 = beecustom_items[k].transform.localPosition;
			localPosition2.y = num3;
			beecustom_items[k].transform.localPosition = localPosition2;
			// Works out the y for the next item. When num5 is even, the item just placed is on the
			// top row, so the next goes lower by 3.71957. When num5 is odd, the next goes back to
			// the template's y. Example: num5 = 0 gives template y minus 3.71957, and num5 = 1
			// gives template y.
			num3 = beecustom_item_tpl.transform.localPosition.y - (float)((num5 + 1) % 2) * num;
			GameObject gameObject2 = beecustom_items[k].transform.FindChild("beecustom_item_bt").gameObject;
			((Button)gameObject2.GetComponent(typeof(Button))).renderer.material.mainTexture = ((Button)gameObject2.GetComponent("Button")).imgA;
			// The thumbnail is loaded only when this clone is not already showing this id. This
			// avoids reloading on refills where the array was kept.
			if (((MenuProfileStripSelection)gameObject2.GetComponent(typeof(MenuProfileStripSelection))).presh_item != id_name)
			{
				((MenuProfileStripSelection)gameObject2.GetComponent(typeof(MenuProfileStripSelection))).presh_item = id_name;
				((MenuProfileStripSelection)gameObject2.GetComponent(typeof(MenuProfileStripSelection))).presh_category = "body";
				// Waits for the thumbnail. GetLastLoadedCustom returns that result, so the next
				// line must run before another request is made.
				yield return StartCoroutine_Auto(info.RequestBodyThumb(id_name));
				((Renderer)beecustom_items[k].transform.FindChild("beecustom_item_icon").renderer).material.mainTexture = info.GetLastLoadedCustom();
				// Frees unused textures after every second body thumbnail, which keeps memory from
				// growing during a long fill.
				if (k % 2 == 0)
				{
					yield return Resources.UnloadUnusedAssets();
				}
			}
			// Items above the player's level show the unlock level and hide their button, so they
			// cannot be pressed.
			if (customInfo.unlock_lvl > info.usuario.level)
			{
				((TextMesh)beecustom_items[k].transform.FindChild("info_level_lock/Texto").GetComponent(typeof(TextMesh))).text = customInfo.unlock_lvl.ToString();
				LocalInfo.MutantSetActiveRecursively(gameObject2, false);
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(beecustom_items[k].transform.FindChild("info_level_lock").gameObject, false);
			}
			// Items not yet unlocked show their price in coins and hide the text label. Owned
			// items show the text label with imgA.
			if (!info.usuario.custom_bodies_unlock.Contains(id_name))
			{
				LocalInfo.MutantSetActiveRecursively(gameObject2.transform.FindChild("beecustom_item_bt_coins").gameObject, true);
				((TextMesh)gameObject2.transform.FindChild("beecustom_item_bt_coins/coin_purchase_text").gameObject.GetComponent("TextMesh")).text = customInfo.value.ToString();
				LocalInfo.MutantSetActiveRecursively(gameObject2.transform.FindChild("beecustom_item_bt_text").gameObject, false);
				((Renderer)gameObject2.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgB;
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(gameObject2.transform.FindChild("beecustom_item_bt_coins").gameObject, false);
				LocalInfo.MutantSetActiveRecursively(gameObject2.transform.FindChild("beecustom_item_bt_text").gameObject, true);
				((Renderer)gameObject2.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgA;
			}
			// The item currently equipped gets the selected textures and becomes last_body_but.
			// SetCustomBee is started without waiting, to apply the body sheet.
			if (selected_body_id == id_name)
			{
				StartCoroutine_Auto(SetCustomBee(id_name));
				((Renderer)gameObject2.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgB;
				((Renderer)gameObject2.renderer).material.mainTexture = ((Button)gameObject2.GetComponent("Button")).imgB;
				last_body_but = (Button)gameObject2.GetComponent("Button");
			}
			num5++;
			// Every second item closes a column: the column count goes up and x moves right by
			// item_dist.
			if (num5 % 2 == 0)
			{
				num4++;
				num2 += beecustom_item_strip.item_dist;
			}
		}
		// An odd number of bodies leaves a half-filled column. Padding it makes the trails start
		// at the top of a new column. Example: 5 bodies give num4 = 3 and num5 = 6.
		if (num5 % 2 != 0)
		{
			num4++;
			num5++;
			num2 += beecustom_item_strip.item_dist;
			num3 = beecustom_item_tpl.transform.localPosition.y;
		}
		// Recorded after the padding, so scrolling to the trails category lands on the first trail
		// column.
		beecustom_cat_column[1] = num4;
		CustomInfo[] arrayN2 = (CustomInfo[])new Array(info.custom_trails_list).ToBuiltin(typeof(CustomInfo));
		System.Array.Sort(arrayN2, CompareCustomValue);
		// l is the slot index in beecustom_items, which runs after the bodies. The sorted trail
		// array is read at l minus the body count.
		for (int l = info.custom_bodies_list.length; l < info.custom_bodies_list.length + info.custom_trails_list.length; l++)
		{
			CustomInfo customInfo2 = arrayN2[l - info.custom_bodies_list.length];
			string id_name2 = customInfo2.id_name;
			if (!info.IsTrailInLocal(id_name2))
			{
				UnityEngine.Object.Destroy(beecustom_items[l]);
				continue;
			}
			if (!beecustom_items[l])
			{
				beecustom_items[l] = (GameObject)UnityEngine.Object.Instantiate(beecustom_item_tpl);
				LocalInfo.MutantSetActiveRecursively(beecustom_items[l], true);
			}
			beecustom_items[l].transform.parent = beecustom_item_strip.transform;
			beecustom_items[l].transform.position = beecustom_item_tpl.transform.position;
			Vector3 localPosition3 = beecustom_items[l].transform.localPosition;
			localPosition3.x = num2;
			beecustom_items[l].transform.localPosition = localPosition3;
			Vector3 localPosition4 = beecustom_items[l].transform.localPosition;
			localPosition4.y = num3;
			beecustom_items[l].transform.localPosition = localPosition4;
			num3 = beecustom_item_tpl.transform.localPosition.y - (float)((num5 + 1) % 2) * num;
			GameObject gameObject3 = beecustom_items[l].transform.FindChild("beecustom_item_bt").gameObject;
			if (((MenuProfileStripSelection)gameObject3.GetComponent(typeof(MenuProfileStripSelection))).presh_item != id_name2)
			{
				((MenuProfileStripSelection)gameObject3.GetComponent(typeof(MenuProfileStripSelection))).presh_item = id_name2;
				((MenuProfileStripSelection)gameObject3.GetComponent(typeof(MenuProfileStripSelection))).presh_category = "trail";
				yield return StartCoroutine_Auto(info.RequestTrailThumb(id_name2));
				((Renderer)beecustom_items[l].transform.FindChild("beecustom_item_icon").gameObject.renderer).material.mainTexture = info.GetLastLoadedCustom();
				// Unlike the body loop, this uses the slot index l and not the trail's own
				// position to decide when to free assets.
				if (l % 2 == 0)
				{
					yield return Resources.UnloadUnusedAssets();
				}
			}
			((Renderer)gameObject3.renderer).material.mainTexture = ((Button)gameObject3.GetComponent("Button")).imgA;
			if (customInfo2.unlock_lvl > info.usuario.level)
			{
				((TextMesh)beecustom_items[l].transform.FindChild("info_level_lock/Texto").GetComponent(typeof(TextMesh))).text = customInfo2.unlock_lvl.ToString();
				LocalInfo.MutantSetActiveRecursively(gameObject3, false);
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(beecustom_items[l].transform.FindChild("info_level_lock").gameObject, false);
			}
			if (!info.usuario.custom_trails_unlock.Contains(id_name2))
			{
				LocalInfo.MutantSetActiveRecursively(gameObject3.transform.FindChild("beecustom_item_bt_coins").gameObject, true);
				((TextMesh)gameObject3.transform.FindChild("beecustom_item_bt_coins/coin_purchase_text").gameObject.GetComponent("TextMesh")).text = customInfo2.value.ToString();
				LocalInfo.MutantSetActiveRecursively(gameObject3.transform.FindChild("beecustom_item_bt_text").gameObject, false);
				((Renderer)gameObject3.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgB;
			}
			else
			{
				LocalInfo.MutantSetActiveRecursively(gameObject3.transform.FindChild("beecustom_item_bt_coins").gameObject, false);
				LocalInfo.MutantSetActiveRecursively(gameObject3.transform.FindChild("beecustom_item_bt_text").gameObject, true);
				((Renderer)gameObject3.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgA;
			}
			if (selected_trail_id == id_name2)
			{
				// Unlike the body case, this waits for the trail to be instantiated before going
				// on.
				yield return StartCoroutine_Auto(SetCustomTrail(id_name2));
				((Renderer)gameObject3.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgB;
				((Renderer)gameObject3.renderer).material.mainTexture = ((Button)gameObject3.GetComponent("Button")).imgB;
				last_trail_but = (Button)gameObject3.GetComponent("Button");
			}
			num5++;
			if (num5 % 2 == 0)
			{
				num4++;
				num2 += beecustom_item_strip.item_dist;
			}
		}
		beecustom_item_tpl.transform.parent = beecustom_item_strip.transform.parent;
		// The item count passed here is the number of finished columns.
		beecustom_item_strip.SetItemCount(num4);
	}

	/// <summary>
	/// Rebuilds every country button from scratch, in the sorted order of paises. Countries are
	/// laid out two per column, and each continent starts in a fresh column whose index goes into
	/// paises_cat_column.
	/// </summary>
	public virtual void FillCountryScreen()
	{
		pais_item_strip = (MenuScrollStrip)transform.FindChild("profile_country_select_img/country_flags_strip").gameObject.GetComponent("MenuScrollStrip");
		pais_item_strip.item_dist = 4;
		if (!pais_item_tpl)
		{
			pais_item_tpl = pais_item_strip.transform.FindChild("country_item_tpl").gameObject;
			if (!pais_item_tpl)
			{
				pais_item_tpl = pais_item_strip.transform.parent.FindChild("country_item_tpl").gameObject;
			}
		}
		// The template is hidden before cloning, so every clone starts inactive as well.
		LocalInfo.MutantSetActiveRecursively(pais_item_tpl, false);
		pais_item_tpl.transform.parent = pais_item_strip.transform;
		if (paises_items != null)
		{
			GameObject[] array = paises_items;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		// num2 is the current column and num3 counts slots. Slots with an even count go on the top
		// row.
		int length = paises.Length;
		float num = 3.71957f;
		int num2 = 0;
		paises_cat_column[0] = num2;
		paises_items = new GameObject[length];
		int num3 = 0;
		for (int j = 0; j < length; j++)
		{
			PaisInfo paisInfo = paises[j] as PaisInfo;
			paises_items[j] = (GameObject)UnityEngine.Object.Instantiate(pais_item_tpl);
			paises_items[j].transform.parent = pais_item_strip.transform;
			paises_items[j].transform.position = pais_item_tpl.transform.position;
			float num4 = pais_item_strip.item_dist * num2;
			Vector3 localPosition = paises_items[j].transform.localPosition;
			localPosition.x = num4;
			paises_items[j].transform.localPosition = localPosition;
			// The odd-count slot drops one row below the template (3.71957 lower). This uses world
			// y, unlike the local y in FillCustomScreen.
			float num5 = pais_item_tpl.transform.position.y - (float)(num3 % 2) * num;
			Vector3 position = paises_items[j].transform.position;
			position.y = num5;
			paises_items[j].transform.position = position;
			Button button = (Button)paises_items[j].transform.FindChild("country_item_bt").GetComponent("Button");
			// Clones copy the template's presh_item. Name and flag are set only when that stored
			// id is empty or is not this country's id.
			if (((MenuProfileStripSelection)((Component)button).GetComponent(typeof(MenuProfileStripSelection))).presh_item == string.Empty || UnityBuiltins.parseInt(((MenuProfileStripSelection)((Component)button).GetComponent(typeof(MenuProfileStripSelection))).presh_item) != paisInfo.id)
			{
				((MenuProfileStripSelection)((Component)button).GetComponent(typeof(MenuProfileStripSelection))).presh_item = paisInfo.id.ToString();
				((MenuProfileStripSelection)((Component)button).GetComponent(typeof(MenuProfileStripSelection))).presh_category = "country";
				((TextMesh)paises_items[j].transform.FindChild("country_item_text").GetComponent("TextMesh")).text = paisInfo.nomPais;
				StartCoroutine_Auto(info.paises.ObtenerBandera(paisInfo.id, paises_items[j].transform.FindChild("country_item_flag").gameObject));
			}
			// The player's saved country is drawn selected and becomes last_country_but, so the
			// next press can clear it.
			if (paisInfo.id == info.usuario.codCountry)
			{
				((Renderer)((Button)((Component)button).GetComponent("Button")).renderer).material.mainTexture = ((Button)((Component)button).GetComponent("Button")).imgB;
				((Renderer)((Button)((Component)button).GetComponent("Button")).transform.FindChild("country_item_bt_text").renderer).material.mainTexture = imgB;
				last_country_but = (Button)((Component)button).GetComponent("Button");
			}
			num3++;
			if (num3 % 2 == 0)
			{
				num2++;
			}
			// At a continent boundary, a half-filled column is padded. The next continent's start
			// column is then stored under its priority value. Example: with three countries in the
			// first continent, num3 reaches 3, it is padded to 4, num2 becomes 2, and that
			// continent's entry is set to 2.
			if (j + 1 < length && (paises[j + 1] as PaisInfo).continente != paisInfo.continente)
			{
				if (num3 % 2 == 1)
				{
					num3++;
					num2++;
				}
				paises_cat_column[(paises[j + 1] as PaisInfo).continente] = num2;
			}
		}
		pais_item_tpl.transform.parent = pais_item_strip.transform.parent;
		pais_item_strip.SetItemCount(num2);
		pais_item_strip.auto_hide = true;
		// With auto_hide set, the strip manages item visibility and refreshes it now.
		pais_item_strip.DoItemsVisible();
	}

	/// <summary>
	/// Scrolls the strip to the first column of a continent. cat is a PrioContinent value, and
	/// values of 6 or more are ignored.
	/// </summary>
	public virtual void ScrollToCategoryPais(int cat)
	{
		if (cat < paises_cat_column.Length)
		{
			pais_item_strip.GoTo(paises_cat_column[cat], false);
		}
	}

	public virtual void ScrollToCategoryBeecustom(int cat)
	{
		if (cat < beecustom_cat_column.Length)
		{
			beecustom_item_strip.GoTo(beecustom_cat_column[cat], false);
		}
	}

	/// <summary>
	/// Applies a country: it shows the flag and name in the picker header and the flag on the main
	/// card. It then swaps the highlight from the old button to the last pressed one. The swap
	/// needs both last_press_object and last_country_but to be set.
	/// </summary>
	public virtual IEnumerator SetCountry(int new_country_id)
	{
		selected_country_id = new_country_id;
		GameObject flag_elem = transform.FindChild("profile_country_select_img/country_active_bg/country_item_bg/country_flag_selected").gameObject;
		// Each flag request is waited on before the next element is filled.
		yield return StartCoroutine_Auto(info.paises.ObtenerBandera(selected_country_id, flag_elem));
		GameObject name_elem = transform.FindChild("profile_country_select_img/country_active_bg/country_item_bg/country_name_select_txt").gameObject;
		((TextMesh)name_elem.GetComponent("TextMesh")).text = info.paises.ObtenerNombre(selected_country_id);
		yield return StartCoroutine_Auto(info.paises.ObtenerBandera(selected_country_id, main_window.transform.FindChild("profile_bg_up/profile_bg_bee_country/profile_player_flag").gameObject));
		if ((bool)last_press_object && (bool)last_country_but)
		{
			((Renderer)last_country_but.renderer).material.mainTexture = ((Button)((Component)last_country_but).GetComponent(typeof(Button))).imgA;
			((Renderer)((Button)((Component)last_country_but).GetComponent(typeof(Button))).transform.FindChild("country_item_bt_text").renderer).material.mainTexture = imgA;
			// The pressed object becomes the new last_country_but before it is drawn selected. The
			// next call will then clear this button.
			last_country_but = (Button)last_press_object.GetComponent(typeof(Button));
			((Renderer)last_press_object.renderer).material.mainTexture = ((Button)last_press_object.GetComponent(typeof(Button))).imgB;
			((Renderer)last_press_object.transform.FindChild("country_item_bt_text").renderer).material.mainTexture = imgB;
		}
	}

	/// <summary>
	/// An owned body is selected and put on the preview bee. A locked one opens a buy popup
	/// instead, but only when last_body_but exists, which is the case only after the custom screen
	/// has been filled.
	/// </summary>
	public virtual IEnumerator SetCustomBee(string new_custom_id)
	{
		if (info.usuario.custom_bodies_unlock.Contains(new_custom_id))
		{
			selected_body_id = new_custom_id;
			// The sheet must finish loading before the animation settings below take effect on it.
			yield return StartCoroutine_Auto(((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).SetBeeSheet(selected_body_id));
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).use_mirror_anim = true;
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).SetAnimation("bee_fly_lb");
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).doPingPong = true;
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).timeFrame = 0.09f;
			if ((bool)last_press_object && (bool)last_body_but)
			{
				((Renderer)last_body_but.renderer).material.mainTexture = ((Button)((Component)last_body_but).GetComponent(typeof(Button))).imgA;
				((Renderer)((Button)((Component)last_body_but).GetComponent(typeof(Button))).transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgA;
				last_body_but = (Button)last_press_object.GetComponent(typeof(Button));
				((Renderer)last_press_object.renderer).material.mainTexture = ((Button)last_press_object.GetComponent(typeof(Button))).imgB;
				((Renderer)last_press_object.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgB;
			}
		}
		else if ((bool)last_body_but)
		{
			GameObject new_popup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup"));
			((UnityEngine.Object)new_popup).name = "CustomBuyNotificationPopup";
			CustomInfo custom_info = null;
			int num = 0;
			// Searches linearly for the body's position in the unsorted custom_bodies_list. That
			// position gives the shop id, for example position 2 gives shopId 10002.
			IEnumerator enumerator = info.custom_bodies_list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				CustomInfo customInfo = (CustomInfo)((!(current is CustomInfo)) ? RuntimeServices.Coerce(current, typeof(CustomInfo)) : current);
				if (customInfo.id_name == new_custom_id)
				{
					custom_info = customInfo;
					// Needed for UnityScript enumeration. It writes the value back through the
					// enumerator before the loop is left.
					UnityRuntimeServices.Update(enumerator, customInfo);
					break;
				}
				num++;
			}
			if (custom_info != null)
			{
				custom_item.shopId = 10000 + num;
				custom_item.name = custom_info.name;
				custom_item.iconName = custom_info.id_name;
				custom_item.description = custom_info.description;
				custom_item.value = custom_info.value;
				custom_item.category = ShopItemCategories.Custom;
				last_custom_item = custom_item;
				// The popup is moved 1000 units to the right while MakeBuyNotification builds it,
				// then set to x = 0 once building ends.
				float num2 = new_popup.transform.localPosition.x + 1000;
				Vector3 localPosition = new_popup.transform.localPosition;
				localPosition.x = num2;
				new_popup.transform.localPosition = localPosition;
				yield return StartCoroutine_Auto(((NotificationPopup)new_popup.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(CancelPurchase, AcceptCustom, custom_item, (Array)null, 0));
				Vector3 localPosition2 = new_popup.transform.localPosition;
				localPosition2.x = 0;
				new_popup.transform.localPosition = localPosition2;
			}
		}
		// Runs on both paths to free textures dropped by the sheet swap or the popup.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// An owned trail replaces the preview bee's trail effect. A locked one opens a buy popup with
	/// shopId 20000 plus the trail's position in custom_trails_list.
	/// </summary>
	public virtual IEnumerator SetCustomTrail(string new_custom_id)
	{
		if (info.usuario.custom_trails_unlock.Contains(new_custom_id))
		{
			selected_trail_id = new_custom_id;
			// Every child of bee_model is taken to be a trail effect: its particles are cleared
			// and it is destroyed before the new trail is added.
			IEnumerator enumerator = bee_model.transform.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Transform child = (Transform)((!(current is Transform)) ? RuntimeServices.Coerce(current, typeof(Transform)) : current);
				Component[] componentsInChildren = ((Component)child).gameObject.GetComponentsInChildren(typeof(ParticleSystem));
				UnityRuntimeServices.Update(enumerator, child);
				Component[] array = componentsInChildren;
				for (int i = 0; i < array.Length; i++)
				{
					((ParticleSystem)(object)array[i]).Clear();
				}
				UnityEngine.Object.Destroy(((Component)child).gameObject);
				UnityRuntimeServices.Update(enumerator, child);
			}
			// Waits until info.last_cached_trail_asset holds the requested trail, which the next
			// line loads by name.
			yield return StartCoroutine_Auto(info.GetRequestedTrailAsset(selected_trail_id));
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)(GameObject)info.last_cached_trail_asset.Load(selected_trail_id, typeof(GameObject)), new Vector3((float)(-3), (float)(-6), (float)(-3)), Quaternion.identity);
			// The cached asset is unloaded unless this trail is the one the player has equipped.
			// In every case the cache reference is cleared afterwards.
			if (selected_trail_id != info.usuario.custom_trail)
			{
				info.last_cached_trail_asset.Unload(false);
			}
			info.last_cached_trail_asset = null;
			((UnityEngine.Object)gameObject).name = selected_trail_id;
			gameObject.transform.parent = bee_model.transform;
			// The trail is placed slightly below the bee and behind it on z.
			gameObject.transform.localPosition = new Vector3(0f, -0.5f, 0.075f);
			if ((bool)last_press_object && (bool)last_trail_but)
			{
				((Renderer)last_trail_but.renderer).material.mainTexture = ((Button)((Component)last_trail_but).GetComponent(typeof(Button))).imgA;
				((Renderer)((Button)((Component)last_trail_but).GetComponent(typeof(Button))).transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgA;
				last_trail_but = (Button)last_press_object.GetComponent(typeof(Button));
				((Renderer)last_press_object.renderer).material.mainTexture = ((Button)last_press_object.GetComponent(typeof(Button))).imgB;
				((Renderer)last_press_object.transform.FindChild("beecustom_item_bt_text").renderer).material.mainTexture = imgB;
			}
		}
		else if ((bool)last_trail_but)
		{
			GameObject new_popup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup"));
			((UnityEngine.Object)new_popup).name = "CustomBuyNotificationPopup";
			CustomInfo custom_info = null;
			int num = 0;
			IEnumerator enumerator2 = info.custom_trails_list.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				CustomInfo customInfo = (CustomInfo)((!(current2 is CustomInfo)) ? RuntimeServices.Coerce(current2, typeof(CustomInfo)) : current2);
				if (customInfo.id_name == new_custom_id)
				{
					custom_info = customInfo;
					UnityRuntimeServices.Update(enumerator2, customInfo);
					break;
				}
				num++;
			}
			if (custom_info != null)
			{
				custom_item.shopId = 20000 + num;
				custom_item.name = custom_info.name;
				custom_item.iconName = custom_info.id_name;
				custom_item.description = custom_info.description;
				custom_item.value = custom_info.value;
				custom_item.category = ShopItemCategories.Custom;
				last_custom_item = custom_item;
				float num2 = new_popup.transform.localPosition.x + 1000;
				Vector3 localPosition = new_popup.transform.localPosition;
				localPosition.x = num2;
				new_popup.transform.localPosition = localPosition;
				yield return StartCoroutine_Auto(((NotificationPopup)new_popup.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(CancelPurchase, AcceptCustom, custom_item, (Array)null, 0));
				Vector3 localPosition2 = new_popup.transform.localPosition;
				localPosition2.x = 0;
				new_popup.transform.localPosition = localPosition2;
			}
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Closes the whole buy popup, found by name.
	/// </summary>
	public virtual void CancelPurchase()
	{
		UnityEngine.Object.Destroy(GameObject.Find("CustomBuyNotificationPopup"));
	}

	/// <summary>
	/// Removes only the popup's "window" child. The popup root stays, so DoPurchaseCustom can still
	/// find it by tag to show transaction status.
	/// </summary>
	public virtual void AcceptCustom()
	{
		UnityEngine.Object.Destroy(((Component)GameObject.Find("CustomBuyNotificationPopup").transform.FindChild("window")).gameObject);
		StartCoroutine_Auto(DoPurchaseCustom());
	}

	/// <summary>
	/// Pays for custom_item with real money or coins. If there are not enough coins, it swaps to
	/// the "more coins" offer instead.
	/// </summary>
	public virtual IEnumerator DoPurchaseCustom()
	{
		// Money items always proceed. Coin items proceed only when coins are at least the item's
		// value.
		if (custom_item.pay_in_money() || !(info.usuario.coins < custom_item.value))
		{
			if (!custom_item.pay_in_money())
			{
				info.InitCoinAnim(custom_item);
			}
			else
			{
				StoreKitUnity.purchaseProduct(custom_item.productStoreId, 1);
			}
			GameObject my_notification = GameObject.FindWithTag("NotificationPopup");
			// While a store payment is pending, the remaining buttons are removed and a status
			// line is shown.
			if (StoreKitUnity.WaitingForPurchase())
			{
				UnityEngine.Object.Destroy(((Component)my_notification.transform.FindChild("window")).gameObject);
				((NotificationPopup)my_notification.GetComponent(typeof(NotificationPopup))).ChangeInfoBar("Completing transaction...");
			}
			// Waits for both the store and the coin animation to finish before checking the
			// result.
			while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
			{
				yield return null;
			}
			// Coin purchases are always applied. Money purchases are applied only after a
			// successful transaction.
			if ((custom_item.pay_in_money() && StoreKitUnity.isOKTransaction()) || !custom_item.pay_in_money())
			{
				MenuFleaMarket.StaticMakePurchase(custom_item);
				info.SaveTransaction(custom_item);
			}
			while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
			{
				yield return null;
			}
			// Re-applies the pressed item. It is now unlocked, so SetCustomBee or SetCustomTrail
			// equips it instead of opening another popup. This needs last_press_object to still be
			// set.
			if (((MenuProfileStripSelection)last_press_object.GetComponent(typeof(MenuProfileStripSelection))).presh_category == "body")
			{
				yield return StartCoroutine_Auto(SetCustomBee(((MenuProfileStripSelection)last_press_object.GetComponent(typeof(MenuProfileStripSelection))).presh_item));
			}
			else if (((MenuProfileStripSelection)last_press_object.GetComponent(typeof(MenuProfileStripSelection))).presh_category == "trail")
			{
				yield return StartCoroutine_Auto(SetCustomTrail(((MenuProfileStripSelection)last_press_object.GetComponent(typeof(MenuProfileStripSelection))).presh_item));
			}
			// Refills the screen so the bought item shows its owned state, then closes the popup.
			yield return StartCoroutine_Auto(FillCustomScreen());
			CancelPurchase();
			yield break;
		}
		CancelPurchase();
		// Not enough coins: the buy popup is closed and a coin pack offer opens in mode 1, listing
		// the items returned by getItemCoinNeeded.
		NotificationPopup newPopup = (NotificationPopup)((UnityEngine.Object)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		((UnityEngine.Object)newPopup).name = "MoreCoinsNotificationPopup";
		Array coin_item_list = info.getItemCoinNeeded();
		StartCoroutine_Auto(newPopup.MakeBuyNotification(CancelMoreCoins, AcceptMoreCoins, (ShopItemInfo)null, coin_item_list, 1));
	}

	public virtual void CancelMoreCoins()
	{
		UnityEngine.Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
	}

	/// <summary>
	/// Removes the offer's buttons but keeps the popup root. MakePurchase reads selected_item from
	/// it and shows status on it.
	/// </summary>
	public virtual void AcceptMoreCoins()
	{
		UnityEngine.Object.Destroy(((Component)GameObject.Find("MoreCoinsNotificationPopup").transform.FindChild("window")).gameObject);
		StartCoroutine_Auto(MakePurchase());
	}

	/// <summary>
	/// Waits until the coin offer popup has been destroyed (a destroyed Unity object tests false),
	/// then shows last_custom_item's buy popup again.
	/// </summary>
	public virtual IEnumerator ReopenCustomBuy()
	{
		NotificationPopup coin_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup));
		while (coin_popup)
		{
			yield return null;
		}
		GameObject newPopup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup"));
		((UnityEngine.Object)newPopup).name = "CustomBuyNotificationPopup";
		float num = newPopup.transform.localPosition.x + 1000;
		Vector3 localPosition = newPopup.transform.localPosition;
		localPosition.x = num;
		newPopup.transform.localPosition = localPosition;
		yield return StartCoroutine_Auto(((NotificationPopup)newPopup.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(CancelPurchase, AcceptCustom, last_custom_item, (Array)null, 0));
		Vector3 localPosition2 = newPopup.transform.localPosition;
		localPosition2.x = 0;
		newPopup.transform.localPosition = localPosition2;
	}

	/// <summary>
	/// Buys the chosen coin pack through the store. On success it adds the coins and reopens the
	/// item offer. On failure it shows a popup asking for an internet connection.
	/// </summary>
	public virtual IEnumerator MakePurchase()
	{
		NotificationPopup new_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup));
		// The pack is read before any popup is destroyed, because destroying it would lose
		// selected_item.
		coin_item = new_popup.selected_item;
		StoreKitUnity.purchaseProduct(coin_item.productStoreId, 1);
		if (StoreKitUnity.WaitingForPurchase())
		{
			LocalInfo.MutantSetActiveRecursively(((Component)new_popup.transform.FindChild("window")).gameObject, false);
			new_popup.ChangeInfoBar("Completing transaction...");
		}
		while (StoreKitUnity.WaitingForPurchase())
		{
			// Checks the pending store purchase about every 0.33 seconds of scaled time.
			yield return new WaitForSeconds((float)0.33);
		}
		if (StoreKitUnity.isOKTransaction())
		{
			info.SaveTransaction(coin_item);
			MenuFleaMarket.StaticMakePurchase(coin_item);
			while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
			// Started together and not waited on. ReopenCustomBuy does its own waiting until the
			// coin popup is gone.
			StartCoroutine_Auto(CloseCoinsOffer());
			StartCoroutine_Auto(ReopenCustomBuy());
			yield break;
		}
		UnityEngine.Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
		NotificationPopup noInternet_popup = (NotificationPopup)((UnityEngine.Object)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		((UnityEngine.Object)noInternet_popup).name = "NotificationPopup";
		noInternet_popup.ChangeHeader("n_header_attention", 1);
		noInternet_popup.AddButton("m_btext_accept", delegate
		{
			UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup"));
		}, 0, false);
		noInternet_popup.ChangeImage("n_illust_sad");
		noInternet_popup.AddTextLine("You need internet connection to buy.");
		noInternet_popup.AddTextLine("Connect to internet and try again.");
		noInternet_popup.RepositionNotification(false);
	}

	public virtual IEnumerator CloseCoinsOffer()
	{
		// Destroys the first object named "window" that Find returns, which may belong to any
		// popup.
		UnityEngine.Object.Destroy(GameObject.Find("window"));
		yield return new WaitForSeconds((float)0.33);
	}

	public virtual void SetLastPress(GameObject new_press)
	{
		last_press_object = new_press;
	}

	/// <summary>
	/// Runs each frame for whichever sub-window is active. It uses realtimeSinceStartup, so the
	/// animations keep running when timeScale is 0.
	/// </summary>
	public virtual void Update()
	{
		my_delta_time = Time.realtimeSinceStartup - prev_time;
		prev_time = Time.realtimeSinceStartup;
		if (main_window.activeInHierarchy)
		{
			((TextMesh)main_window.transform.FindChild("profile_bg_up/profile_bg_bee_name/profile_beename_txt").gameObject.GetComponent("TextMesh")).text = info.usuario.name;
			// The five flight poses, from left to right, used to sweep the preview bee back and
			// forth.
			string[] array = new string[5] { "bee_fly_lb", "bee_fly_la", "bee_fly_f", "bee_fly_ra", "bee_fly_rb" };
			AnimacionSheet animacionSheet = (AnimacionSheet)main_window.GetComponentInChildren(typeof(AnimacionSheet));
			float num = Time.realtimeSinceStartup * (float)8;
			// PingPong over 8 times real time moves between 0 and 5. The clamp to 4 and the floor
			// turn it into an index. Example: at 0.8 s, 6.4 ping-pongs to 3.6, which gives pose
			// "bee_fly_ra".
			float num2 = Mathf.Clamp(Mathf.PingPong(num, (float)5), 0, array.Length - 1);
			int num3 = (int)Mathf.Floor(num2);
			animacionSheet.use_mirror_anim = true;
			animacionSheet.SetAnimation(array[num3]);
			if (!FacebookUnityPlugin.use_weibo)
			{
				// The tokens are replaced only once per text. After the first pass they are gone,
				// so later frames leave the text as it is.
				achievements_text.text = achievements_text.text.Replace("__1__", GameCenterSingleton.Instance.GetAchievementsCompletedLength().ToString("00"));
				achievements_text.text = achievements_text.text.Replace("__2__", GameCenterSingleton.Instance.GetAllAchivementsLength().ToString("00"));
			}
			// The id is zero-padded to eight digits, for example 42 becomes "00000042".
			idUser_text.text = idUser_text.text.Replace("__id__", info.usuario.idUser.ToString("00000000"));
			return;
		}
		if (country_window.activeInHierarchy)
		{
			// Button names in continent-priority order, index 0 to 5, matching paises_cat_column.
			string[] array2 = new string[6] { "market_cat_button_europa", "market_cat_button_america", "market_cat_button_asia", "market_cat_button_oceania", "market_cat_button_africa", "market_cat_button_special" };
			int num4 = 0;
			// Stops at the first continent whose start column is past the selected column. The one
			// before it, num4 - 1, is the continent in view. Example: with starts {0,4,7,...} and
			// last_selected 5, the loop stops at 2 and "market_cat_button_america" wobbles.
			for (; num4 < paises_cat_column.Length; num4++)
			{
				if (paises_cat_column[num4] > pais_item_strip.last_selected)
				{
					break;
				}
			}
			IEnumerator enumerator = paises_continents_strip.transform.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Transform child = (Transform)((!(current is Transform)) ? RuntimeServices.Coerce(current, typeof(Transform)) : current);
				if (child.name == array2[num4 - 1])
				{
					Quaternion localRotation = child.localRotation;
					Vector3 eulerAngles = localRotation.eulerAngles;
					// The active button swings between -13 and +13 degrees. The other buttons are
					// reset to 0 degrees.
					eulerAngles.z = Mathf.PingPong(Time.realtimeSinceStartup * (float)150, (float)26) - (float)13;
					localRotation.eulerAngles = eulerAngles;
					child.localRotation = localRotation;
					UnityRuntimeServices.Update(enumerator, child);
					continue;
				}
				Quaternion localRotation2 = child.localRotation;
				Vector3 eulerAngles2 = localRotation2.eulerAngles;
				eulerAngles2.z = 0;
				localRotation2.eulerAngles = eulerAngles2;
				child.localRotation = localRotation2;
				UnityRuntimeServices.Update(enumerator, child);
			}
			return;
		}
		if (custombee_window.activeInHierarchy)
		{
			// Body/trail category buttons use the same rule: the category whose start column comes
			// just before the first start column past the selection wobbles.
			string[] array3 = new string[2] { "beecustom_cat_button_body", "beecustom_cat_button_trail" };
			int num7 = 0;
			for (; num7 < beecustom_cat_column.Length; num7++)
			{
				if (beecustom_cat_column[num7] > beecustom_item_strip.last_selected)
				{
					break;
				}
			}
			IEnumerator enumerator2 = beecustom_categories_strip.transform.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				Transform child2 = (Transform)((!(current2 is Transform)) ? RuntimeServices.Coerce(current2, typeof(Transform)) : current2);
				if (child2.name == array3[num7 - 1])
				{
					Quaternion localRotation3 = child2.localRotation;
					Vector3 eulerAngles3 = localRotation3.eulerAngles;
					eulerAngles3.z = Mathf.PingPong(Time.realtimeSinceStartup * (float)150, (float)26) - (float)13;
					localRotation3.eulerAngles = eulerAngles3;
					child2.localRotation = localRotation3;
					UnityRuntimeServices.Update(enumerator2, child2);
					continue;
				}
				Quaternion localRotation4 = child2.localRotation;
				Vector3 eulerAngles4 = localRotation4.eulerAngles;
				eulerAngles4.z = 0;
				localRotation4.eulerAngles = eulerAngles4;
				child2.localRotation = localRotation4;
				UnityRuntimeServices.Update(enumerator2, child2);
			}
		}
	}

	/// <summary>
	/// Averages the three digits of every race's best_pos and floors the result into a star rank.
	/// Example: one race with best_pos 321 gives (3+2+1)/3 = 2.
	/// </summary>
	public virtual int GetGlobalStar()
	{
		float num = 0;
		int num2 = 0;
		Cup[] array = info.jetbee_cups;
		foreach (Cup cup in array)
		{
			Race[] races = cup.races;
			foreach (Race race in races)
			{
				num2 += 3;
				// Splits best_pos into its hundreds, tens and units digits. Each race adds 3 slots
				// to the divisor above.
				num += (float)(int)(race.best_pos / 100 % 10 + race.best_pos / 10 % 10 + race.best_pos % 10);
			}
		}
		// The result is used as rank_star[result - 1] when it is positive. If there are no races,
		// the division is 0 by 0.
		return (int)Mathf.Floor(num / (float)num2);
	}

	/// <summary>
	/// Switches the profile sub-window: 0 is the main card, 1 the country picker, 2 the custom
	/// picker. It shows the matching hierarchy behind a loading screen and refreshes its content.
	/// </summary>
	public virtual IEnumerator ChangeWindow(int new_window)
	{
		profile_active_win = new_window;
		// Clears the remembered press and the selected buttons. A highlight swap in the new window
		// then cannot touch buttons from the old one.
		last_press_object = null;
		last_body_but = null;
		last_trail_but = null;
		Transform item_display = transform.FindChild("PlayerItemsDisplay");
		if ((bool)item_display)
		{
			((PlayerItemsDisplay)item_display.gameObject.GetComponent("PlayerItemsDisplay")).bForceShowCoins = false;
			((PlayerItemsDisplay)item_display.gameObject.GetComponent("PlayerItemsDisplay")).showtime_coins_left = 0;
		}
		if (profile_active_win == 0)
		{
			// On the main card, a new loading screen is started only if none is already showing.
			if (!info.loading_screen)
			{
				info.setDestiniLoad(TiposPantallas.MenuPrincipalProfile);
				yield return StartCoroutine_Auto(info.loadingScreen("Blanco", string.Empty, false, false));
			}
			bee_model.transform.parent = main_window.transform;
			// The bee is moved back onto the main card, at the height of the edit button and just
			// in front of the card on z.
			float num = main_window.transform.FindChild("bt_editbeecustom").position.y;
			Vector3 position = bee_model.transform.position;
			position.y = num;
			bee_model.transform.position = position;
			Vector3 localPosition = bee_model.transform.localPosition;
			localPosition.z = -0.01f;
			bee_model.transform.localPosition = localPosition;
			LocalInfo.MutantSetActiveRecursively(main_window, true);
			LocalInfo.MutantSetActiveRecursively(country_window, false);
			LocalInfo.MutantSetActiveRecursively(custombee_window, false);
			LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("../mainmenu_header/bt_home").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(info_panel, true);
			// The preview bee shows the player's equipped body, not whatever was last previewed.
			yield return StartCoroutine_Auto(((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).SetBeeSheet(info.usuario.custom_body));
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).use_mirror_anim = true;
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).SetAnimation("bee_fly_lb");
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).doPingPong = true;
			((AnimacionSheet)bee_model.GetComponent(typeof(AnimacionSheet))).timeFrame = 0.09f;
			// Clears any previewed trail, then adds the equipped one in the same way as
			// SetCustomTrail.
			IEnumerator enumerator = bee_model.transform.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Transform child = (Transform)((!(current is Transform)) ? RuntimeServices.Coerce(current, typeof(Transform)) : current);
				Component[] componentsInChildren = ((Component)child).gameObject.GetComponentsInChildren(typeof(ParticleSystem));
				UnityRuntimeServices.Update(enumerator, child);
				Component[] array = componentsInChildren;
				for (int i = 0; i < array.Length; i++)
				{
					((ParticleSystem)(object)array[i]).Clear();
				}
				UnityEngine.Object.Destroy(((Component)child).gameObject);
				UnityRuntimeServices.Update(enumerator, child);
			}
			yield return StartCoroutine_Auto(info.GetRequestedTrailAsset(info.usuario.custom_trail));
			GameObject new_fx = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)(GameObject)info.last_cached_trail_asset.Load(info.usuario.custom_trail, typeof(GameObject)));
			// This compares selected_trail_id, which may still hold the last previewed trail, with
			// the equipped trail.
			if (selected_trail_id != info.usuario.custom_trail)
			{
				info.last_cached_trail_asset.Unload(false);
			}
			info.last_cached_trail_asset = null;
			((UnityEngine.Object)new_fx).name = info.usuario.custom_trail;
			new_fx.transform.parent = bee_model.transform;
			new_fx.transform.localPosition = new Vector3(0f, -0.5f, 0.075f);
			if (!FacebookUnityPlugin.use_weibo)
			{
				achievements_text.text = achievements_text.text.Replace("__1__", GameCenterSingleton.Instance.GetAchievementsCompletedLength().ToString("00"));
				achievements_text.text = achievements_text.text.Replace("__2__", GameCenterSingleton.Instance.GetAllAchivementsLength().ToString("00"));
			}
			idUser_text.text = idUser_text.text.Replace("__id__", info.usuario.idUser.ToString("00000000"));
			if (!FacebookUnityPlugin.use_weibo)
			{
				// The dot shows whether auto Facebook posting is turned on.
				LocalInfo.MutantSetActiveRecursively(main_window.transform.FindChild("profile_bg_down/profile_bg_faceebook_check/profile_facebook_but_back/profile_facebook_but_dot").gameObject, info.usuario.auto_facebook_post);
			}
			int global_star = GetGlobalStar();
			if (global_star > 0)
			{
				if (!FacebookUnityPlugin.use_weibo)
				{
					float num2 = achievements_text.transform.position.y;
					// Outside weibo mode, the star is aligned with the achievements text.
					Vector3 position3 = main_window.transform.FindChild("profile_global_star").position;
					position3.y = num2;
					main_window.transform.FindChild("profile_global_star").position = position3;
				}
				((Renderer)main_window.transform.FindChild("profile_global_star").gameObject.renderer).material.mainTexture = rank_star[global_star - 1];
			}
			else
			{
				Vector3 position5 = main_window.transform.FindChild("profile_global_star").position;
				// A rank of 0 has no star texture, so the star is moved far below the screen.
				position5.y = -250f;
				main_window.transform.FindChild("profile_global_star").position = position5;
			}
			// Every branch starts a loading screen and then calls loadingScreen again with the
			// arguments swapped.
			yield return StartCoroutine_Auto(info.loadingScreen(string.Empty, "Blanco"));
		}
		else if (profile_active_win == 1)
		{
			info.setDestiniLoad(TiposPantallas.MenuPrincipalProfile);
			yield return StartCoroutine_Auto(info.loadingScreen("Blanco", string.Empty));
			LocalInfo.MutantSetActiveRecursively(main_window, false);
			LocalInfo.MutantSetActiveRecursively(country_window, true);
			LocalInfo.MutantSetActiveRecursively(custombee_window, false);
			LocalInfo.MutantSetActiveRecursively(info_panel, false);
			FillCountryScreen();
			yield return StartCoroutine_Auto(info.loadingScreen(string.Empty, "Blanco"));
		}
		else if (profile_active_win == 2)
		{
			info.setDestiniLoad(TiposPantallas.MenuPrincipalProfile);
			yield return StartCoroutine_Auto(info.loadingScreen("Blanco", string.Empty, false, false));
			// The bee is placed inside the picker's selected slot so it previews choices there.
			bee_model.transform.parent = custombee_window.transform.FindChild("beecustom_active_bg/beecustom_item_bg/beecustom_item_selected");
			bee_model.transform.localPosition = Vector3.zero;
			LocalInfo.MutantSetActiveRecursively(main_window, false);
			LocalInfo.MutantSetActiveRecursively(country_window, false);
			LocalInfo.MutantSetActiveRecursively(custombee_window, true);
			LocalInfo.MutantSetActiveRecursively(mainMenu.transform.FindChild("mainmenu_header/bt_home").gameObject, true);
			LocalInfo.MutantSetActiveRecursively(info_panel, false);
			if ((bool)item_display)
			{
				((PlayerItemsDisplay)item_display.gameObject.GetComponent("PlayerItemsDisplay")).bForceShowCoins = true;
			}
			// The selection starts from what the player has equipped. FillCustomScreen highlights
			// those items and applies them.
			selected_body_id = info.usuario.custom_body;
			selected_trail_id = info.usuario.custom_trail;
			yield return StartCoroutine_Auto(FillCustomScreen());
			yield return StartCoroutine_Auto(info.loadingScreen(string.Empty, "Blanco"));
		}
	}

	/// <summary>
	/// Static offer for one body that needs no profile instance. The price is the item's value
	/// times discount, so 200 with 0.5 costs 100. It fills prev_custom_item and shows the buy popup
	/// with the static callbacks.
	/// </summary>
	public static IEnumerator BuyCustomBee(string bee_id, float discount)
	{
		LocalInfo static_info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		GameObject new_popup = (GameObject)((UnityEngine.Object)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject);
		((UnityEngine.Object)new_popup).name = "CustomBuyNotificationPopup";
		CustomInfo custom_info = null;
		int num = 0;
		// Linear search in custom_bodies_list. The body's position gives shopId 10000 plus that
		// position, the same as SetCustomBee.
		IEnumerator enumerator = static_info.custom_bodies_list.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			CustomInfo customInfo = (CustomInfo)((!(current is CustomInfo)) ? RuntimeServices.Coerce(current, typeof(CustomInfo)) : current);
			if (customInfo.id_name == bee_id)
			{
				custom_info = customInfo;
				UnityRuntimeServices.Update(enumerator, customInfo);
				break;
			}
			num++;
		}
		if (custom_info != null)
		{
			prev_custom_item.shopId = 10000 + num;
			prev_custom_item.name = custom_info.name;
			prev_custom_item.iconName = custom_info.id_name;
			prev_custom_item.description = custom_info.description;
			prev_custom_item.value = custom_info.value * discount;
			prev_custom_item.category = ShopItemCategories.Custom;
			float num2 = new_popup.transform.localPosition.x + 1000;
			Vector3 localPosition = new_popup.transform.localPosition;
			localPosition.x = num2;
			new_popup.transform.localPosition = localPosition;
			// Yields the popup's enumerator directly. This runs it inside this coroutine rather
			// than starting it on a separate MonoBehaviour.
			yield return ((NotificationPopup)new_popup.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(StaticCancelPurchase, StaticAcceptCustom, prev_custom_item, (Array)null, 0);
			Vector3 localPosition2 = new_popup.transform.localPosition;
			localPosition2.x = 0;
			new_popup.transform.localPosition = localPosition2;
		}
	}

	public static void StaticCancelPurchase()
	{
		UnityEngine.Object.Destroy(GameObject.Find("CustomBuyNotificationPopup"));
	}

	/// <summary>
	/// Static methods have no MonoBehaviour of their own, so the purchase coroutine is run on the
	/// LocalInfo object.
	/// </summary>
	public static void StaticAcceptCustom()
	{
		LocalInfo localInfo = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		localInfo.StartCoroutine(StaticDoPurchaseCustom());
	}

	/// <summary>
	/// The same payment flow as DoPurchaseCustom, but for prev_custom_item. It neither re-applies
	/// the item nor refills any screen.
	/// </summary>
	public static IEnumerator StaticDoPurchaseCustom()
	{
		LocalInfo static_info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		if (prev_custom_item.pay_in_money() || !(static_info.usuario.coins < prev_custom_item.value))
		{
			if (!prev_custom_item.pay_in_money())
			{
				static_info.InitCoinAnim(prev_custom_item);
			}
			else
			{
				StoreKitUnity.purchaseProduct(prev_custom_item.productStoreId, 1);
			}
			GameObject my_notification = GameObject.FindWithTag("NotificationPopup");
			if (StoreKitUnity.WaitingForPurchase())
			{
				UnityEngine.Object.Destroy(((Component)my_notification.transform.FindChild("window")).gameObject);
				((NotificationPopup)my_notification.GetComponent(typeof(NotificationPopup))).ChangeInfoBar("Completing transaction...");
			}
			while (StoreKitUnity.WaitingForPurchase() || static_info.IsDoingCoinAnim())
			{
				yield return null;
			}
			if ((prev_custom_item.pay_in_money() && StoreKitUnity.isOKTransaction()) || !prev_custom_item.pay_in_money())
			{
				static_info.SaveTransaction(prev_custom_item);
				MenuFleaMarket.StaticMakePurchase(prev_custom_item);
			}
			while (StoreKitUnity.WaitingForPurchase() || static_info.IsDoingCoinAnim())
			{
				yield return null;
			}
			StaticCancelPurchase();
			yield break;
		}
		// Not enough coins: the buy popup is set to z = 1, left open, and a coin offer is created
		// on top of it.
		Vector3 localPosition = GameObject.Find("CustomBuyNotificationPopup").transform.localPosition;
		localPosition.z = 1;
		GameObject.Find("CustomBuyNotificationPopup").transform.localPosition = localPosition;
		NotificationPopup newPopup = (NotificationPopup)((UnityEngine.Object)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		((UnityEngine.Object)newPopup).name = "MoreCoinsNotificationPopup";
		Array coin_item_list = static_info.getItemCoinNeeded();
		newPopup.MakeBuyNotification(StaticCancelMoreCoins, StaticAcceptMoreCoins, (ShopItemInfo)null, coin_item_list, 1);
	}

	public static void StaticCancelMoreCoins()
	{
		UnityEngine.Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
	}

	/// <summary>
	/// Saves the chosen pack before removing the buttons. Without internet, it closes the item buy
	/// popup instead of starting the purchase.
	/// </summary>
	public static void StaticAcceptMoreCoins()
	{
		coin_item = ((NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup))).selected_item;
		LocalInfo localInfo = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		UnityEngine.Object.Destroy(((Component)GameObject.Find("MoreCoinsNotificationPopup").transform.FindChild("window")).gameObject);
		if (localInfo.tieneInternet(true))
		{
			localInfo.StartCoroutine(StaticMakePurchase());
		}
		else
		{
			StaticCancelPurchase();
		}
	}

	/// <summary>
	/// Waits for the coin popup to be destroyed, then offers prev_custom_item again.
	/// </summary>
	public static IEnumerator StaticReopenCustomBuy()
	{
		NotificationPopup coin_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup));
		while ((bool)coin_popup)
		{
			yield return null;
		}
		GameObject custompopup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup"));
		((UnityEngine.Object)custompopup).name = "CustomBuyNotificationPopup";
		float num = custompopup.transform.localPosition.x + 1000;
		Vector3 localPosition = custompopup.transform.localPosition;
		localPosition.x = num;
		custompopup.transform.localPosition = localPosition;
		yield return ((NotificationPopup)custompopup.GetComponent(typeof(NotificationPopup))).MakeBuyNotification(StaticCancelPurchase, StaticAcceptCustom, prev_custom_item, (Array)null, 0);
		Vector3 localPosition2 = custompopup.transform.localPosition;
		localPosition2.x = 0;
		custompopup.transform.localPosition = localPosition2;
	}

	/// <summary>
	/// The static version of MakePurchase. It runs on LocalInfo, and on failure it also closes the
	/// item popup before showing the internet warning.
	/// </summary>
	public static IEnumerator StaticMakePurchase()
	{
		NotificationPopup new_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup").GetComponent(typeof(NotificationPopup));
		LocalInfo static_info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
		StoreKitUnity.purchaseProduct(coin_item.productStoreId, 1);
		if (StoreKitUnity.WaitingForPurchase())
		{
			LocalInfo.MutantSetActiveRecursively(((Component)new_popup.transform.FindChild("window")).gameObject, false);
			new_popup.ChangeInfoBar("Completing transaction...");
		}
		while (StoreKitUnity.WaitingForPurchase())
		{
			yield return new WaitForSeconds((float)0.33);
		}
		if (StoreKitUnity.isOKTransaction())
		{
			static_info.SaveTransaction(coin_item);
			MenuFleaMarket.StaticMakePurchase(coin_item);
			while (StoreKitUnity.WaitingForPurchase() || static_info.IsDoingCoinAnim())
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
			static_info.StartCoroutine(StaticCloseCoinsOffer());
			static_info.StartCoroutine(StaticReopenCustomBuy());
			yield break;
		}
		UnityEngine.Object.Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
		StaticCancelPurchase();
		NotificationPopup noInternet_popup = (NotificationPopup)((UnityEngine.Object)UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup");
		((UnityEngine.Object)noInternet_popup).name = "NoInternetNotificationPopup";
		noInternet_popup.ChangeHeader("n_header_attention", 1);
		noInternet_popup.AddButton("m_btext_accept", StaticInternetAccept, 0, false);
		noInternet_popup.ChangeImage("n_illust_sad");
		noInternet_popup.AddTextLine("You need internet connection to buy.");
		noInternet_popup.AddTextLine("Connect to internet and try again.");
		noInternet_popup.RepositionNotification(false);
	}

	public static IEnumerator StaticCloseCoinsOffer()
	{
		UnityEngine.Object.Destroy(GameObject.Find("window"));
		yield return new WaitForSeconds((float)0.33);
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// Sorts by continent priority in ascending order, then by country name.
	/// </summary>
	private int ComparePaises(PaisInfo x, PaisInfo y)
	{
		return (x.continente != y.continente) ? (x.continente - y.continente) : string.Compare(x.nomPais, y.nomPais);
	}

	/// <summary>
	/// Sorts by value in ascending order, so cheaper items come first on the strip.
	/// </summary>
	private static int CompareCustomValue(CustomInfo x, CustomInfo y)
	{
		return x.value.CompareTo(y.value);
	}

	private static void StaticInternetAccept()
	{
		UnityEngine.Object.Destroy(GameObject.Find("NoInternetNotificationPopup"));
	}
}
