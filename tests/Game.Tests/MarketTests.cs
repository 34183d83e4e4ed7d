using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The flea market, the vending machine and the purchases, on the furniture of Resources/CargaInicial.
public class MarketTests : IDisposable
{
    /// <summary>
    /// Tests share static engine state, so after each test the touches go back to none and the time
    /// scale to 1.
    /// </summary>
    public void Dispose()
    {
        Input.touches = new Touch[0];
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Counts units, not kinds: a piece held twice adds 2.
    /// </summary>
    static int Units(LocalInfo info) => info.muebles_inventario.Cast<MuebleInv>().Sum(m => m.unidades);

    static string Saved(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));

    // The first scene as Program.Open makes it, with the main menu's header and marquee that the scene holds.
    static LocalInfo MainMenuScene()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Play.NewFolder());
        LocalInfo info = Program.Open("");
        info.shop_item_list = Prefabs.ShopList();
        // The vending machine unlocks at level 0, so it is open to a new player.
        info.bloqueo_nivel = new[] { new Bloqueo { name = "vending machine", nivel = 0 } };
        new GameObject("MenuCamera", typeof(Camera), typeof(CamaraMenu)) { tag = "MainCamera" };
        GameObject menu = GameObject.Find("Menu Principal");
        ((MainMenu)menu.GetComponent(typeof(MainMenu))).header_label_tex = new Texture2D[12];
        GameObject header = Play.Child(menu, "mainmenu_header");
        Play.Child(header, "mainmenu_header_label");
        Play.Child(header, "bt_home", typeof(Button));
        Play.Child(header, "bt_back", typeof(Button));   // (the vending machine disables it while it plays)
        Play.Child(menu, "mainmenu_marquee");
        // Furniture data loads over frames, and the tests need it before any piece is given or
        // bought.
        Assert.True(Play.RunUntil(() => info.mueblesDB.Count > 0));
        return info;
    }

    // MainMenu/mainmenu_vending: the capsule machine, the way its coin goes in, its capsule, and its odds: here always a piece.
    static void VendingMachine()
    {
        GameObject machine = Resources.Prefab("MainMenu/mainmenu_vending");
        Prefabs.Part(machine, "v_machine_marquee/mainmenu_marquee_text", typeof(TextMesh));
        Prefabs.Part(machine, "v_machine_marquee", typeof(MainMenuMarquee));
        foreach (string p in new[] { "v_machine_pricetag", "v_machine_freetag", "v_machine_balls_00", "v_machine_balls_01", "Flash", "bg_hole", "path", "slot" })
            Prefabs.Part(machine, p);
        Prefabs.PlayerItemsDisplay().transform.parent = machine.transform;
        GameObject coin = Resources.Prefab("v_machine_coin"), capsule = Resources.Prefab("v_machine_capsule");
        foreach (Type t in new[] { typeof(MeshRenderer), typeof(Rigidbody), typeof(AnimacionSheet) }) coin.AddComponent(t);
        Prefabs.Part(capsule, "Ball");
        Prefabs.Part(capsule, "Ball_Glow");
        capsule.AddComponent(typeof(Rigidbody));
        var push = (MenuVendingPushPay)Play.Button(machine, "bt_push", typeof(MenuVendingPushPay)).GetComponent(typeof(MenuVendingPushPay));
        push.moneda_prefab = coin;
        push.capsula_prefab = capsule;
        push.capsula_tex = new[] { new Texture2D(8, 8) };
        push.camino_moneda = new[] { machine.transform.Find("path").gameObject };
        push.pago_moneda = new[] { machine.transform.Find("slot").gameObject };
        // All the odds set here are zero, so a capsule can hold nothing but a piece.
        push.price_prob_premium_furniture = push.price_prob_heart_refill = push.price_prob_heart_24h = 0;
        push.price_prob_powerup_3 = push.price_prob_powerup_5 = push.price_prob_powerup_10 = push.price_prob_powerup_25 = 0;
        push.price_prob_powerup_50 = push.price_prob_powerup_100 = push.price_prob_powerup_200 = 0;
        push.price_prob_10coins = push.price_prob_25coins = push.price_prob_50coins = push.price_prob_100coins = push.price_prob_200coins = 0;
    }

    [Fact]
    public void The_vending_machine_takes_its_coins_and_gives_a_piece_in_its_capsule_and_money_buys_nothing()
    {
        LocalInfo info = MainMenuScene();
        Prefabs.NotificationPopup();
        Prefabs.LoadingScreen();
        VendingMachine();
        Resources.Prefab("NewAlert");   // the "new!" badge put on the machine's button
        HomeTests.Pictures(info);
        Play.Press(Play.Button(GameObject.Find("Menu Principal"), "bt_vending", typeof(MainMenuGoVendingMachine)));
        Assert.True(Play.RunUntil(() => GameObject.Find("Menu Principal/mainmenu_vending/bt_push") != null));
        HomeTests.Accept("FirstVisitNotificationPopup", 0);   // "press PUSH to get a gift"
        GameObject push = GameObject.Find("mainmenu_vending/bt_push");

        // The first ball is free: a capsule drops and opens on its prize, a piece, given to the inventory.
        info.usuario.coins = 50;
        // Taken before any ball, so each later check counts only the pieces won here.
        int units = Units(info);
        Play.Press(push);
        Assert.True(Play.RunUntil(() => GameObject.Find("NotificationPopupVending") != null && Units(info) > units));
        HomeTests.Accept("NotificationPopupVending", 0);   // "play again"
        // Then without 100 coins it offers coins for money: the billing answers unpaid, so nothing comes.
        Play.Press(push);
        // Button 1 asks to buy coins for money, which is then refused for want of a connection.
        HomeTests.Accept("MoreCoinsNotificationPopup", 1);
        HomeTests.Accept("NotificationPopup", 0);   // "you need internet connection to buy"
        // Still 50: the free ball cost nothing and the failed purchase added nothing.
        Assert.Equal(50, info.usuario.coins);
        Assert.Equal(units + 1, Units(info));
        // With them, the coin goes in for the next capsule; its piece is saved with the first.
        info.usuario.coins = 500;
        Play.Press(push);
        Assert.True(Play.RunUntil(() => GameObject.Find("NotificationPopupVending") != null && Units(info) > units + 1));
        // 500 went to 400, so a paid ball costs 100.
        Assert.Equal(400, info.usuario.coins);
        // Summing every "unidades" in the saved file checks that both won pieces were written, not
        // only kept in memory.
        Assert.Equal(units + 2, Regex.Matches(Saved("JB_MueblesInv.json"), "\"unidades\":(\\d+)").Sum(m => int.Parse(m.Groups[1].Value)));
    }

    // mainmenu_homeshop: the home's flea market, the level that the home's Shop button loads, with its strip of wares.
    static MenuFleaMarket HomeShop()
    {
        GameObject shop = Play.Child(null, "mainmenu_homemarket");
        // Built inactive: Unity runs no component start-up on an inactive object, so
        // MenuFleaMarket finds the strip and its item in place once the shop is activated at the
        // end.
        shop.SetActive(false);
        Play.Child(shop, "info_floor_text", typeof(TextMesh));
        Play.Child(shop, "bg_market").renderer.material.mainTexture = new Texture2D(8, 8);
        Play.Child(shop, "market_category_strip");
        GameObject strip = Play.Child(shop, "market_items_strip", typeof(BoxCollider));
        // The template item goes in before the strip's MenuScrollStrip.
        Prefabs.MarketItem(strip);
        strip.AddComponent(typeof(MenuScrollStrip));
        var market = (MenuFleaMarket)shop.AddComponent(typeof(MenuFleaMarket));
        market.marketType = MarketType.HomeMarket;
        shop.SetActive(true);
        return market;
    }

    [Fact]
    public void A_piece_bought_in_the_home_flea_market_costs_its_coins_and_is_saved_in_the_inventory()
    {
        LocalInfo info = Play.Start();
        Assert.True(Play.RunUntil(() => info.mueblesDB.Count > 0));
        info.shop_item_list = Prefabs.ShopList();
        HomeTests.HomeScene(info);
        HomeTests.Accept("FirstVisitNotificationPopup", 0);
        Prefabs.Coin();
        Play.Press(GameObject.Find("MenuPrincipalHome/Menu Principal/Botones/Shop"));
        Assert.True(Play.RunUntil(() => GameObject.Find("MenuPrincipalHome") == null));
        Assert.Equal(TiposPantallas.MenuPrincipalFleaMarket, info.getDestiniLoad());
        // The shop's wares: five pieces for coins, each once (the level mainmenu_homeshop is then made, as the scene holds it).
        Assert.Equal(5, info.muebles_shop.Cast<MuebleShop>().Select(m => m.mueble).Distinct().Count());
        MenuFleaMarket market = HomeShop();
        Assert.True(Play.RunUntil(() => !market.filling_shop && GameObject.Find("LoadingScreen") == null));
        // A shopId of 2000 and up marks a piece for coins. Its furniture code is shopId - 2000,
        // e.g. 2003 gives codmue 3.
        int k = Enumerable.Range(0, market.shop_items.Length).First(i => ((ShopItemInfo)market.current_shop_list[i]).shopId >= 2000);
        var piece = (ShopItemInfo)market.current_shop_list[k];
        Vector3 price = market.shop_items[k].transform.Find("market_bt_purcharse_coin").position;
        int units = Units(info);

        // The player touches a piece's price, then buy on its popup: short of coins, the market offers coins for money instead.
        info.usuario.coins = (int)piece.value - 1;
        // A drag that starts and ends on the price is a tap.
        HomeTests.Drag(price, price);
        // Button 1 on the piece's popup buys it.
        HomeTests.Accept("MarketNotificationPopup", 1);
        Assert.True(Play.RunUntil(() => GameObject.Find("CoinOfferNotificationPopup") != null));
        HomeTests.Accept("CoinOfferNotificationPopup", 0);   // "no thanks"
        Assert.Equal(piece.value - 1, info.usuario.coins);
        Assert.Equal(units, Units(info));
        // With them, its coins go and the piece is in the inventory, saved.
        info.usuario.coins = 500;
        HomeTests.Drag(price, price);
        HomeTests.Accept("MarketNotificationPopup", 1);
        Assert.True(Play.RunUntil(() => GameObject.Find("MarketNotificationPopup") == null));
        // The piece's value comes off the 500, and nothing more.
        Assert.Equal(500 - piece.value, info.usuario.coins);
        Assert.Equal(units + 1, Units(info));
        Assert.Contains("\"codmue\":" + (piece.shopId - 2000) + ",\"unidades\":", Saved("JB_MueblesInv.json"));
    }
}
