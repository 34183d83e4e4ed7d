using System;
using System.IO;
using UnityEngine;
using Xunit;

// The flea market, the vending machine and the purchases, on the furniture of Resources/CargaInicial.
public class MarketTests
{
    static LocalInfo Start()
    {
        LocalInfo info = Play.Start();
        Assert.True(Play.RunUntil(() => info.mueblesDB.Count > 0));
        // The menu sounds that the scene gives LocalInfo.
        info.sonidos_menu = new AudioClip[16];
        for (int i = 0; i < 16; i++) info.sonidos_menu[i] = (AudioClip)Resources.Load("sound" + i, typeof(AudioClip));
        return info;
    }

    // A button as the scene holds it, with its callback named by accion, pressed and released.
    static GameObject MakeButton(string name, Type callback, Transform parent = null)
    {
        var go = new GameObject(name, typeof(MeshRenderer), typeof(Button));
        if (parent != null) go.transform.parent = parent;
        ((Button)go.GetComponent(typeof(Button))).accion = callback.Name;
        go.AddComponent(callback);
        return go;
    }

    static void Press(GameObject go)
    {
        Engine.Run(50);
        var button = (Button)go.GetComponent(typeof(Button));
        button.apretar();
        button.soltar(true);
        Engine.Run(30);
    }

    [Fact]
    public void The_home_shop_button_fills_the_flea_market_from_the_furniture_list()
    {
        LocalInfo info = Start();
        new GameObject("MenuPrincipalHome");
        GameObject shop = MakeButton("Shop", typeof(MenuHomeGoToShop));
        Press(shop);

        // Only buyable furniture ("N" or premium), each once, at most 5 of a category group.
        Assert.Equal(5, info.muebles_shop.Count);
        var seen = new System.Collections.Generic.HashSet<int>();
        foreach (MuebleShop m in info.muebles_shop)
        {
            Assert.True(seen.Add(m.mueble));
            Assert.Equal("N", ((Mueble)info.mueblesDB[m.mueble]).premium);
        }
        Assert.False(info.CambiaHashTableWare());
    }

    [Fact]
    public void A_flea_market_item_is_refused_without_coins_and_given_and_saved_when_bought()
    {
        LocalInfo info = Start();
        var market = (MenuFleaMarket)new GameObject("FleaMarket").AddComponent(typeof(MenuFleaMarket));
        Engine.Step();
        var sofa = new ShopItemInfo { shopId = 2136, name = "Sofa", value = 200, category = ShopItemCategories.Furniture };
        market.current_shop_list.Add(sofa);
        int units = Units(info, 136);

        info.usuario.coins = 50;
        market.StartCoroutine(market.DoAcceptPurchase());
        Engine.Run(5);
        Assert.True(market.coin_offer_opened);
        Assert.Equal(50, info.usuario.coins);
        Assert.Equal(units, Units(info, 136));

        MenuFleaMarket.StaticMakePurchase(sofa);
        Assert.Equal(units + 1, Units(info, 136));
        Assert.Contains("\"codmue\":136,\"unidades\":" + (units + 1),
            File.ReadAllText(Path.Combine(Application.persistentDataPath, "JB_MueblesInv.json")));
    }

    static int Units(LocalInfo info, int mueble)
    {
        foreach (MuebleInv m in info.muebles_inventario)
            if (m.mueble == mueble) return m.unidades;
        return 0;
    }

    [Fact]
    public void The_vending_machine_takes_its_price_in_coins_for_a_ball()
    {
        LocalInfo info = Start();
        info.usuario.coins = 500;
        info.usuario.hearts = 1;
        info.usuario.last_vending_free = DateTime.Now;
        info.usuario.num_vending_free = 0;
        info.shop_item_list = new ShopItemInfo[16];
        for (int i = 0; i < 16; i++) info.shop_item_list[i] = new ShopItemInfo { shopId = i, name = "item" + i };

        // The vending machine menu as the scene holds it.
        var menu = new GameObject("VendingMachine");
        var header = new GameObject("mainmenu_header");
        header.transform.parent = menu.transform;
        new GameObject("bt_back", typeof(MeshRenderer), typeof(Button)).transform.parent = header.transform;
        var machine = new GameObject("machine");
        machine.transform.parent = menu.transform;
        new GameObject("v_machine_marquee", typeof(MainMenuMarquee)).transform.parent = machine.transform;
        foreach (string part in new[] { "v_machine_pricetag", "v_machine_freetag", "v_machine_balls_00", "v_machine_balls_01", "Flash", "bg_hole" })
            new GameObject(part, typeof(MeshRenderer)).transform.parent = machine.transform;
        new GameObject("PlayerItemsDisplay", typeof(PlayerItemsDisplay)).transform.parent = machine.transform;
        new GameObject("coins_display_bg_icon");
        GameObject push = MakeButton("bt_push", typeof(MenuVendingPushPay), machine.transform);
        var pay = (MenuVendingPushPay)push.GetComponent(typeof(MenuVendingPushPay));
        pay.moneda_prefab = new GameObject("moneda", typeof(MeshRenderer), typeof(Rigidbody), typeof(AnimacionSheet));
        pay.camino_moneda = new[] { new GameObject("path0") };
        pay.pago_moneda = new[] { new GameObject("pay0") };
        pay.price_prob_normal_furniture = pay.price_prob_premium_furniture = 0;
        pay.price_prob_powerup_3 = pay.price_prob_powerup_5 = pay.price_prob_powerup_10 = pay.price_prob_powerup_25 = 0;
        pay.price_prob_powerup_50 = pay.price_prob_powerup_100 = pay.price_prob_powerup_200 = pay.price_prob_heart_24h = 0;
        pay.price_prob_10coins = pay.price_prob_25coins = pay.price_prob_50coins = pay.price_prob_100coins = pay.price_prob_200coins = 0;
        pay.price_prob_heart_refill = 1;

        Press(push);
        Assert.Equal(400, info.usuario.coins);
        Assert.False(pay.IsIdle());
    }

    [Fact]
    public void A_real_money_purchase_stays_unpaid_and_gives_nothing()
    {
        LocalInfo info = Start();
        StoreKitUnity.InitPlugin();
        var market = (MenuFleaMarket)new GameObject("FleaMarket").AddComponent(typeof(MenuFleaMarket));
        Engine.Step();
        info.usuario.coins = 100;
        info.usuario.hearts = 1;
        var refill = new ShopItemInfo { shopId = 6, name = "Hearts", productStoreId = "com.melvifen.jetbee.inapp.016", category = ShopItemCategories.Heart };
        Assert.True(refill.pay_in_money());
        market.current_shop_list.Add(refill);

        market.StartCoroutine(market.MakePurchase(false));
        Engine.Run(5);
        Assert.False(StoreKitUnity.WaitingForPurchase());
        Assert.False(StoreKitUnity.isOKTransaction());
        Assert.Equal(1, info.usuario.hearts);
        Assert.Equal(100, info.usuario.coins);
        Assert.False(info.usuario.comprarConDineroReal);
    }
}
