/*
 * Unlocks the currently selected cup in exchange for coins. On click it disables the nearby
 * controls and decides whether the cup's races still need downloading, which is the only case that
 * requires internet. If the user has enough coins, it records the spend, sets the cup's bit in the
 * user's unlock mask, and shows a loading screen around the save and any download. If coins fall
 * short, it opens a buy popup whose cancelPurchase and AcceptMoreCoins callbacks lead to
 * MakePurchase. Start must run first to cache the references, and popups are later located by the
 * names given to them when they are created.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class MainMenuUnlockCup : ButtonCallback
{
    private MainMenu mainMenu;

    private LocalInfo info;

    private MainMenuCupSelect mainMenuCupSelect;

    /// <summary>
    /// Set by AcceptMoreCoins just before MakePurchase starts, and read by MakePurchase as the
    /// product to buy.
    /// </summary>
    private ShopItemInfo coin_item;

    /// <summary>
    /// Delegates to LocalInfo with sound index 1, using the reference cached in Start.
    /// </summary>
    public override void reproducirSonido()
    {
        info.ReproducirSonido(1);
    }

    /// <summary>
    /// Runs the unlock as a coroutine so it can wait on animations, loading screens and downloads
    /// across frames.
    /// </summary>
    public override void click()
    {
        StartCoroutine_Auto(cobrarYDescargar());
    }

    private System.Collections.IEnumerator cobrarYDescargar()
    {
        // The button, the cup strip, home and back are all disabled so the selection cannot change
        // mid-purchase, and they are re-enabled at the end on every path.
        Button componentButton = (Button)gameObject.GetComponent("Button");
        componentButton.enabled = false;
        MenuScrollStrip componentMenuScrollStrip =
            (MenuScrollStrip)GameObject.Find("mainmenu_cup_strip").GetComponent("MenuScrollStrip");
        componentMenuScrollStrip.enabled = false;
        Button component = (Button)GameObject.Find("mainmenu_header/bt_home").GetComponent("Button");
        component.enabled = false;
        Button component2 = (Button)GameObject.Find("mainmenu_header/bt_back").GetComponent("Button");
        component2.enabled = false;
        // Download is needed if any race of the cup is missing locally, or, in infinite mode, if
        // its infinite-mode races are missing. When everything is already local, no internet check
        // is made.
        bool newDownload;
        if (info.HasAllRacesInLocal(componentMenuScrollStrip.last_selected))
        {
            if (info.infinite_mode)
                newDownload = !info.HasAllRaceInfModInLocal(componentMenuScrollStrip.last_selected);
            else
                newDownload = false;
        }
        else
        {
            newDownload = true;
        }

        if (!newDownload || info.tieneInternet(true))
        {
            // The price is the selected cup's coin_block, taken from the infinite-mode table or
            // the normal table according to the current mode.
            bool enoughCoins;
            if (info.infinite_mode)
                enoughCoins =
                    info.usuario.coins >= info.jetbee_cups_InfMod[componentMenuScrollStrip.last_selected].coin_block;
            else
                enoughCoins =
                    info.usuario.coins >= info.jetbee_cups[componentMenuScrollStrip.last_selected].coin_block;
            // Coin spending, the coin animation and the unlock itself only happen on this branch.
            if (enoughCoins)
            {
                if (info.infinite_mode)
                {
                    info.SaveTransaction(29999,
                        info.jetbee_cups_InfMod[componentMenuScrollStrip.last_selected].cup_name,
                        info.jetbee_cups_InfMod[componentMenuScrollStrip.last_selected].coin_block,
                        false);
                    StartCoroutine_Auto(info.InitCoinAnim(
                        info.jetbee_cups_InfMod[componentMenuScrollStrip.last_selected]
                            .coin_block,
                        false));
                }
                else
                {
                    info.SaveTransaction(29999,
                        info.jetbee_cups[componentMenuScrollStrip.last_selected]
                            .cup_name,
                        info.jetbee_cups[componentMenuScrollStrip.last_selected]
                            .coin_block,
                        false);
                    StartCoroutine_Auto(info.InitCoinAnim(
                        info.jetbee_cups[componentMenuScrollStrip.last_selected]
                            .coin_block,
                        false));
                }

                // Polls every 0.2 s until both the store and the coin animation report that they
                // are idle, so the unlock starts only after the spend has finished visually.
                while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim())
                    yield return new WaitForSeconds(0.2f);
                // Tells the cup-select screen to stop updating while the unlock mask and the
                // content change underneath it. It is cleared again after the closing loading
                // screen.
                mainMenuCupSelect.stopUpdate = true;
                int cupIndex;
                if (info.infinite_mode)
                {
                    cupIndex = componentMenuScrollStrip.last_selected;
                    // Each cup owns one bit, so for cup 3 the mask grows by 1 << 3 = 8. Masking
                    // with 31 keeps the shift within the range of an int.
                    info.usuario.unlocked_cups_infinite_mode = info.usuario.unlocked_cups_infinite_mode + (1 << (cupIndex & 31));
                    FlurryUnityPlugin.LogEvent("Unlock Infinite Cup " + cupIndex);
                }
                else
                {
                    cupIndex = componentMenuScrollStrip.last_selected;
                    info.usuario.unlocked_cups = info.usuario.unlocked_cups + (1 << (cupIndex & 31));
                    FlurryUnityPlugin.LogEvent("Unlock Cup " + cupIndex);
                }

                // Sets the loading destination before the loading screen is shown.
                info.setDestiniLoad(TiposPantallas.MenuSingleplayer);
                // This call and the one after the download pass "Blanco" in swapped argument
                // positions, so they bracket the save and the download.
                yield return StartCoroutine_Auto(info.loadingScreen("Blanco", string.Empty, false, false));
                info.GuardarTodo(true);
                // A download happens only when the earlier check found missing races. Unused
                // assets are unloaded first and awaited before the download coroutine runs.
                if (newDownload)
                {
                    Transform transform = GameObject.Find("mainmenu_sp_cupselect").transform;
                    yield return Resources.UnloadUnusedAssets();
                    if (info.infinite_mode)
                        yield return StartCoroutine_Auto(
                            info.CheckCupLevelsInfModDownload(componentMenuScrollStrip.last_selected));
                    else
                        yield return StartCoroutine_Auto(info.CheckRacesDownload(componentMenuScrollStrip.last_selected));
                }

                yield return StartCoroutine_Auto(info.loadingScreen(string.Empty, "Blanco", false, false));
                mainMenuCupSelect.stopUpdate = false;
            }
            else
            {
                // The popup is renamed so that cancelPurchase, AcceptMoreCoins and MakePurchase
                // can find it again with GameObject.Find.
                NotificationPopup buyPopup = (NotificationPopup)
                    ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup")))
                    .GetComponent("NotificationPopup");
                buyPopup.name = "MoreCoinsNotificationPopup";
                info.loadShopItemList();
                // The coin offers come from the shop list loaded on the line above, and are passed
                // to the popup together with the two callbacks.
                UnityScript.Lang.Array coinItems = info.getItemCoinNeeded();
                StartCoroutine_Auto(buyPopup.MakeBuyNotification(cancelPurchase, AcceptMoreCoins, null, coinItems, 1));
                info.DLCpendientes = 0;
            }
        }

        // Reached on every path, including when there is no internet or not enough coins, so the
        // controls never stay locked.
        componentButton.enabled = true;
        componentMenuScrollStrip.enabled = true;
        component.enabled = true;
        component2.enabled = true;
    }

    /// <summary>
    /// Looks up scene objects by name, so those objects must exist when this runs and before any
    /// click.
    /// </summary>
    public override void Start()
    {
        mainMenu = (MainMenu)GameObject.Find("Menu Principal").GetComponent("MainMenu");
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
        mainMenuCupSelect = (MainMenuCupSelect)GameObject
            .Find("mainmenu_sp_cupselect")
            .GetComponent(typeof(MainMenuCupSelect));
    }

    /// <summary>
    /// Closes the buy popup without purchasing.
    /// </summary>
    public virtual void cancelPurchase()
    {
        Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
    }

    /// <summary>
    /// A non-empty priceLocale on the chosen offer means store prices are available and a purchase
    /// is attempted. An empty one leads to the no-internet message instead.
    /// </summary>
    public virtual void AcceptMoreCoins()
    {
        ShopItemInfo selected_item = ((NotificationPopup)GameObject
            .Find("MoreCoinsNotificationPopup")
            .GetComponent(typeof(NotificationPopup))).selected_item;
        if (selected_item.priceLocale != string.Empty)
        {
            coin_item = selected_item;
            StartCoroutine_Auto(MakePurchase());
            StartCoroutine_Auto(CloseCoinsOffer());
        }
        else
        {
            // Both the buy popup and an active object named "window" are removed before the
            // message popup is created.
            Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
            Destroy(GameObject.Find("window"));
            NotificationPopup notificationPopup = (NotificationPopup)
                ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup")))
                .GetComponent("NotificationPopup");
            notificationPopup.name = "NotificationPopup";
            notificationPopup.ChangeHeader("n_header_attention", 1);
            notificationPopup.AddButton("m_btext_accept",
                delegate { Destroy(GameObject.Find("NotificationPopup")); },
                0, false
            );
            notificationPopup.ChangeImage("n_illust_sad");
            notificationPopup.AddTextLine("You need internet connection to buy.");
            notificationPopup.AddTextLine("Connect to internet and try again.");
            notificationPopup.RepositionNotification(false);
        }
    }

    /// <summary>
    /// Starts the store purchase for coin_item, then polls every 0.33 s until the store is no
    /// longer waiting before checking the result.
    /// </summary>
    public virtual System.Collections.IEnumerator MakePurchase()
    {
        NotificationPopup new_popup = (NotificationPopup)GameObject.Find("MoreCoinsNotificationPopup")
            .GetComponent(typeof(NotificationPopup));
        StoreKitUnity.purchaseProduct(coin_item.productStoreId, 1);
        // While the purchase is pending, the popup's window child is hidden and a progress text is
        // shown in its info bar.
        if (StoreKitUnity.WaitingForPurchase())
        {
            LocalInfo.MutantSetActiveRecursively(new_popup.transform.FindChild("window").gameObject, false);
            new_popup.ChangeInfoBar("Completing transaction...");
        }

        while (StoreKitUnity.WaitingForPurchase()) yield return new WaitForSeconds(0.33f);
        // On success, the transaction is recorded and the purchase applied, then the coroutine
        // waits each frame for the coin animation before closing the popup.
        if (StoreKitUnity.isOKTransaction())
        {
            info.SaveTransaction(coin_item);
            MenuFleaMarket.StaticMakePurchase(coin_item);
            while (StoreKitUnity.WaitingForPurchase() || info.IsDoingCoinAnim()) yield return null;
            Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
        }
        else
        {
            // Any failed transaction shows the same no-internet message that AcceptMoreCoins uses.
            Destroy(GameObject.Find("MoreCoinsNotificationPopup"));
            NotificationPopup noInternet_popup = (NotificationPopup)
                ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup")))
                .GetComponent("NotificationPopup");
            noInternet_popup.name = "NotificationPopup";
            noInternet_popup.ChangeHeader("n_header_attention", 1);
            noInternet_popup.AddButton("m_btext_accept",
                delegate { Destroy(GameObject.Find("NotificationPopup")); },
                0, false
            );
            noInternet_popup.ChangeImage("n_illust_sad");
            noInternet_popup.AddTextLine("You need internet connection to buy.");
            noInternet_popup.AddTextLine("Connect to internet and try again.");
            noInternet_popup.RepositionNotification(false);
        }
    }

    /// <summary>
    /// Started alongside MakePurchase. It destroys the first active "window" object, and nothing
    /// follows the 0.33 s wait.
    /// </summary>
    public virtual System.Collections.IEnumerator CloseCoinsOffer()
    {
        Destroy(GameObject.Find("window"));
        yield return new WaitForSeconds(0.33f);
    }
}
