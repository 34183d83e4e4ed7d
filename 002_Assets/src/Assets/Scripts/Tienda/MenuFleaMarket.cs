/*
 * Builds and runs an in-game shop screen in one of three modes chosen by marketType. FillShopBar
 * builds current_shop_list from the LocalInfo catalogues, filters and sorts it, lays the entries
 * out as columns of two rows (one row in ExpressMarket), and records in cat_column the column
 * where each category starts. Update turns presses on the colliders into taps and sends them to
 * ScrollToCategory, the purchase coroutines or the social reward coroutines, and it also animates
 * the category buttons. A purchase runs ConfirmPurchase, then AcceptPurchase and DoAcceptPurchase,
 * which goes either to the coin offer or to MakePurchase and StaticMakePurchase, and ends by
 * calling OnEnable to rebuild the list. Button accion strings and item_code_selected store indices
 * into current_shop_list, and shopId ranges mark the entry kind: 2000+ furniture, 10000+ bodies,
 * 20000+ trails, 30000+ specials and 40000+ fixed entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MenuFleaMarket : MonoBehaviour
{
	/// <summary>
	/// Chooses which catalogue FillShopBar reads, whether the list is sorted, whether items use one
	/// row or two, how OnEnable places the background, and which button names Update uses for the
	/// category strip.
	/// </summary>
	public MarketType marketType;

	/// <summary>
	/// Limits how many bodies above the player's level are listed, and separately how many such
	/// trails. Once the count of locked entries shown reaches this value, further locked entries
	/// are skipped, but their list index still advances so their shopIds stay correct.
	/// </summary>
	public int max_bodytrails_locked_visibles;

	/// <summary>
	/// Parent of the category buttons. Update stops before animating the buttons when this is null.
	/// </summary>
	private Transform shop_categories_strip;

	/// <summary>
	/// For each category button index, holds the 0-based column where that category's items begin,
	/// or -1 when the category has no items. It is reset at each fill, and index 0 is always set to
	/// 0. Update reads it to pick and grey buttons, and ScrollToCategory reads it to scroll.
	/// </summary>
	private int[] cat_column = new int[7];

	/// <summary>
	/// This field is static, so every instance shares it. It is set in Start, and OnEnable does
	/// nothing while it is still null.
	/// </summary>
	[NonSerialized]
	private static LocalInfo info;

	/// <summary>
	/// The buy or coin offer popup that is currently open. Unity's == treats a destroyed object as
	/// null, so once CancelPurchase or MakePurchase destroys the popup by name, Update allows a new
	/// ConfirmPurchase.
	/// </summary>
	private GameObject notification_market;

	/// <summary>
	/// Hidden prototype for one shop entry. The entries are cloned from it and parented beside it,
	/// and its localPosition is the origin of the grid.
	/// </summary>
	private GameObject shop_item_tpl;

	/// <summary>
	/// The horizontal scroller. Its item_dist is the column spacing, SetItemCount receives the
	/// column count, and last_selected tells Update which category is in view.
	/// </summary>
	private MenuScrollStrip shop_item_strip;

	/// <summary>
	/// Price of adding one more floor, indexed by the current floor count. With 2 floors the entry
	/// shows 490, with 3 floors 790. At 26 floors the index check sets the value to 0, and IsSold
	/// reports the entry as sold.
	/// </summary>
	private int[] new_floor_prices = new int[26]
	{
		0,
		0,
		490,
		790,
		990,
		1490,
		1790,
		1990,
		2290,
		2490,
		2790,
		2990,
		3290,
		3490,
		3790,
		3990,
		4290,
		4490,
		4990,
		5990,
		7990,
		9990,
		14900,
		19000,
		39000,
		90000
	};

	/// <summary>
	/// Player level needed to add a floor, using the same index as new_floor_prices. With 3 floors
	/// the required level is 7. A player below it sees the lock overlay with "07" and no buy
	/// button.
	/// </summary>
	private int[] new_floor_levels = new int[26]
	{
		0,
		0,
		5,
		7,
		9,
		11,
		13,
		15,
		17,
		19,
		21,
		23,
		25,
		27,
		29,
		31,
		33,
		35,
		37,
		39,
		41,
		43,
		45,
		47,
		49,
		60
	};

	/// <summary>
	/// The created entry objects, with the same index as current_shop_list. They are rebuilt only
	/// when the item count changes and reused otherwise. Each object's name is set to its entry's
	/// name: that name skips icon reloads, and the social reward coroutines use it to find the
	/// object.
	/// </summary>
	public GameObject[] shop_items;

	/// <summary>
	/// True from the start of a fill until the layout loop ends. It stays false if FillShopBar
	/// returns early because info or the template is missing.
	/// </summary>
	public bool filling_shop;

	/// <summary>
	/// The ShopItemInfo entries in display order. The purchase buttons store their index in this
	/// list as text, so a tap always refers to the list as built by the most recent fill.
	/// </summary>
	public UnityScript.Lang.Array current_shop_list = new UnityScript.Lang.Array();

	/// <summary>
	/// Pointer ray, recomputed every frame in Update from the touch, the mouse or the screen
	/// origin.
	/// </summary>
	private Ray ray;

	/// <summary>
	/// World point of the pointer on the previous frame, taken 10 units along the ray with z set to
	/// 0. On release it gives the tap position used for the category strip.
	/// </summary>
	private Vector3 initial_touch;

	/// <summary>
	/// Pointer travel since the press began. It is 9999 when no tap is armed. After any release it
	/// is either reset to 9999 or left at 0.45 or more, so a release only counts as a tap if a
	/// press set it to 0.
	/// </summary>
	private float finger_dist = 9999f;

	/// <summary>
	/// Object hit when the press began. It is kept until the release.
	/// </summary>
	private GameObject press_object;

	/// <summary>
	/// Real time of the previous Update, used to get my_delta_time.
	/// </summary>
	private float prev_time;

	/// <summary>
	/// Unscaled frame time, because Time.realtimeSinceStartup ignores timeScale. The 0.33 second
	/// waits in LaunchCoinOffer and CloseCoinsOffer keep running while the game is paused through
	/// timeScale.
	/// </summary>
	private float my_delta_time;

	/// <summary>
	/// Index into current_shop_list of the item being bought. DoAcceptMoreCoins replaces it for a
	/// while with a coin pack's shopId and then puts it back.
	/// </summary>
	private int item_code_selected;

	/// <summary>
	/// True while the coin offer popup is open. DoAcceptPurchase waits until it turns false, which
	/// happens in CloseCoinsOffer or in the no-internet branch of DoAcceptMoreCoins.
	/// </summary>
	public bool coin_offer_opened;

	/// <summary>
	/// One-shot flag. The next LaunchCoinOffer consumes it and opens the offer in mode 2 instead of
	/// mode 1.
	/// </summary>
	private bool forceNewNotify;

	/// <summary>
	/// Set when a like check fails and the page is opened in the browser. OnApplicationPause reads
	/// it to check again when the app resumes.
	/// </summary>
	public bool check_again;

	/// <summary>
	/// Unity runs OnEnable before Start, when info may still be null, so Start calls OnEnable
	/// itself at the end once the references are resolved.
	/// </summary>
	public virtual void Start()
	{
		info = (LocalInfo)(object)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		// These lookups use the child names in the scene hierarchy, so renaming a child breaks
		// this line.
		shop_item_strip = (MenuScrollStrip)((Component)base.transform.FindChild("market_items_strip")).gameObject.GetComponent("MenuScrollStrip");
		shop_item_tpl = ((Component)shop_item_strip.transform.FindChild("market_item_tpl")).gameObject;
		// The template stays inactive so that only its clones show up in the grid.
		LocalInfo.MutantSetActiveRecursively(shop_item_tpl, false);
		if ((UnityEngine.Object)base.transform.FindChild("Downloading_bar"))
		{
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Downloading_bar")).gameObject, false);
		}
		shop_categories_strip = base.transform.FindChild("market_category_strip");
		// Columns are 4 units apart. FillShopBar adds this distance to the x position at each new
		// column.
		shop_item_strip.item_dist = 4f;
		OnEnable();
	}

	/// <summary>
	/// Comparison used by FillShopBar's Sort. Entries in different categories sort by the numeric
	/// enum value, so categories appear in enum order. Within one category, furniture sorts by
	/// button group, then coin items before money items, then by value. Custom entries put bodies
	/// before trails, then sort by value, then by name. Charms sort by value, then name. Everything
	/// else sorts by shopId.
	/// </summary>
	public virtual int order_shop_by_category(ShopItemInfo x, ShopItemInfo y)
	{
		int result = default(int);
		if (x.category == y.category)
		{
			if (x.category == ShopItemCategories.Furniture)
			{
				// Subtracting 2000 turns the furniture shopId back into its mueblesDB key. The
				// HomeMarket floor entry (-2000) is in the Coin category, so it never reaches this
				// branch.
				Mueble muebleJB = info.mueblesDB[x.shopId - 2000] as Mueble;
				Mueble muebleJB2 = info.mueblesDB[y.shopId - 2000] as Mueble;
				int num = ((muebleJB == null) ? 0 : TranslateMuebleCategoryToButtonCategory(muebleJB.categoria, info));
				int num2 = ((muebleJB2 == null) ? 0 : TranslateMuebleCategoryToButtonCategory(muebleJB2.categoria, info));
				// After the group test, x paid with money and y paid with coins gives 1, which
				// puts x after y. When both use the same currency, the values decide.
				result = ((num != num2) ? (num - num2) : ((!x.pay_in_money() || y.pay_in_money()) ? ((x.pay_in_money() || !y.pay_in_money()) ? x.value.CompareTo(y.value) : (-1)) : 1));
			}
			else
			{
				// For Custom entries, x=10003 (a body) against y=20001 (a trail) returns -1, so
				// the body comes first. Two bodies or two trails compare by value, and equal
				// values compare by name.
				result = ((x.category != ShopItemCategories.Custom) ? ((x.category != ShopItemCategories.Charm) ? (x.shopId - y.shopId) : ((x.value != y.value) ? x.value.CompareTo(y.value) : x.name.CompareTo(y.name))) : ((x.shopId >= 20000 || y.shopId < 20000) ? ((y.shopId >= 20000 || x.shopId < 20000) ? ((x.value != y.value) ? x.value.CompareTo(y.value) : x.name.CompareTo(y.name)) : 1) : (-1)));
			}
		}
		else
		{
			// Enum difference: a category with a lower enum value always sorts earlier.
			result = (int)x.category - (int)y.category;
		}
		return result;
	}

	/// <summary>
	/// Maps a furniture category's grupo to a button index from 0 to 5. Grupo 6 and any unlisted
	/// value fall into 0. The result indexes cat_column and the HomeMarket button names in Update,
	/// where 0 is market_cat_button_walls.
	/// </summary>
	public static int TranslateMuebleCategoryToButtonCategory(int cat, LocalInfo static_info)
	{
		int num = (static_info.muebles_categorias[cat] as Categoria).grupo;
		int num2 = -1;
		switch (num)
		{
		case 0:
		case 6:
			num2 = 0;
			break;
		case 1:
			num2 = 1;
			break;
		case 2:
			num2 = 2;
			break;
		case 3:
			num2 = 3;
			break;
		case 4:
			num2 = 4;
			break;
		case 5:
			num2 = 5;
			break;
		default:
			num2 = 0;
			break;
		}
		return num2;
	}

	/// <summary>
	/// Starts an asynchronous rebuild of the list, then sizes and places the screen elements. It
	/// returns at once until Start has set info. Purchases and the social rewards also call it to
	/// refresh the screen.
	/// </summary>
	public virtual void OnEnable()
	{
		if (!((UnityEngine.Object)info == (UnityEngine.Object)null))
		{
			if ((UnityEngine.Object)info != (UnityEngine.Object)null)
			{
				StartCoroutine(FillShopBar());
				// z becomes the half-width used for widening. Later assignments win, so Camara's
				// limit_w takes priority over CamaraPlayer's, which takes priority over
				// CamaraMenu's.
				float z = 0f;
				CamaraMenu camaraMenu = (CamaraMenu)((UnityEngine.Component)Camera.mainCamera).GetComponent(typeof(CamaraMenu));
				if ((UnityEngine.Object)camaraMenu != (UnityEngine.Object)null)
				{
					z = camaraMenu.limit_w;
				}
				CamaraPlayer camaraPlayer = (CamaraPlayer)((UnityEngine.Component)Camera.mainCamera).GetComponent(typeof(CamaraPlayer));
				if ((UnityEngine.Object)camaraPlayer != (UnityEngine.Object)null)
				{
					z = camaraPlayer.limit_w;
				}
				Camara camara = (Camara)((UnityEngine.Component)Camera.mainCamera).GetComponent(typeof(Camara));
				if ((UnityEngine.Object)camara != (UnityEngine.Object)null)
				{
					z = camara.limit_w;
				}
				GameObject gameObject = GameObject.Find("mainmenu_infopanel");
				GameObject gameObject2 = GameObject.Find("mainmenu_marquee");
				if ((UnityEngine.Object)gameObject2 != (UnityEngine.Object)null && (UnityEngine.Object)gameObject != (UnityEngine.Object)null)
				{
					Vector3 position = gameObject2.transform.position;
					// Puts the bottom of the marquee on the bottom edge of the screen. With this
					// object at y 0, orthographic size 5 and marquee height 1, the marquee centre
					// goes to -4.5.
					position.y = ((Component)this).transform.position.y - Camera.mainCamera.orthographicSize + gameObject2.transform.lossyScale.y * 0.5f;
					gameObject2.transform.position = position;
					Vector3 position2 = gameObject.transform.position;
					// Stacks the info panel directly on top of the marquee, with their edges
					// touching.
					position2.y = gameObject2.transform.position.y + gameObject2.transform.lossyScale.y * 0.5f + gameObject.transform.lossyScale.y * 0.5f;
					gameObject.transform.position = position2;
					// The old width is kept so the children can be counter-scaled by how much the
					// marquee grew.
					float x = gameObject2.transform.localScale.x;
					Vector3 localScale = gameObject2.transform.localScale;
					localScale.x = z * 2f;
					gameObject2.transform.localScale = localScale;
					IEnumerator enumerator = gameObject2.transform.GetEnumerator();
					while (enumerator.MoveNext())
					{
						object current = enumerator.Current;
						Transform transform;
						transform = (Transform)(current as Transform);
						Vector3 childScale = transform.localScale;
						// Dividing by the growth factor keeps each child's world width. Going from
						// width 10 to 20 turns a child scale of 0.5 into 0.25. If OnEnable runs
						// again, the factor is 1 and nothing changes.
						childScale.x = transform.localScale.x / (gameObject2.transform.localScale.x / x);
						transform.localScale = childScale;
					}
				}
				// A result of 0 from HasAlreadyVisited means the shop was never visited.
				// SetVisited is called straight away, so the welcome popup shows only once.
				if (marketType == MarketType.NormalMarket && info.usuario.HasAlreadyVisited(FirstVisit.Shop) == 0)
				{
					NotificationPopup notificationPopup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
					((UnityEngine.Object)((Component)notificationPopup).gameObject).name = "FirstVisitNotificationPopup";
					notificationPopup.ChangeHeader("n_header_welcome", 1);
					notificationPopup.ChangeImage("n_illust_yayo");
					// The accept button finds the popup by the name given at the line above, so
					// the two strings must match.
					notificationPopup.AddButton("m_btext_accept", () => UnityEngine.Object.Destroy(GameObject.Find("FirstVisitNotificationPopup")), 0, false);
					notificationPopup.AddTextLine("Jiminy Christmas!");
					notificationPopup.AddTextLine("This is my favorite Shop,");
					notificationPopup.AddTextLine("Mr.Flea has good prices,");
					notificationPopup.AddTextLine("you can trust him.");
					notificationPopup.AddTextLine("There's so many things to buy");
					notificationPopup.AddTextLine("but don't flip your wig!");
					notificationPopup.RepositionNotification(false);
					info.usuario.SetVisited(FirstVisit.Shop);
				}
				if (marketType == MarketType.ExpressMarket)
				{
					// Express layout: the bottom of the background goes on the bottom screen edge,
					// and the menu is then raised by the marquee's height when a marquee exists.
					Transform transform2 = base.transform.FindChild("bg_market");
					if ((UnityEngine.Object)transform2 != (UnityEngine.Object)null)
					{
						Vector3 localPosition = ((Component)this).transform.localPosition;
						localPosition.y = 0f - Camera.mainCamera.orthographicSize + transform2.lossyScale.y * 0.5f;
						((Component)this).transform.localPosition = localPosition;
						gameObject2 = GameObject.Find("mainmenu_marquee");
						if ((UnityEngine.Object)gameObject2 != (UnityEngine.Object)null)
						{
							Vector3 position3 = ((Component)this).transform.position;
							position3.y = ((Component)this).transform.position.y + gameObject2.transform.localScale.y;
							((Component)this).transform.position = position3;
						}
						float x3 = transform2.localScale.x;
						Vector3 bgScale = transform2.localScale;
						bgScale.x = z * 2f;
						transform2.localScale = bgScale;
						IEnumerator enumerator2 = transform2.GetEnumerator();
						while (enumerator2.MoveNext())
						{
							object current2 = enumerator2.Current;
							Transform transform3 = (Transform)(current2 as Transform);
							Vector3 childScale2 = transform3.localScale;
							// The children shrink by the same factor the background grew by (2z
							// over the old width), so their world width stays the same.
							childScale2.x = transform3.localScale.x / (z * 2f / x3);
							transform3.localScale = childScale2;
						}
						((Component)transform2).renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
						((Component)transform2).renderer.material.mainTextureScale = new Vector2(((Component)transform2).transform.localScale.x * 64f / 99f, 1f);
					}
				}
				else
				{
					// Full-screen layout: the background becomes exactly as tall as the view,
					// which is twice the orthographic size.
					Transform transform4 = ((Component)this).transform.FindChild("bg_market");
					Vector3 bgScale2 = ((Component)transform4).transform.localScale;
					bgScale2.y = Camera.mainCamera.orthographicSize * 2f;
					((Component)transform4).transform.localScale = bgScale2;
					// The half-width is read again with a different priority: CamaraPlayer's
					// value, assigned last, wins over CamaraMenu and Camara here.
					if ((UnityEngine.Object)(Camara)((Component)Camera.mainCamera).GetComponent(typeof(Camara)) != (UnityEngine.Object)null)
					{
						z = ((Camara)((Component)Camera.mainCamera).GetComponent(typeof(Camara))).limit_w;
					}
					if ((UnityEngine.Object)(CamaraMenu)((Component)Camera.mainCamera).GetComponent(typeof(CamaraMenu)) != (UnityEngine.Object)null)
					{
						z = ((CamaraMenu)((Component)Camera.mainCamera).GetComponent(typeof(CamaraMenu))).limit_w;
					}
					if ((UnityEngine.Object)(CamaraPlayer)((Component)Camera.mainCamera).GetComponent(typeof(CamaraPlayer)) != (UnityEngine.Object)null)
					{
						z = ((CamaraPlayer)((Component)Camera.mainCamera).GetComponent(typeof(CamaraPlayer))).limit_w;
					}
					bgScale2 = ((Component)transform4).transform.localScale;
					bgScale2.x = z * 2f;
					((Component)transform4).transform.localScale = bgScale2;
					((Component)transform4).renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
					((Component)transform4).renderer.material.mainTextureScale = new Vector2(((Component)transform4).transform.localScale.x * 64f / 99f, ((Component)transform4).transform.localScale.y * 64f / 249f);
					Transform transform5 = ((Component)this).transform.FindChild("market_category_strip");
					// Category strip height below the top edge. With orthographic size 5 the strip
					// goes to y 2.906.
					float num10 = Camera.mainCamera.orthographicSize - 0.75f - 1.344f;
					Vector3 position4 = ((Component)transform5).transform.position;
					position4.y = num10;
					((Component)transform5).transform.position = position4;
				}
			}
		}
	}

	/// <summary>
	/// Coroutine that rebuilds current_shop_list and lays out shop_items. It can span several
	/// frames because it waits on icon loads, and at the end it updates the strip's column count
	/// and, except in ExpressMarket, waits on the loading screen.
	/// </summary>
	public virtual IEnumerator FillShopBar()
	{
		if ((UnityEngine.Object)info != (UnityEngine.Object)null && (UnityEngine.Object)shop_item_tpl != (UnityEngine.Object)null)
		{
			filling_shop = true;
			LocalInfo.MutantSetActiveRecursively(shop_item_tpl, false);
			current_shop_list.Clear();
			// Every category starts as absent. Only the categories met while laying out the items
			// get a column.
			for (int i = 0; i < cat_column.Length; i++)
			{
				cat_column[i] = -1;
			}
			if (marketType == MarketType.NormalMarket)
			{
				foreach (ShopItemInfo shop_item in info.shop_item_list)
				{
					if (shop_item.category == ShopItemCategories.Upgrade)
					{
						// The paired upgrade ids show one stage at a time. With blue_flower_lvl
						// below 2, id 17 is listed and 18 is hidden. From level 2 on, 17 is hidden
						// and 18 is listed. The same holds for 19/20, 21/22 and 23/24.
						if (((shop_item.shopId == 17 && info.usuario.blue_flower_lvl >= 2) || (shop_item.shopId == 18 && info.usuario.blue_flower_lvl < 2) || (shop_item.shopId == 19 && info.usuario.yellow_flower_lvl >= 2) || (shop_item.shopId == 20 && info.usuario.yellow_flower_lvl < 2) || (shop_item.shopId == 21 && info.usuario.red_flower_lvl >= 2) || (shop_item.shopId == 22 && info.usuario.red_flower_lvl < 2) || (shop_item.shopId == 23 && info.usuario.honey_lvl >= 2) || (shop_item.shopId == 24 && info.usuario.honey_lvl < 2)))
						{
							continue;
						}
					}
					else
					{
						// Extra entries are listed only when their wallpaper exists locally, and
						// entries whose value is 0 are never listed.
						if (shop_item.category == ShopItemCategories.Extra && !info.IsWallpaperInLocal(shop_item.iconName))
						{
							continue;
						}
						if (shop_item.value == 0)
						{
							continue;
						}
					}
					current_shop_list.Add(shop_item);
				}
				// num is the position in custom_bodies_list and advances for every element, listed
				// or not, so shopId 10000+num leads back to the right list element in IsSold and
				// StaticMakePurchase. num2 counts the locked bodies listed so far.
				int num = 0;
				int num2 = 0;
				foreach (object custom_bodies_list in info.custom_bodies_list)
				{
					CustomInfo customInfo;
					customInfo = (CustomInfo)(custom_bodies_list as CustomInfo);
					// Bodies the player has already unlocked are not listed.
					if (info.usuario.custom_bodies_unlock.Contains(customInfo.id_name))
					{
						num++;
						continue;
					}
					// Once the number of locked bodies listed reaches the limit, further bodies
					// above the player's level are dropped.
					if (customInfo.unlock_lvl > info.usuario.level && num2 >= max_bodytrails_locked_visibles)
					{
						num++;
						continue;
					}
					// Bodies whose assets are not present locally are not listed.
					if (!info.IsBodyInLocal(customInfo.id_name))
					{
						num++;
						continue;
					}
					if (customInfo.unlock_lvl > info.usuario.level)
					{
						num2++;
					}
					ShopItemInfo shopItemInfo;
					shopItemInfo = new ShopItemInfo();
					shopItemInfo.shopId = 10000 + num;
					shopItemInfo.name = customInfo.name;
					shopItemInfo.iconName = customInfo.id_name;
					shopItemInfo.description = customInfo.description;
					shopItemInfo.value = customInfo.value;
					shopItemInfo.unlock_lvl = customInfo.unlock_lvl;
					shopItemInfo.category = ShopItemCategories.Custom;
					// An entry is built for a body with value 0 or less, but it is not added to
					// the list.
					if (customInfo.value > 0)
					{
						current_shop_list.Add(shopItemInfo);
					}
					num++;
				}
				num = 0;
				num2 = 0;
				// Trails follow the same rules as bodies, with shopIds 20000+num and counters
				// started again from zero.
				foreach (object custom_trails_list in info.custom_trails_list)
				{
					CustomInfo customInfo2;
					customInfo2 = (CustomInfo)(custom_trails_list as CustomInfo);
					if (info.usuario.custom_trails_unlock.Contains(customInfo2.id_name))
					{
						num++;
					}
					else
					{
						if (customInfo2.unlock_lvl > info.usuario.level && num2 >= max_bodytrails_locked_visibles)
						{
							num++;
							continue;
						}
						if (!info.IsTrailInLocal(customInfo2.id_name))
						{
							num++;
							continue;
						}
						if (customInfo2.unlock_lvl > info.usuario.level)
						{
							num2++;
						}
						ShopItemInfo shopItemInfo2;
						shopItemInfo2 = new ShopItemInfo();
						shopItemInfo2.shopId = 20000 + num;
						shopItemInfo2.name = customInfo2.name;
						shopItemInfo2.iconName = customInfo2.id_name;
						shopItemInfo2.description = customInfo2.description;
						shopItemInfo2.value = customInfo2.value;
						shopItemInfo2.unlock_lvl = customInfo2.unlock_lvl;
						shopItemInfo2.category = ShopItemCategories.Custom;
						num++;
						if (customInfo2.value <= 0)
						{
							continue;
						}
						current_shop_list.Add(shopItemInfo2);
					}
				}
				num = 0;
				// Special entries are considered only if their value is 0 or less or their
				// wallpaper is local. All others just advance num.
				foreach (object custom_specials_list in info.custom_specials_list)
				{
					CustomInfo customInfo3;
					customInfo3 = (CustomInfo)(custom_specials_list as CustomInfo);
					if (customInfo3.value <= 0 || info.IsWallpaperInLocal(customInfo3.id_name))
					{
						// When usuario.detectedCountry is "CHN", no special entry is listed.
						if (info.usuario.detectedCountry == "CHN")
						{
							num++;
							continue;
						}
						// With use_weibo set, the three FB_ entries are left out.
						if ((customInfo3.id_name == "FB_connect" || customInfo3.id_name == "FB_like" || customInfo3.id_name == "FB_post") && FacebookUnityPlugin.use_weibo)
						{
							num++;
							continue;
						}
						ShopItemInfo shopItemInfo3;
						shopItemInfo3 = new ShopItemInfo();
						string id_name;
						id_name = customInfo3.id_name;
						// The tapjoy_offerwall entry is never listed here, but it still takes up
						// an index.
						if (id_name == "tapjoy_offerwall")
						{
							num++;
							continue;
						}
						if (id_name == "FB_like")
						{
							// The FB_ entries get fixed shopIds from 40002 to 40004 instead of
							// 30000+num. Their value is set to -1000 on the catalogue item too, so
							// the value != 0 test below keeps them.
							customInfo3.value = -1000f;
							shopItemInfo3.shopId = 40002;
							shopItemInfo3.iconName = "market_icon_coin_1500";
						}
						else if (id_name == "FB_post")
						{
							customInfo3.value = -1000f;
							shopItemInfo3.shopId = 40003;
							shopItemInfo3.iconName = "market_icon_coin_1500";
						}
						else if (id_name == "FB_connect")
						{
							customInfo3.value = -1000f;
							shopItemInfo3.shopId = 40004;
							shopItemInfo3.iconName = "market_icon_coin_1500";
						}
						else
						{
							// The other specials use 30000+num, which IsSold and
							// StaticMakePurchase turn back into an index in custom_specials_list.
							shopItemInfo3.shopId = 30000 + num;
							shopItemInfo3.iconName = customInfo3.id_name;
						}
						shopItemInfo3.name = customInfo3.name;
						shopItemInfo3.description = customInfo3.description;
						shopItemInfo3.value = customInfo3.value;
						shopItemInfo3.unlock_lvl = customInfo3.unlock_lvl;
						shopItemInfo3.category = ShopItemCategories.Extra;
						// A special whose value is 0 is left out, even after it passed the filters
						// above.
						if (customInfo3.value != 0)
						{
							current_shop_list.Add(shopItemInfo3);
						}
						num++;
					}
					else
					{
						num++;
					}
				}
			}
			else if (marketType == MarketType.HomeMarket)
			{
				// Each furniture offer is looked up in mueblesDB, and offers with no entry there
				// are skipped. Premium furniture takes its price text and value from the store
				// product. Other furniture uses precio as its coin price.
				foreach (MuebleShop muebles_shop in info.muebles_shop)
				{
					MuebleShop muebleShop;
					muebleShop = (MuebleShop)muebles_shop;
					ShopItemInfo shopItemInfo4;
					shopItemInfo4 = new ShopItemInfo();
					Mueble muebleJB;
					muebleJB = info.mueblesDB[muebleShop.mueble] as Mueble;
					if (muebleJB != null)
					{
						shopItemInfo4.shopId = 2000 + muebleJB.mueble;
						shopItemInfo4.name = muebleJB.nombre;
						shopItemInfo4.iconName = muebleJB.imagen;
						if (muebleJB.isPremium())
						{
							shopItemInfo4.productStoreId = muebleJB.premium;
							StoreKitUnity.Product productOfThisId;
							productOfThisId = StoreKitUnity.GetProductOfThisId(muebleJB.premium);
							shopItemInfo4.priceLocale = productOfThisId.price;
							shopItemInfo4.value = productOfThisId.productValue;
						}
						else
						{
							shopItemInfo4.value = muebleJB.precio;
						}
						shopItemInfo4.category = ShopItemCategories.Furniture;
						current_shop_list.Add(shopItemInfo4);
					}
				}
			}
			else if (marketType == MarketType.ExpressMarket)
			{
				// Express entries are indices into shop_item_list. The same upgrade and zero-value
				// filters apply, and the order is kept because this mode is not sorted.
				foreach (int shop_express_item in info.shop_express_item_list)
				{
					ShopItemInfo shopItemInfo5;
					shopItemInfo5 = info.shop_item_list[shop_express_item];
					if (shopItemInfo5.category == ShopItemCategories.Upgrade)
					{
						if (((shopItemInfo5.shopId == 17 && info.usuario.blue_flower_lvl >= 2) || (shopItemInfo5.shopId == 18 && info.usuario.blue_flower_lvl < 2) || (shopItemInfo5.shopId == 19 && info.usuario.yellow_flower_lvl >= 2) || (shopItemInfo5.shopId == 20 && info.usuario.yellow_flower_lvl < 2) || (shopItemInfo5.shopId == 21 && info.usuario.red_flower_lvl >= 2) || (shopItemInfo5.shopId == 22 && info.usuario.red_flower_lvl < 2) || (shopItemInfo5.shopId == 23 && info.usuario.honey_lvl >= 2) || (shopItemInfo5.shopId == 24 && info.usuario.honey_lvl < 2)))
						{
							continue;
						}
					}
					else if (shopItemInfo5.value == 0)
					{
						continue;
					}
					current_shop_list.Add(shopItemInfo5);
				}
			}
			// Every mode except HomeMarket gets a restore entry (shopId 40000) when use_weibo is
			// off. It is added even though its value is 0.
			if (marketType != MarketType.HomeMarket && !FacebookUnityPlugin.use_weibo)
			{
				ShopItemInfo shopItemInfo6;
				shopItemInfo6 = new ShopItemInfo();
				shopItemInfo6.shopId = 40000;
				shopItemInfo6.name = "Restore purchases";
				shopItemInfo6.iconName = "market_icon_restore";
				shopItemInfo6.productStoreId = string.Empty;
				shopItemInfo6.value = 0;
				shopItemInfo6.category = ShopItemCategories.Extra;
				current_shop_list.Add(shopItemInfo6);
			}
			else if (marketType == MarketType.HomeMarket)
			{
				string text;
				// Builds the floor count label. When the heading text has no translation, a fixed
				// English text is used instead. One floor uses the singular suffix.
				text = TextManager.GetText("Your home has");
				string suffix;
				suffix = ((info.pisos.Count != 1) ? TextManager.GetText(" floors.") : TextManager.GetText(" floor."));
				string text2;
				text2 = text + "\n" + info.pisos.Count + suffix;
				((TextMesh)GameObject.Find("info_floor_text").GetComponent(typeof(TextMesh))).text = (string.IsNullOrEmpty(text) ? ("Your home has\n " + info.pisos.Count + " floors.") : text2);
				ShopItemInfo shopItemInfo7;
				shopItemInfo7 = new ShopItemInfo();
				shopItemInfo7.shopId = -2000;
				shopItemInfo7.name = "Add a new floor";
				shopItemInfo7.iconName = "market_icon_newfloor";
				shopItemInfo7.productStoreId = string.Empty;
				// Price of the next floor, taken from the floor count. With 2 floors the value is
				// 490. Once the count reaches 26 the value is 0.
				shopItemInfo7.value = ((info.pisos.Count < new_floor_levels.Length) ? new_floor_prices[info.pisos.Count] : 0);
				shopItemInfo7.category = ShopItemCategories.Coin;
				current_shop_list.Add(shopItemInfo7);
			}
			if (marketType != MarketType.ExpressMarket)
			{
				// ExpressMarket skips sorting, so its items keep the order of
				// shop_express_item_list.
				current_shop_list.Sort((a, b) => order_shop_by_category(a as ShopItemInfo, b as ShopItemInfo));
			}
			int item_count = current_shop_list.Count;
			// Vertical distance between the top and bottom rows.
			float cat_div = 3.71957f;
			float xpos = shop_item_tpl.transform.localPosition.x;
			float ypos = shop_item_tpl.transform.localPosition.y;
			// column_count counts the columns opened so far. slot_count counts the row slots used,
			// including the bottom slot that is left empty when a category ends on the top row.
			int column_count = 0;
			int slot_count = 0;
			cat_column[0] = column_count;
			// Objects are reused when the item count is unchanged. Otherwise all of them are
			// destroyed and the same number of clones are made again from the template.
			if (shop_items.Length != item_count)
			{
				GameObject[] array = shop_items;
				foreach (GameObject original in array)
				{
					UnityEngine.Object.Destroy(original);
				}
				shop_items = new GameObject[item_count];
				for (int j = 0; j < item_count; j++)
				{
					shop_items[j] = (GameObject)(UnityEngine.Object)UnityEngine.Object.Instantiate(shop_item_tpl);
					LocalInfo.MutantSetActiveRecursively(shop_items[j], true);
					shop_items[j].transform.parent = shop_item_tpl.transform.parent;
				}
			}
			GameObject gameObject2 = null;
			// Example with three items of one category in NormalMarket. Item 0 goes top at x0 and
			// opens column 1. Item 1 goes bottom at x0. x then moves on by 4, and item 2 goes top
			// at x0+4 and opens column 2.
			for (int k = 0; k < item_count; k++)
			{
				ShopItemInfo shopItemInfo8 = current_shop_list[k] as ShopItemInfo;
				shop_items[k].transform.localPosition = shop_item_tpl.transform.localPosition;
				Vector3 itemPosition = shop_items[k].transform.localPosition;
				itemPosition.x = xpos;
				shop_items[k].transform.localPosition = itemPosition;
				itemPosition = shop_items[k].transform.localPosition;
				itemPosition.y = ypos;
				shop_items[k].transform.localPosition = itemPosition;
				if (marketType != MarketType.ExpressMarket)
				{
					// Sets the y for the next item, alternating rows: after an even slot it is the
					// bottom row, after an odd slot the top row.
					ypos = shop_item_tpl.transform.localPosition.y - (float)((slot_count + 1) % 2) * cat_div;
				}
				// A new column starts on each top-row slot. In ExpressMarket every item starts its
				// own column.
				if (marketType == MarketType.ExpressMarket || slot_count % 2 == 0)
				{
					column_count++;
				}
				string text3;
				// The display name comes from the translation key ShopItem plus the shopId. The
				// entry's name is used when there is no translation.
				text3 = TextManager.GetText("ShopItem" + shopItemInfo8.shopId);
				if (string.IsNullOrEmpty(text3) || text3 == string.Empty)
				{
					text3 = shopItemInfo8.name;
				}
				((TextMesh)((Component)shop_items[k].transform.FindChild("market_item_text")).GetComponent("TextMesh")).text = text3;
				// The level lock shows by default with the unlock level. It is hidden below once
				// the player's level reaches unlock_lvl.
				LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("info_level_lock")).gameObject, true);
				((TextMesh)((Component)shop_items[k].transform.FindChild("info_level_lock/Texto")).GetComponent("TextMesh")).text = shopItemInfo8.unlock_lvl.ToString();
				// All buttons are hidden first, because a reused object may still show the buttons
				// of the item it displayed before.
				LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_sold")).gameObject, false);
				LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_purcharse_coin")).gameObject, false);
				LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_purcharse_money")).gameObject, false);
				if ((UnityEngine.Object)shop_items[k].transform.FindChild("market_bt_download"))
				{
					LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_download")).gameObject, false);
				}
				if ((UnityEngine.Object)shop_items[k].transform.FindChild("market_tapjoy_icon"))
				{
					LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_tapjoy_icon")).gameObject, false);
				}
				if (shopItemInfo8.unlock_lvl <= info.usuario.level)
				{
					LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("info_level_lock")).gameObject, false);
					// Entries that are sold, other than specials, show the sold badge. Specials
					// that are sold show the badge only once the wallpaper is downloaded, and
					// otherwise show a download button that carries the item index.
					if (IsSold(k) && (shopItemInfo8.shopId < 30000 || shopItemInfo8.shopId >= 40000))
					{
						LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_sold")).gameObject, true);
					}
					else if (IsSold(k) && shopItemInfo8.shopId >= 30000 && shopItemInfo8.shopId < 40000)
					{
						if (info.IsWallpaperDownloaded(shopItemInfo8.shopId - 30000))
						{
							LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_sold")).gameObject, true);
						}
						else
						{
							GameObject gameObject;
							gameObject = ((Component)shop_items[k].transform.FindChild("market_bt_download")).gameObject;
							LocalInfo.MutantSetActiveRecursively(gameObject, true);
							((Button)(UnityEngine.Object)gameObject.GetComponent(typeof(Button))).accion = k.ToString();
						}
					}
					else if (shopItemInfo8.pay_in_money())
					{
						LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_bt_purcharse_money")).gameObject, true);
						((Button)((Component)shop_items[k].transform.FindChild("market_bt_purcharse_money")).GetComponent("Button")).accion = k.ToString();
						if (shopItemInfo8.priceLocale != string.Empty && shopItemInfo8.priceLocale != "No Internet")
						{
							string text4;
							text4 = TextManager.GetText("CNY");
							string text5;
							text5 = shopItemInfo8.priceLocale;
							if (!string.IsNullOrEmpty(text4))
							{
								text5 = text5.Replace("CNY", text4);
							}
							((TextMesh)((Component)((Component)shop_items[k].transform.FindChild("market_bt_purcharse_money")).transform.FindChild("market_purchase_money_text")).GetComponent("TextMesh")).text = text5;
						}
						else
						{
							((TextMesh)((Component)((Component)shop_items[k].transform.FindChild("market_bt_purcharse_money")).transform.FindChild("market_purchase_money_text")).GetComponent("TextMesh")).text = "BUY";
						}
					}
					else
					{
						// The restore entry uses the money button with action Restaurar. 40001 to
						// 40004 use the coin button with action names and GET. Any other coin item
						// shows its price with its index as action.
						if (shopItemInfo8.shopId == 40000)
						{
							gameObject2 = ((Component)shop_items[k].transform.FindChild("market_bt_purcharse_money")).gameObject;
						}
						else
						{
							gameObject2 = ((Component)shop_items[k].transform.FindChild("market_bt_purcharse_coin")).gameObject;
						}
						LocalInfo.MutantSetActiveRecursively(gameObject2, true);
						if (shopItemInfo8.shopId == 40000)
						{
							((Button)(UnityEngine.Object)gameObject2.GetComponent(typeof(Button))).accion = "Restaurar";
							((TextMesh)(UnityEngine.Object)((Component)gameObject2.transform.FindChild("market_purchase_money_text")).GetComponent(typeof(TextMesh))).text = "Restore";
						}
						else if (shopItemInfo8.shopId == 40001)
						{
							((Button)(UnityEngine.Object)gameObject2.GetComponent(typeof(Button))).accion = "Tapjoy";
							((TextMesh)(UnityEngine.Object)((Component)gameObject2.transform.FindChild("market_purchase_coin_text")).GetComponent(typeof(TextMesh))).text = "GET";
							// The extra icon slot is shown only for these fixed entries. The three
							// FB_ entries also get their own texture loaded into it.
							LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("market_tapjoy_icon")).gameObject, true);
						}
						else if (shopItemInfo8.shopId == 40002)
						{
							((Button)(UnityEngine.Object)gameObject2.GetComponent(typeof(Button))).accion = "FB_like";
							((TextMesh)(UnityEngine.Object)((Component)gameObject2.transform.FindChild("market_purchase_coin_text")).GetComponent(typeof(TextMesh))).text = "GET";
							Transform transform;
							transform = shop_items[k].transform.FindChild("market_tapjoy_icon");
							LocalInfo.MutantSetActiveRecursively(((Component)transform).gameObject, true);
							((Component)transform).renderer.material.mainTexture = (Texture)(Texture2D)Resources.Load("MainMenu/MarketIcons/store_fb_like", typeof(Texture2D));
						}
						else if (shopItemInfo8.shopId == 40003)
						{
							((Button)(UnityEngine.Object)gameObject2.GetComponent(typeof(Button))).accion = "FB_post";
							((TextMesh)(UnityEngine.Object)((Component)gameObject2.transform.FindChild("market_purchase_coin_text")).GetComponent(typeof(TextMesh))).text = "GET";
							Transform transform2;
							transform2 = shop_items[k].transform.FindChild("market_tapjoy_icon");
							LocalInfo.MutantSetActiveRecursively(((Component)transform2).gameObject, true);
							((Component)transform2).renderer.material.mainTexture = (Texture)(Texture2D)Resources.Load("MainMenu/MarketIcons/store_fb_recommend", typeof(Texture2D));
						}
						else if (shopItemInfo8.shopId == 40004)
						{
							((Button)(UnityEngine.Object)gameObject2.GetComponent(typeof(Button))).accion = "FB_connect";
							((TextMesh)(UnityEngine.Object)((Component)gameObject2.transform.FindChild("market_purchase_coin_text")).GetComponent(typeof(TextMesh))).text = "GET";
							Transform transform3;
							transform3 = shop_items[k].transform.FindChild("market_tapjoy_icon");
							LocalInfo.MutantSetActiveRecursively(((Component)transform3).gameObject, true);
							((Component)transform3).renderer.material.mainTexture = (Texture)(Texture2D)Resources.Load("MainMenu/MarketIcons/store_fb_connect", typeof(Texture2D));
						}
						else
						{
							GameObject gameObject3;
							gameObject3 = ((Component)gameObject2.transform.FindChild("market_purchase_coin_text")).gameObject;
							((Button)(UnityEngine.Object)gameObject2.GetComponent(typeof(Button))).accion = k.ToString();
							((TextMesh)(UnityEngine.Object)gameObject3.GetComponent(typeof(TextMesh))).text = shopItemInfo8.value.ToString("0");
							Vector3 textPosition = gameObject3.transform.localPosition;
							// Moves the price text right and the coin icon left so both fit side
							// by side on the coin button.
							textPosition.x = 0.07f;
							gameObject3.transform.localPosition = textPosition;
							Vector3 iconPosition = gameObject2.transform.FindChild("coins_display_bg_icon").localPosition;
							iconPosition.x = -0.25f;
							gameObject2.transform.FindChild("coins_display_bg_icon").localPosition = iconPosition;
						}
					}
				}
				// Only the floor entry can be level-locked here, and only while it still has a
				// price. With 2 floors and player level 4, the lock shows 05 and the button held
				// in gameObject2 is hidden.
				if (marketType == MarketType.HomeMarket)
				{
					bool flag2;
					if (shopItemInfo8.shopId == -2000 && shopItemInfo8.value > 0)
					{
						flag2 = info.usuario.level < new_floor_levels[info.pisos.Count];
					}
					else
					{
						flag2 = false;
					}
					bool flag3;
					flag3 = flag2;
					LocalInfo.MutantSetActiveRecursively(((Component)shop_items[k].transform.FindChild("info_level_lock")).gameObject, flag3);
					LocalInfo.MutantSetActiveRecursively(gameObject2, !flag3);
					if (flag3)
					{
						((TextMesh)(UnityEngine.Object)((Component)shop_items[k].transform.FindChild("info_level_lock/Texto")).GetComponent(typeof(TextMesh))).text = new_floor_levels[info.pisos.Count].ToString("00");
					}
				}
				Transform transform4;
				transform4 = shop_items[k].transform.FindChild("market_item_icon");
				// Icons load only when the object's name differs from the entry's name. The name
				// is set right after, so a reused object showing the same entry keeps its icon.
				if (((UnityEngine.Object)shop_items[k]).name != shopItemInfo8.name)
				{
					if (info.is_load_icon_prefab(shopItemInfo8))
					{
						StartCoroutine(info.load_icon(transform4, shopItemInfo8));
					}
					else
					{
						// Non-prefab icons load one at a time. After each Custom entry at an even
						// index, unused assets are released.
						yield return StartCoroutine(info.load_icon(transform4, shopItemInfo8));
						if (shopItemInfo8.category == ShopItemCategories.Custom && k % 2 == 0)
						{
							yield return Resources.UnloadUnusedAssets();
						}
					}
				}
				((UnityEngine.Object)shop_items[k]).name = shopItemInfo8.name;
				// Finds where one category ends and the next begins: NormalMarket compares enum
				// categories, HomeMarket compares furniture button groups. num10 is the category
				// of the next item.
				if (marketType != MarketType.ExpressMarket && k + 1 < item_count)
				{
					bool flag4;
					flag4 = false;
					int num10;
					num10 = 0;
					if (marketType == MarketType.NormalMarket)
					{
						num10 = (int)(current_shop_list[k + 1] as ShopItemInfo).category;
						flag4 = num10 != (int)shopItemInfo8.category;
					}
					else if (marketType == MarketType.HomeMarket)
					{
						int shopId = (current_shop_list[k + 1] as ShopItemInfo).shopId;
						Mueble muebleJB2 = ((shopItemInfo8.shopId >= 2000) ? (info.mueblesDB[shopItemInfo8.shopId - 2000] as Mueble) : null);
						Mueble muebleJB3 = ((shopId >= 2000) ? (info.mueblesDB[shopId - 2000] as Mueble) : null);
						int num11 = ((muebleJB2 == null) ? 0 : TranslateMuebleCategoryToButtonCategory(muebleJB2.categoria, info));
						int num12 = ((muebleJB3 == null) ? 0 : TranslateMuebleCategoryToButtonCategory(muebleJB3.categoria, info));
						flag4 = num11 != num12;
						num10 = num12;
					}
					if (flag4)
					{
						// When a category ends on the top row, the bottom slot is skipped so the
						// next category starts at the top of a new column. Example: ending at slot
						// 2 moves slot_count to 4, and x moves on by one column.
						if (slot_count % 2 == 0)
						{
							ypos = shop_item_tpl.transform.localPosition.y;
							slot_count++;
						}
						// The next category starts at column index column_count, which is 0-based
						// because the count already includes the current column. The Clamp keeps
						// the index between 0 and 6.
						cat_column[Mathf.Clamp(num10, 0, cat_column.Length - 1)] = column_count;
					}
				}
				// x moves by one column after every second slot, or after every item in
				// ExpressMarket.
				slot_count++;
				if (marketType == MarketType.ExpressMarket || slot_count % 2 == 0)
				{
					xpos += shop_item_strip.item_dist;
				}
			}
			shop_item_strip.SetItemCount(column_count);
			filling_shop = false;
			if (marketType != MarketType.ExpressMarket)
			{
				yield return StartCoroutine(info.loadingScreen(string.Empty, "Blanco"));
			}
		}
	}

	/// <summary>
	/// Handles press and release through raycasts, then wobbles the category button in view and
	/// greys absent categories.
	/// </summary>
	public virtual void Update()
	{
		my_delta_time = Time.realtimeSinceStartup - prev_time;
		prev_time = Time.realtimeSinceStartup;
		RaycastHit hitInfo = default(RaycastHit);
		// A release is a frame with no touches and no left mouse button while an object is still
		// pressed.
		if ((UnityEngine.Object)press_object != (UnityEngine.Object)null && Input.touchCount == 0 && !Input.GetMouseButton(0))
		{
			// It counts as a tap only if the pointer moved less than 0.45 world units in total
			// since the press.
			if (finger_dist < 0.45f)
			{
				finger_dist = 9999f;
				if (((UnityEngine.Object)press_object).name == "market_category_strip")
				{
					// Turns the tap x into a button index: x -2 gives floor(3/1.42), which is 2.
					// initial_touch still holds the last frame's point, because the ray for this
					// frame is built later.
					ScrollToCategory((int)Mathf.Floor((initial_touch.x + 5f) / 1.42f));
				}
				else if (press_object.transform.IsChildOf(((Component)this).transform) && (((UnityEngine.Object)press_object).name == "market_bt_purcharse_coin" || ((UnityEngine.Object)press_object).name == "market_bt_purcharse_money" || ((UnityEngine.Object)press_object).name == "market_bt_download"))
				{
					// Restore runs only while at least one of the two infinite unlocks is missing.
					// The Tapjoy action does nothing here.
					if (((Button)((GameObject)press_object).GetComponent(typeof(Button))).accion == "Restaurar" && (!info.usuario.hearts_infinite || !info.usuario.powerups_infinite))
					{
						StoreKitUnity.restoreCompletedTransactions();
					}
					else if (((Button)((GameObject)press_object).GetComponent(typeof(Button))).accion != "Tapjoy")
					{
						if (((Button)((GameObject)press_object).GetComponent(typeof(Button))).accion == "FB_like")
						{
							StartCoroutine(checkFacebbokLike(true));
						}
						else if (((Button)((GameObject)press_object).GetComponent(typeof(Button))).accion == "FB_post")
						{
							StartCoroutine(postInFacebookWall());
						}
						else if (((Button)((GameObject)press_object).GetComponent(typeof(Button))).accion == "FB_connect")
						{
							StartCoroutine(FacebookLogin());
						}
						else if ((UnityEngine.Object)notification_market == (UnityEngine.Object)null)
						{
							// A purchase opens only when no market popup is alive. accion holds
							// the item's index in current_shop_list as text.
							StartCoroutine(ConfirmPurchase(UnityScript.Lang.UnityBuiltins.parseInt(((Button)((GameObject)press_object).GetComponent(typeof(Button))).accion)));
						}
					}
				}
			}
			// The press is cleared on every release, whether or not it was a tap.
			press_object = null;
		}
		Vector3 position = new Vector3(0f, 0f, 0f);
		if (Input.touchCount == 1)
		{
			position = Input.touches[0].position;
		}
		else if (Input.GetMouseButton(0))
		{
			position = Input.mousePosition;
		}
		// When there is no input, the ray comes from the screen origin. It is still used by the
		// travel measure below.
		ray = Camera.main.ScreenPointToRay(position);
		// A press starts only when nothing is held yet and the ray hits a collider.
		if ((Input.touchCount == 1 || Input.GetMouseButton(0)) && (UnityEngine.Object)press_object == (UnityEngine.Object)null && Physics.Raycast(ray, out hitInfo))
		{
			press_object = ((Component)hitInfo.collider).gameObject;
			if (((UnityEngine.Object)press_object).name == "market_category_strip")
			{
				initial_touch = ray.GetPoint(10f);
				initial_touch.z = 0f;
				finger_dist = 0f;
				info.ReproducirSonido(1);
			}
			else if (((UnityEngine.Object)press_object).name == "market_items_strip")
			{
				initial_touch = ray.GetPoint(10f);
				// The item strip's collider covers the buttons, so the ray is cast again from just
				// past the hit point (0.05 units on) to reach the button behind it. The button is
				// taken only while the strip is not scrolling.
				ray.origin = hitInfo.point + 0.05f * ray.direction;
				if (Physics.Raycast(ray, out hitInfo))
				{
					press_object = ((Component)hitInfo.collider).gameObject;
					if (!shop_item_strip.IsInMovement() && (((UnityEngine.Object)press_object).name == "market_bt_purcharse_coin" || ((UnityEngine.Object)press_object).name == "market_bt_purcharse_money" || ((UnityEngine.Object)press_object).name == "market_bt_download"))
					{
						initial_touch = ray.GetPoint(10f);
						initial_touch.z = 0f;
						finger_dist = 0f;
						info.ReproducirSonido(1);
					}
					else
					{
						press_object = null;
					}
				}
				else
				{
					press_object = null;
				}
			}
			else if (((UnityEngine.Object)press_object).name == "market_bt_purcharse_coin" || ((UnityEngine.Object)press_object).name == "market_bt_purcharse_money" || ((UnityEngine.Object)press_object).name == "market_bt_download")
			{
				initial_touch = ray.GetPoint(10f);
				initial_touch.z = 0f;
				// While the strip is scrolling, finger_dist is not reset. It stays at 0.45 or more
				// from the last press, so this release cannot count as a tap.
				if (!shop_item_strip.IsInMovement())
				{
					finger_dist = 0f;
				}
				info.ReproducirSonido(1);
			}
			else
			{
				press_object = null;
			}
		}
		if ((UnityEngine.Object)press_object != (UnityEngine.Object)null)
		{
			Vector3 point = ray.GetPoint(10f);
			point.z = 0f;
			// Adds this frame's pointer movement to the total used for the tap test.
			finger_dist += Vector3.Distance(point, initial_touch);
			initial_touch = point;
		}
		if ((UnityEngine.Object)shop_categories_strip == (UnityEngine.Object)null)
		{
			return;
		}
		// The order of these names is the category index used by cat_column. Index 6 is extras in
		// both lists.
		string[] array = ((marketType != MarketType.HomeMarket) ? new string[7]
		{
			"market_cat_button_coins",
			"market_cat_button_hearts",
			"market_cat_button_powerups",
			"market_cat_button_improv",
			"market_cat_button_custom",
			"market_cat_button_charm",
			"market_cat_button_extras"
		} : new string[7]
		{
			"market_cat_button_walls",
			"market_cat_button_saloon",
			"market_cat_button_bedroom",
			"market_cat_button_kitchen",
			"market_cat_button_bathroom",
			"market_cat_button_special",
			"market_cat_button_extras"
		});
		// Picks the last category whose start column is at or before the strip's last_selected,
		// skipping absent ones. With cat_column {0,-1,3,5,…} and last_selected 4, index 2 is
		// chosen.
		int num2;
		num2 = cat_column.Length - 1;
		while (num2 >= 0)
		{
			if (cat_column[num2] < 0 || cat_column[num2] > shop_item_strip.last_selected)
			{
				num2--;
				continue;
			}
			break;
		}
		IEnumerator enumerator = shop_categories_strip.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Transform transform;
			transform = (Transform)(current as Transform);
			int num3 = 0;
			string[] array2 = array;
			// Finds the child's position in the name list, which is its category index.
			foreach (string text in array2)
			{
				if (((UnityEngine.Object)transform).name == text)
				{
					break;
				}
				num3++;
			}
			if (num3 == num2)
			{
				Quaternion localRotation = transform.localRotation;
				Vector3 eulerAngles = localRotation.eulerAngles;
				// The selected button rocks between -13 and 13 degrees: PingPong runs from 0 to 26
				// and 13 is taken off.
				eulerAngles.z = Mathf.PingPong(Time.realtimeSinceStartup * 150f, 26f) - 13f;
				localRotation.eulerAngles = eulerAngles;
				transform.localRotation = localRotation;
			}
			else
			{
				Quaternion localRotation3 = transform.localRotation;
				Vector3 eulerAngles2 = localRotation3.eulerAngles;
				eulerAngles2.z = 0f;
				localRotation3.eulerAngles = eulerAngles2;
				transform.localRotation = localRotation3;
			}
			// Categories with no items are shown desaturated and partly transparent through the
			// material's _Saturation and _Alpha properties.
			if (cat_column[num3] < 0)
			{
				((Component)transform).renderer.material.SetFloat("_Saturation", 0.05f);
				((Component)transform).renderer.material.SetFloat("_Alpha", 0.7f);
			}
			else
			{
				((Component)transform).renderer.material.SetFloat("_Saturation", 1f);
				((Component)transform).renderer.material.SetFloat("_Alpha", 1f);
			}
		}
	}

	/// <summary>
	/// Scrolls the item strip to the first column of category cat, as recorded in cat_column.
	/// </summary>
	public virtual void ScrollToCategory(int cat)
	{
		shop_item_strip.GoTo(cat_column[cat], false);
	}

	/// <summary>
	/// Shows the confirmation for one item. A negative item_code keeps the current selection, which
	/// CloseCoinsOffer uses to reopen the original item after coins are bought. A special that is
	/// already sold downloads its wallpaper instead. A money item with no price shows the
	/// no-internet message.
	/// </summary>
	public virtual IEnumerator ConfirmPurchase(int item_code)
	{
		if (item_code >= 0)
		{
			item_code_selected = item_code;
		}
		ShopItemInfo item_picked;
		item_picked = current_shop_list[item_code_selected] as ShopItemInfo;
		if (IsSold(item_code_selected) && item_picked.shopId >= 30000)
		{
			// The device is kept awake while the wallpaper download runs, and the download bar is
			// shown until it ends.
			info.NeverSleepMode(true);
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Downloading_bar")).gameObject, true);
			yield return StartCoroutine(info.DownloadWallpaper(item_picked.shopId - 30000, press_object));
			LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Downloading_bar")).gameObject, false);
			info.NeverSleepMode(false);
		}
		else if (!item_picked.pay_in_money() || (item_picked.pay_in_money() && item_picked.priceLocale != string.Empty && item_picked.priceLocale != "No Internet"))
		{
			NotificationPopup notificationPopup;
			GameObject newNotification;
			newNotification = UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
			// In ExpressMarket, when a Camara object exists, the player items display is moved to
			// z -1.3. MakePurchase moves it back to -0.3.
			if (marketType == MarketType.ExpressMarket && (UnityEngine.Object)GameObject.Find("Camara") != (UnityEngine.Object)null)
			{
				((UnityEngine.Object)newNotification).name = "MarketExpressNotificationPopup";
				Vector3 displayPosition = ((Component)this).transform.parent.FindChild("PlayerItemsDisplay").localPosition;
				displayPosition.z = -1.3f;
				((Component)this).transform.parent.FindChild("PlayerItemsDisplay").localPosition = displayPosition;
			}
			else
			{
				((UnityEngine.Object)newNotification).name = "MarketNotificationPopup";
			}
			notification_market = newNotification;
			notificationPopup = newNotification.GetComponent("NotificationPopup") as NotificationPopup;
			Vector3 position = ((Component)notificationPopup).transform.localPosition;
			// The popup is built 1000 units off to the side and moved to x 0 only after
			// MakeBuyNotification finishes, so it never shows while only partly built.
			position.x = ((Component)notificationPopup).transform.localPosition.x + 1000f;
			((Component)notificationPopup).transform.localPosition = position;
			yield return StartCoroutine(notificationPopup.MakeBuyNotification(CancelPurchase, AcceptPurchase, item_picked, (UnityScript.Lang.Array)null, 0));
			position = ((Component)notificationPopup).transform.localPosition;
			position.x = 0f;
			((Component)notificationPopup).transform.localPosition = position;
			Transform transform;
			transform = ((Component)this).transform.FindChild("PlayerItemsDisplay");
			// Keeps the coin counter visible while the popup is open. CancelPurchase and
			// MakePurchase turn this off again.
			if ((bool)(UnityEngine.Object)transform)
			{
				((PlayerItemsDisplay)((Component)transform).gameObject.GetComponent("PlayerItemsDisplay")).bForceShowCoins = true;
			}
		}
		else
		{
			NotificationPopup noInternet_popup3;
			noInternet_popup3 = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			((UnityEngine.Object)noInternet_popup3).name = "NotificationPopup";
			noInternet_popup3.ChangeHeader("n_header_attention", 1);
			noInternet_popup3.AddButton("m_btext_accept", () => UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup")), 0, false);
			noInternet_popup3.ChangeImage("n_illust_sad");
			noInternet_popup3.AddTextLine("You need internet connection to buy.");
			noInternet_popup3.AddTextLine("Connect to internet and try again.");
			noInternet_popup3.RepositionNotification(false);
			if (marketType == MarketType.ExpressMarket)
			{
				Vector3 popupPosition = ((Component)noInternet_popup3).transform.localPosition;
				popupPosition.z = -1.2f;
				((Component)noInternet_popup3).transform.localPosition = popupPosition;
			}
		}
	}

	/// <summary>
	/// Called by the popup's accept button. It removes the popup window right away and continues
	/// the purchase in a coroutine.
	/// </summary>
	public virtual void AcceptPurchase()
	{
		UnityEngine.Object.Destroy(((Component)notification_market.transform.FindChild("window")).gameObject);
		StartCoroutine(DoAcceptPurchase());
	}

	/// <summary>
	/// If a coin item costs more than the player has, the coin offer opens and this coroutine waits
	/// until coin_offer_opened is cleared, without buying. Example: value 790 with 500 coins opens
	/// the offer. Otherwise MakePurchase starts.
	/// </summary>
	public virtual IEnumerator DoAcceptPurchase()
	{
		ShopItemInfo item_picked;
		item_picked = current_shop_list[item_code_selected] as ShopItemInfo;
		if (!item_picked.pay_in_money() && !(item_picked.value <= info.usuario.coins))
		{
			coin_offer_opened = true;
			StartCoroutine(LaunchCoinOffer());
			while (coin_offer_opened)
			{
				yield return null;
			}
			yield break;
		}
		StartCoroutine(MakePurchase(false));
	}

	public virtual void ForceNewNotify()
	{
		forceNewNotify = true;
	}

	/// <summary>
	/// Waits 0.33 seconds of real time after removing the window, then destroys the buy popup and
	/// opens the coin offer. The offer uses mode 2 if ForceNewNotify was called, and mode 1
	/// otherwise.
	/// </summary>
	public virtual IEnumerator LaunchCoinOffer()
	{
		UnityEngine.Object.Destroy(((Component)notification_market.transform.FindChild("window")).gameObject);
		float last_time;
		last_time = 0f;
		while (last_time < 0.33f)
		{
			yield return null;
			last_time += my_delta_time;
		}
		UnityEngine.Object.Destroy(GameObject.Find("MarketNotificationPopup"));
		UnityEngine.Object.Destroy(GameObject.Find("MarketExpressNotificationPopup"));
		NotificationPopup notificationPopup;
		notificationPopup = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
		((Component)notificationPopup).gameObject.name = "CoinOfferNotificationPopup";
		notification_market = ((Component)notificationPopup).gameObject;
		UnityScript.Lang.Array itemCoinNeeded;
		itemCoinNeeded = info.getItemCoinNeeded();
		if (forceNewNotify)
		{
			forceNewNotify = false;
			StartCoroutine(notificationPopup.MakeBuyNotification(CancelPurchase, AcceptMoreCoins, (ShopItemInfo)null, itemCoinNeeded, 2));
		}
		else
		{
			StartCoroutine(notificationPopup.MakeBuyNotification(CancelPurchase, AcceptMoreCoins, (ShopItemInfo)null, itemCoinNeeded, 1));
		}
	}

	/// <summary>
	/// After the same short wait, reopens the original item's confirmation if the last store
	/// transaction succeeded. It then removes the offer and clears coin_offer_opened, which lets
	/// DoAcceptPurchase end.
	/// </summary>
	public virtual IEnumerator CloseCoinsOffer()
	{
		UnityEngine.Object.Destroy(((Component)notification_market.transform.FindChild("window")).gameObject);
		float last_time;
		last_time = 0f;
		while (last_time < 0.33f)
		{
			yield return null;
			last_time += my_delta_time;
		}
		if (StoreKitUnity.isOKTransaction())
		{
			StartCoroutine(ConfirmPurchase(-1));
		}
		UnityEngine.Object.Destroy(GameObject.Find("CoinOfferNotificationPopup"));
		coin_offer_opened = false;
	}

	/// <summary>
	/// Closes the coin offer through the same path as a finished coin purchase, including the
	/// transaction check.
	/// </summary>
	public virtual void CancelMoreCoins()
	{
		StartCoroutine(CloseCoinsOffer());
	}

	public virtual void AcceptMoreCoins()
	{
		StartCoroutine(DoAcceptMoreCoins());
	}

	/// <summary>
	/// Buys the coin pack picked in the offer. item_code_selected is set to the pack's shopId
	/// because MakePurchase(true) indexes shop_item_list with it, and the original selection is put
	/// back afterwards.
	/// </summary>
	public virtual IEnumerator DoAcceptMoreCoins()
	{
		int item_code_selected2;
		item_code_selected2 = item_code_selected;
		NotificationPopup noInternet_popup;
		noInternet_popup = GameObject.Find("CoinOfferNotificationPopup").GetComponent(typeof(NotificationPopup)) as NotificationPopup;
		ShopItemInfo selected_item;
		selected_item = noInternet_popup.selected_item;
		item_code_selected = selected_item.shopId;
		if (selected_item.priceLocale != string.Empty && selected_item.priceLocale != "No Internet")
		{
			yield return StartCoroutine(MakePurchase(true));
			item_code_selected = item_code_selected2;
			StartCoroutine(CloseCoinsOffer());
		}
		else
		{
			// Without a store price, the offer is closed, coin_offer_opened is cleared so
			// DoAcceptPurchase can end, and the no-internet popup is shown.
			UnityEngine.Object.Destroy(GameObject.Find("CoinOfferNotificationPopup"));
			coin_offer_opened = false;
			NotificationPopup noInternet_popup2;
			noInternet_popup2 = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			((UnityEngine.Object)noInternet_popup2).name = "NotificationPopup";
			noInternet_popup2.ChangeHeader("n_header_attention", 1);
			noInternet_popup2.AddButton("m_btext_accept", () => UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup")), 0, false);
			noInternet_popup2.ChangeImage("n_illust_sad");
			noInternet_popup2.AddTextLine("You need internet connection to buy.");
			noInternet_popup2.AddTextLine("Connect to internet and try again.");
			noInternet_popup2.RepositionNotification(false);
			if (marketType == MarketType.ExpressMarket)
			{
				Vector3 popupPosition = ((Component)noInternet_popup2).transform.localPosition;
				popupPosition.z = -1.2f;
				((Component)noInternet_popup2).transform.localPosition = popupPosition;
			}
		}
	}

	/// <summary>
	/// Destroys whichever market popup exists by name and returns the coin counter to its normal
	/// timing.
	/// </summary>
	public virtual void CancelPurchase()
	{
		UnityEngine.Object.Destroy(GameObject.Find("MarketNotificationPopup"));
		UnityEngine.Object.Destroy(GameObject.Find("MarketExpressNotificationPopup"));
		UnityEngine.Object.Destroy(GameObject.Find("CoinOfferNotificationPopup"));
		Transform transform;
		transform = ((Component)this).transform.FindChild("PlayerItemsDisplay");
		if ((bool)(UnityEngine.Object)transform)
		{
			((PlayerItemsDisplay)((Component)transform).gameObject.GetComponent("PlayerItemsDisplay")).bForceShowCoins = false;
			((PlayerItemsDisplay)((Component)transform).gameObject.GetComponent("PlayerItemsDisplay")).showtime_coins_left = 0f;
		}
	}

	/// <summary>
	/// Runs a purchase. Coin items start the coin animation, and money items go through
	/// StoreKitUnity.purchaseProduct. Both then wait until the store and the animation are
	/// finished. On success the reward is applied and saved. On a reported store failure the error
	/// popup is shown. Afterwards the screen is refreshed.
	/// </summary>
	public virtual IEnumerator MakePurchase(bool bBuyingMoreCoins)
	{
		ShopItemInfo item_picked;
		item_picked = null;
		// A coin pack from the offer is read from shop_item_list by shopId. A normal purchase is
		// read from current_shop_list by index.
		item_picked = ((!bBuyingMoreCoins) ? (current_shop_list[item_code_selected] as ShopItemInfo) : (info.shop_item_list[item_code_selected] as ShopItemInfo));
		if (!item_picked.pay_in_money())
		{
			info.InitCoinAnim(item_picked);
		}
		else
		{
			StoreKitUnity.purchaseProduct(item_picked.productStoreId, 1);
		}
		// While a store transaction is pending, the popup window is hidden and the info bar shows
		// progress.
		if (StoreKitUnity.WaitingForPurchase())
		{
			LocalInfo.MutantSetActiveRecursively(((Component)notification_market.transform.FindChild("window")).gameObject, false);
			NotificationPopup notificationPopup;
			notificationPopup = notification_market.GetComponent("NotificationPopup") as NotificationPopup;
			notificationPopup.ChangeInfoBar("Completing transaction...");
		}
		while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
		{
			yield return null;
		}
		// Coin purchases always count as successful. Money purchases count only when the store
		// reports the transaction as OK.
		if ((item_picked.pay_in_money() && StoreKitUnity.isOKTransaction()) || !item_picked.pay_in_money())
		{
			info.SaveTransaction(item_picked);
			FlurryUnityPlugin.LogEventWithParams("Buy in FleaMarket", item_picked.name, "Item");
			StaticMakePurchase(item_picked);
			// Bought specials download their wallpaper right away.
			if (item_picked.shopId >= 30000)
			{
				LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Downloading_bar")).gameObject, true);
				yield return StartCoroutine(info.DownloadWallpaper(item_picked.shopId - 30000, (GameObject)null));
				LocalInfo.MutantSetActiveRecursively(((Component)base.transform.FindChild("Downloading_bar")).gameObject, false);
			}
		}
		else if (item_picked.pay_in_money() && !StoreKitUnity.isOKTransaction() && StoreKitUnity.ShowFailedTransaction())
		{
			NotificationPopup noInternet_popup2;
			noInternet_popup2 = (UnityEngine.Object.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
			((UnityEngine.Object)noInternet_popup2).name = "NotificationPopup";
			noInternet_popup2.ChangeHeader("n_header_attention", 1);
			noInternet_popup2.AddButton("m_btext_accept", () => UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup")), 0, false);
			noInternet_popup2.ChangeImage("n_illust_sad");
			noInternet_popup2.AddTextLine("The transaction failed.");
			noInternet_popup2.AddTextLine("Try later.");
			noInternet_popup2.RepositionNotification(false);
		}
		while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
		{
			yield return null;
		}
		UnityEngine.Object.Destroy(GameObject.Find("MarketNotificationPopup"));
		UnityEngine.Object.Destroy(GameObject.Find("MarketExpressNotificationPopup"));
		if (marketType == MarketType.ExpressMarket && (UnityEngine.Object)GameObject.Find("MenuCamera") == (UnityEngine.Object)null)
		{
			Vector3 position = ((Component)this).transform.parent.FindChild("PlayerItemsDisplay").localPosition;
			position.z = -0.3f;
			((Component)this).transform.parent.FindChild("PlayerItemsDisplay").localPosition = position;
		}
		Transform transform;
		transform = ((Component)this).transform.FindChild("PlayerItemsDisplay");
		if ((bool)(UnityEngine.Object)transform)
		{
			((PlayerItemsDisplay)((Component)transform).gameObject.GetComponent("PlayerItemsDisplay")).bForceShowCoins = false;
			((PlayerItemsDisplay)((Component)transform).gameObject.GetComponent("PlayerItemsDisplay")).showtime_coins_left = 0f;
		}
		// Rebuilds the list so sold badges, prices and locks reflect the purchase.
		OnEnable();
	}

	/// <summary>
	/// Applies the effect of a bought item to the player data and saves it. Being static, it finds
	/// LocalInfo itself instead of using the info field.
	/// </summary>
	public static void StaticMakePurchase(ShopItemInfo item_picked)
	{
		LocalInfo localInfo;
		localInfo = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		if (StoreKitUnity.isOKTransaction() && item_picked.pay_in_money())
		{
			// Logs the total play time only for the player's first real-money purchase, then marks
			// the player as a real-money buyer. The first and second purchases are each logged
			// once.
			if (!localInfo.usuario.comprarConDineroReal)
			{
				float num = localInfo.usuario.totalGameTime + Time.time;
				FlurryUnityPlugin.LogEventWithParams("Time First Buy With Real Money", num.ToString(), "Time");
			}
			localInfo.usuario.comprarConDineroReal = true;
			FlurryUnityPlugin.LogEvent("Buy With Real Money");
			if (!localInfo.FirstIAP)
			{
				localInfo.FirstIAP = true;
				FlurryUnityPlugin.LogEventWithParams("First IAP purchased", item_picked.name, "Item");
			}
			else if (!localInfo.SecondIAP)
			{
				localInfo.SecondIAP = true;
				FlurryUnityPlugin.LogEventWithParams("Second IAP purchased", item_picked.name, "Item");
			}
			localInfo.GuardarTodo(false);
		}
		int num2;
		num2 = 0;
		// Coin packs only set num2, and the coin animation at the end adds the amount. The other
		// cases change the player data directly.
		switch (item_picked.shopId)
		{
		case -1:
			num2 = 10;
			break;
		case -2:
			num2 = 25;
			break;
		case -3:
			num2 = 50;
			break;
		case -4:
			num2 = 100;
			break;
		case -5:
			num2 = 200;
			break;
		case -6:
			num2 = 500;
			break;
		case -10:
			localInfo.usuario.powerUps += 3;
			break;
		case -11:
			localInfo.usuario.powerUps += 5;
			break;
		case -12:
			localInfo.usuario.powerUps += 10;
			break;
		case -2000:
		{
			FlurryUnityPlugin.LogEvent("Extra Floor");
			localInfo.pisos.push(localInfo.getRandomFloor());
			localInfo.checkAchievementsPisos();
			break;
		}
		case 0:
			num2 += 1500;
			break;
		case 1:
			num2 += 3500;
			break;
		case 2:
			num2 += 10000;
			break;
		case 3:
			num2 += 25000;
			break;
		case 4:
			num2 += 75000;
			break;
		case 5:
			num2 += 300000;
			break;
		case 6:
			localInfo.usuario.AddHearts(localInfo.usuario.maxHearts);
			break;
		case 7:
			// Heart capacity grows by one, up to a limit of 8.
			localInfo.usuario.maxHearts = Mathf.Min(8, localInfo.usuario.maxHearts + 1);
			break;
		case 8:
			// Unlimited hearts time extends from whichever is later, now or the current end time.
			// Example: an end time 5 hours ahead with 24 hours bought gives 29 hours from now. An
			// end time in the past gives 24 hours from now.
			if (localInfo.usuario.hearts_unlimited_time < DateTime.Now)
			{
				localInfo.usuario.hearts_unlimited_time = DateTime.Now;
			}
			localInfo.usuario.hearts_unlimited_time += TimeSpan.FromHours(24.0);
			break;
		case 9:
			if (localInfo.usuario.hearts_unlimited_time < DateTime.Now)
			{
				localInfo.usuario.hearts_unlimited_time = DateTime.Now;
			}
			localInfo.usuario.hearts_unlimited_time += TimeSpan.FromHours(168.0);
			break;
		case 10:
			if (localInfo.usuario.hearts_unlimited_time < DateTime.Now)
			{
				localInfo.usuario.hearts_unlimited_time = DateTime.Now;
			}
			localInfo.usuario.hearts_unlimited_time += TimeSpan.FromHours(720.0);
			break;
		case 11:
			localInfo.usuario.hearts_infinite = true;
			break;
		case 12:
			localInfo.usuario.powerUps += 25;
			break;
		case 13:
			localInfo.usuario.powerUps += 50;
			break;
		case 14:
			localInfo.usuario.powerUps += 100;
			break;
		case 15:
			localInfo.usuario.powerUps += 200;
			break;
		case 16:
			localInfo.usuario.powerups_infinite = true;
			break;
		case 17:
			localInfo.usuario.blue_flower_lvl = 2;
			break;
		case 18:
			localInfo.usuario.blue_flower_lvl = 3;
			break;
		case 19:
			localInfo.usuario.yellow_flower_lvl = 2;
			break;
		case 20:
			localInfo.usuario.yellow_flower_lvl = 3;
			break;
		case 21:
			localInfo.usuario.red_flower_lvl = 2;
			break;
		case 22:
			localInfo.usuario.red_flower_lvl = 3;
			break;
		case 23:
			localInfo.usuario.honey_lvl = 2;
			break;
		case 24:
			localInfo.usuario.honey_lvl = 3;
			break;
		case 25:
			localInfo.usuario.charm_hearts_infinite_forall = true;
			break;
		case 26:
			localInfo.usuario.charm_powerups_infinite_forall = true;
			break;
		case 27:
			localInfo.usuario.charm_coinsx5 = true;
			break;
		case 28:
			localInfo.usuario.charm_xpx2 = true;
			break;
		case 29:
			localInfo.usuario.charm_honeystart = true;
			break;
		case 30:
			localInfo.usuario.charm_vendinghack = true;
			// The vending charm also sets num_vending_free to 10.
			localInfo.usuario.num_vending_free = 10;
			break;
		default:
			// The shopId ranges are checked from high to low, so each id lands in one range.
			// Subtracting the range base gives the index in the matching custom list, or the
			// mueblesDB key for furniture.
			if (item_picked.shopId >= 30000)
			{
				localInfo.usuario.custom_special_unlock.Add(((CustomInfo)localInfo.custom_specials_list[item_picked.shopId - 30000]).id_name);
			}
			else if (item_picked.shopId >= 20000)
			{
				localInfo.usuario.custom_trails_unlock.Add(((CustomInfo)localInfo.custom_trails_list[item_picked.shopId - 20000]).id_name);
			}
			else if (item_picked.shopId >= 10000)
			{
				localInfo.usuario.custom_bodies_unlock.Add(((CustomInfo)localInfo.custom_bodies_list[item_picked.shopId - 10000]).id_name);
			}
			else if (item_picked.shopId >= 2000)
			{
				localInfo.BuyFurniture(item_picked.shopId - 2000);
			}
			break;
		}
		if (num2 > 0)
		{
			localInfo.StartCoroutine(localInfo.InitCoinAnim(num2, true));
		}
		localInfo.GuardarTodo(false);
	}

	/// <summary>
	/// Reports whether the entry at shop_index can no longer be bought, based on the player's state
	/// for its shopId. Coin packs, negative ids, furniture and the other 40000+ entries fall to
	/// false, so they always show as buyable.
	/// </summary>
	public virtual bool IsSold(int shop_index)
	{
		ShopItemInfo shopItemInfo;
		shopItemInfo = current_shop_list[shop_index] as ShopItemInfo;
		bool result;
		result = false;
		switch (shopItemInfo.shopId)
		{
		case 6:
			// A heart refill counts as sold while hearts are full or unlimited.
			result = info.usuario.hearts == info.usuario.maxHearts || info.usuario.HasUnlimitedHearts();
			break;
		case 7:
			result = info.usuario.maxHearts == 8 || info.usuario.hearts_infinite;
			break;
		case 8:
		case 9:
		case 10:
		case 11:
			result = info.usuario.hearts_infinite || info.usuario.charm_hearts_infinite_forall;
			break;
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
			result = info.usuario.powerups_infinite || info.usuario.charm_powerups_infinite_forall;
			break;
		case 17:
			result = info.usuario.blue_flower_lvl >= 2;
			break;
		case 18:
			result = info.usuario.blue_flower_lvl >= 3;
			break;
		case 19:
			result = info.usuario.yellow_flower_lvl >= 2;
			break;
		case 20:
			result = info.usuario.yellow_flower_lvl >= 3;
			break;
		case 21:
			result = info.usuario.red_flower_lvl >= 2;
			break;
		case 22:
			result = info.usuario.red_flower_lvl >= 3;
			break;
		case 23:
			result = info.usuario.honey_lvl >= 2;
			break;
		case 24:
			result = info.usuario.honey_lvl >= 3;
			break;
		case 25:
			result = info.usuario.charm_hearts_infinite_forall;
			break;
		case 26:
			result = info.usuario.charm_powerups_infinite_forall;
			break;
		case 27:
			result = info.usuario.charm_coinsx5;
			break;
		case 28:
			result = info.usuario.charm_xpx2;
			break;
		case 29:
			result = info.usuario.charm_honeystart;
			break;
		case 30:
			result = info.usuario.charm_vendinghack;
			break;
		case -2000:
			// The floor entry counts as sold once the floor count reaches the length of the price
			// table.
			result = info.pisos.Count >= new_floor_levels.Length;
			break;
		case 40002:
			result = info.usuario.custom_special_unlock.Contains("FB_like");
			break;
		case 40003:
			result = info.usuario.custom_special_unlock.Contains("FB_post");
			break;
		case 40004:
			result = info.usuario.custom_special_unlock.Contains("FB_connect");
			break;
		default:
			if (shopItemInfo.shopId >= 40000)
			{
				result = false;
			}
			else if (shopItemInfo.shopId >= 30000)
			{
				result = info.usuario.custom_special_unlock.Contains(((CustomInfo)info.custom_specials_list[shopItemInfo.shopId - 30000]).id_name);
			}
			else if (shopItemInfo.shopId >= 20000)
			{
				result = info.usuario.custom_trails_unlock.Contains(((CustomInfo)info.custom_trails_list[shopItemInfo.shopId - 20000]).id_name);
			}
			else
			{
				result = ((shopItemInfo.shopId >= 10000) ? info.usuario.custom_bodies_unlock.Contains(((CustomInfo)info.custom_bodies_list[shopItemInfo.shopId - 10000]).id_name) : false);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Gets a session with write permission when needed, then asks the plugin for a like. On
	/// success it unlocks FB_like, starts a reward animation from the entry's object and refreshes.
	/// On failure with show_web it opens the page and sets check_again.
	/// </summary>
	public virtual IEnumerator checkFacebbokLike(bool show_web)
	{
		// Waits until no other plugin call is running. setUnbusy below frees the plugin again.
		while (FacebookUnityPlugin.isBussy())
		{
			yield return null;
		}
		if (!FacebookUnityPlugin.FacebookIsSessionValid())
		{
			FacebookUnityPlugin.FacebookWritePermission();
			while (FacebookUnityPlugin.isPending())
			{
				yield return null;
			}
			if (FacebookUnityPlugin.FinishOk())
			{
				info.FirstFBLogin();
			}
		}
		bool like;
		like = false;
		if (FacebookUnityPlugin.FacebookIsSessionValid())
		{
			FacebookUnityPlugin.FacebookLikeJetbee();
			while (FacebookUnityPlugin.isPending())
			{
				yield return null;
			}
			like = FacebookUnityPlugin.FinishOk();
		}
		FacebookUnityPlugin.setUnbusy();
		check_again = false;
		if (like)
		{
			info.usuario.custom_special_unlock.Add("FB_like");
			Vector3 init_pos;
			init_pos = default(Vector3);
			for (int i = 0; i < current_shop_list.Count; i++)
			{
				if ((current_shop_list[i] as ShopItemInfo).shopId == 40002)
				{
					// Finds the entry's object by name, which works because FillShopBar names each
					// object after its entry. The animation starts at that object's position.
					init_pos = GameObject.Find((current_shop_list[i] as ShopItemInfo).name).transform.position;
					break;
				}
			}
			StartCoroutine(info.animarPremio(3, 300, init_pos, 10));
			OnEnable();
		}
		else if (show_web)
		{
			check_again = true;
			Application.OpenURL("https://www.facebook.com/examplegame");
		}
	}

	/// <summary>
	/// Posts a feed message once a session exists, using translated texts with English fallbacks.
	/// On success it unlocks FB_post, plays the reward animation from the entry and refreshes.
	/// </summary>
	public virtual IEnumerator postInFacebookWall()
	{
		while (FacebookUnityPlugin.isBussy())
		{
			yield return null;
		}
		if (!FacebookUnityPlugin.FacebookIsSessionValid())
		{
			FacebookUnityPlugin.FacebookWritePermission();
			while (FacebookUnityPlugin.isPending())
			{
				yield return null;
			}
			if (FacebookUnityPlugin.FinishOk())
			{
				info.FirstFBLogin();
			}
		}
		bool posted;
		posted = false;
		if (FacebookUnityPlugin.FacebookIsSessionValid())
		{
			string text;
			text = TextManager.GetText("I love Jetbee!");
			if (string.IsNullOrEmpty(text))
			{
				text = "I love Jetbee!";
			}
			string text2;
			text2 = TextManager.GetText("Jetbee is a really fun and cool game!");
			if (string.IsNullOrEmpty(text2))
			{
				text2 = "Jetbee is a really fun and cool game!";
			}
			string text3;
			text3 = TextManager.GetText("I recommend everybody to download it now for free!");
			if (string.IsNullOrEmpty(text3))
			{
				text3 = "I recommend everybody to download it now for free!";
			}
			FacebookUnityPlugin.FacebookPostFeedMessage(text, text2, text3, (string)LocalInfo.game_url, "http://images.example/art/icon.png");
			while (FacebookUnityPlugin.isPending())
			{
				yield return null;
			}
			posted = FacebookUnityPlugin.FinishOk();
		}
		FacebookUnityPlugin.setUnbusy();
		if (posted)
		{
			info.usuario.custom_special_unlock.Add("FB_post");
			Vector3 init_pos;
			init_pos = default(Vector3);
			for (int i = 0; i < current_shop_list.Count; i++)
			{
				if ((current_shop_list[i] as ShopItemInfo).shopId == 40003)
				{
					init_pos = GameObject.Find((current_shop_list[i] as ShopItemInfo).name).transform.position;
					break;
				}
			}
			StartCoroutine(info.animarPremio(3, 200, init_pos, 10));
			OnEnable();
		}
	}

	/// <summary>
	/// Logs in only when no valid session exists. On success it unlocks FB_connect and plays the
	/// reward animation. setUnbusy runs only on that path, and OnEnable always runs at the end.
	/// </summary>
	public virtual IEnumerator FacebookLogin()
	{
		while (FacebookUnityPlugin.isBussy())
		{
			yield return null;
		}
		if (!FacebookUnityPlugin.FacebookIsSessionValid())
		{
			FacebookUnityPlugin.FacebookLogin();
			while (FacebookUnityPlugin.isPending())
			{
				yield return null;
			}
			if (FacebookUnityPlugin.FinishOk())
			{
				info.FirstFBLogin();
				info.usuario.custom_special_unlock.Add("FB_connect");
				Vector3 init_pos;
				init_pos = default(Vector3);
				for (int i = 0; i < current_shop_list.Count; i++)
				{
					if ((current_shop_list[i] as ShopItemInfo).shopId == 40004)
					{
						init_pos = GameObject.Find((current_shop_list[i] as ShopItemInfo).name).transform.position;
						break;
					}
				}
				StartCoroutine(info.animarPremio(3, 1000, init_pos, 50));
			}
			FacebookUnityPlugin.setUnbusy();
		}
		OnEnable();
	}

	/// <summary>
	/// When the app resumes after a failed like check opened the page, checks the like again
	/// without opening the page a second time.
	/// </summary>
	public virtual void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && check_again)
		{
			StartCoroutine(checkFacebbokLike(false));
		}
	}
}
