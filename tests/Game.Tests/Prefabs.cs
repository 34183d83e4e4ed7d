using System;
using System.Linq;
using UnityEngine;

// The game's prefabs that more than one job loads, made as its Resources folder holds them: the project's own
// components, the named children that their code looks up, and the prefab's values. A test makes those that
// its job loads, after Play.Start (a new scene empties them); prefabs of one area are made in its test file.
public static class Prefabs
{
    // A part of a prefab at a path under its root ("window/text"), each new part with a renderer as the game's
    // sprites have; the components are added once the part is in the prefab, so that they are not woken.
    public static GameObject Part(GameObject root, string path, params Type[] components)
    {
        GameObject at = root;
        foreach (string name in path.Split('/'))
        {
            Transform t = at.transform.Find(name);
            at = t != null ? t.gameObject : Play.Child(at, name);
        }
        foreach (Type c in components) at.AddComponent(c);
        return at;
    }

    // The shop's list that LocalInfo's prefab holds: six packs of coins paid with money, then hearts and power-ups.
    public static ShopItemInfo[] ShopList() => Enumerable.Range(0, 16).Select(i => new ShopItemInfo
        { shopId = i, name = "item" + i, value = 100, productStoreId = i < 6 ? "com.melvifen.jetbee.inapp.00" + i : "" }).ToArray();

    // market_item_tpl: the ware of a flea market's strip that MenuFleaMarket copies for each item of its list.
    public static void MarketItem(GameObject strip)
    {
        GameObject item = Part(strip, "market_item_tpl");
        foreach (string p in new[] { "market_item_text", "info_level_lock/Texto" }) Part(item, p, typeof(TextMesh));
        foreach (string p in new[] { "market_bt_sold", "market_item_icon", "market_bt_purcharse_coin/coins_display_bg_icon" }) Part(item, p);
        foreach (string way in new[] { "coin", "money" })
        {
            Part(item, "market_bt_purcharse_" + way + "/market_purchase_" + way + "_text", typeof(TextMesh));
            Part(item, "market_bt_purcharse_" + way, typeof(BoxCollider), typeof(Button)).transform.localPosition = new Vector3(0f, 0f, -1f);
        }
    }

    public static Texture2D[] Textures(int n) => Enumerable.Range(0, n).Select(i => new Texture2D(8, 8)).ToArray();

    // Notification/NotificationPopup: the window that every message, question and purchase of the game opens.
    public static GameObject NotificationPopup()
    {
        GameObject popup = Resources.Prefab("Notification/NotificationPopup");
        popup.tag = "NotificationPopup";
        foreach (string p in new[] { "box_main/box_bg_center", "box_main/box_bg_r", "box_main/box_bg_l", "box_header/box_header_bg",
            "box_header/box_header_label", "box_header/box_header_r", "box_header/box_header_l", "box_header/box_header_up",
            "box_footer/box_footer_bg", "box_footer/box_footer_r", "box_footer/box_footer_l", "box_footer/box_footer_down" })
            Part(popup, "window/new_notification_box/" + p);
        Part(popup, "window/new_notification_box", typeof(NotificationBoxComposer));
        Part(popup, "window/text", typeof(TextMesh));
        Part(popup, "window/box_image");
        foreach (string template in new[] { "window/bt_tpl", "window/bt_big_tpl" })
        {
            Part(popup, template + "/btn_label");
            Part(popup, template + "/click");
            Play.Button(popup, template, typeof(NotificationPopupButton));
        }
        foreach (string p in new[] { "notification_item_name", "notification_coins_number" })
            Part(popup, "window/notification_market_info/" + p, typeof(TextMesh));
        foreach (string p in new[] { "notification_coins_bg_icon", "MissionReward", "notification_item_icon" })
            Part(popup, "window/notification_market_info/" + p);
        Part(popup, "window/notification_market_button/notification_item_name", typeof(TextMesh));
        Part(popup, "window/notification_market_button/notification_item_icon");
        foreach (string way in new[] { "coin", "money" })
        {
            Part(popup, "window/notification_market_button/market_bt_purcharse_" + way + "/market_purchase_" + way + "_text", typeof(TextMesh));
            Play.Button(popup, "window/notification_market_button/market_bt_purcharse_" + way, typeof(NotificationPopupSelectItem));
        }
        Part(popup, "window/notification_level_info/notification_level_number", typeof(TextMesh));
        Part(popup, "notification_bee_bg");
        Part(popup, "info_bar/text_bar", typeof(TextMesh));
        Part(popup, "fondo");
        var notification = (NotificationPopup)popup.AddComponent(typeof(NotificationPopup));
        Texture2D[] heads = Textures(8);
        notification.tex_head_normal = new NotHeaderTex { main = heads[0], corner = heads[1] };
        notification.tex_head_warn = new NotHeaderTex { main = heads[2], corner = heads[3] };
        notification.tex_head_continue = new NotHeaderTex { main = heads[4], corner = heads[5] };
        notification.tex_head_mision = new NotHeaderTex { main = heads[6], corner = heads[7] };
        notification.tex_buttons_bg = Textures(6);
        notification.inter_elem_dist = 0.2f;
        return popup;
    }

    // Cortinillas/Cortinilla_Fade_Color: the curtain that fades the screen between scenes.
    public static GameObject Curtain()
    {
        GameObject curtain = Resources.Prefab("Cortinillas/Cortinilla_Fade_Color");
        curtain.AddComponent(typeof(MeshRenderer));
        var fade = (Cortinilla_Fade_Color)curtain.AddComponent(typeof(Cortinilla_Fade_Color));
        fade.NormalFadeMaterial = new Material(Shader.Find("NormalFade"));
        fade.BeePanelMaterial = new Material(Shader.Find("BeePanel"));
        return curtain;
    }

    // LoadingScreen: what LocalInfo.loadingScreen puts before the camera while a level or a download loads, with its curtain.
    public static GameObject LoadingScreen()
    {
        Curtain();
        GameObject screen = Resources.Prefab("LoadingScreen");
        Part(screen, "loading/bee_round", typeof(AnimacionSheet)).renderer.material.mainTexture = new Texture2D(8, 8);   // the bee's picture in its material
        Part(screen, "loading/info_bar/text bar", typeof(TextMesh));
        foreach (string cloud in new[] { "back", "middle", "front" }) Part(screen, "loading/bg_cloud_" + cloud);
        var loading = (LoadingScreen)screen.AddComponent(typeof(LoadingScreen));
        loading.agrupacionPantallas = new[] { new GrupoPantalla { gruposPantalla = new TiposPantallas[0], frasesGrupo = new[] { "Loading.", "Almost there.", "Tip 1", "Tip 2", "Tip 3", "Tip 4", "Tip 5", "Tip 6" } } }; // its tips: each fade in takes one, and Update picks one not yet shown
        return screen;
    }

    // PlayerItemsDisplay: the player's coins, hearts and power-ups at the top of the screen.
    public static GameObject PlayerItemsDisplay()
    {
        GameObject display = Resources.Prefab("PlayerItemsDisplay");
        foreach (string p in new[] { "player_coins_display/coins_display_bg", "player_coins_display/coins_display_bg_cap",
            "player_coins_display/coins_display_bg_icon", "player_hearts_display/hearts_display_bg", "player_hearts_display/hearts_display_bg_cap",
            "player_powerups_display/powerups_display_bg", "player_powerups_display/powerups_display_bg_cap",
            "player_powerups_display/powerups_display_bg_icon", "display_number_tpl" })
            Part(display, p);
        Part(display, "player_hearts_display/hearts_display_bg_icon");
        var items = (PlayerItemsDisplay)display.AddComponent(typeof(PlayerItemsDisplay));
        items.digits_mat = Enumerable.Range(0, 12).Select(i => new Material(Shader.Find("Digit"))).ToArray();
        return display;
    }

    // MainMenu/MarketIcons/market_icon_coin_single: one coin of the rain that a purchase or a prize shows.
    public static GameObject Coin()
    {
        GameObject coin = Resources.Prefab("MainMenu/MarketIcons/market_icon_coin_single");
        coin.AddComponent(typeof(MeshRenderer));
        return coin;
    }

    // Player: the bee, as the race and the home load it.
    public static GameObject Player()
    {
        GameObject bee = Resources.Prefab("Player");
        bee.tag = "Player";
        Part(bee, "name_bg/name", typeof(TextMesh));
        bee.AddComponent(typeof(MeshRenderer));
        bee.AddComponent(typeof(Rigidbody));
        ((CapsuleCollider)bee.AddComponent(typeof(CapsuleCollider))).height = 1f; // as tall as the bee that DoStart stands on the grid
        bee.AddComponent(typeof(PowerUpManager));
        var player = (Player)bee.AddComponent(typeof(Player));
        player.bee_info.bee_index = 0; // the player's bee is bee 0 of the race's ranking
        player.player_sounds = new AudioClip[16];
        player.object_sounds = new AudioClip[30];
        player.walk_sounds = new AudioClip[3];
        player.accel = 30f; // the jetpack lifts the bee against gravity (the code's default, 10, barely does)
        return bee;
    }

    // The prefabs that the race camera loads (Camara.DoStart): the bee, its UI, the countdown, the fly button, the flea market, the power-up
    // button and the trails' bundles (BeesAndroid/bee_trails/<trail>_bundle, a text asset holding the bundle's name).
    public static void Race()
    {
        NotificationPopup();
        PlayerItemsDisplay();
        LoadingScreen();
        Player();
        GameObject ui = Resources.Prefab("UI");
        ui.AddComponent(typeof(Puntuacion));
        Part(ui, "Posicion", typeof(Posicion)).GetComponent<Posicion>().posiciones = Textures(8);
        Part(ui, "MenuPause/AutoJet");
        var pause = (MenuPause)Part(ui, "MenuPause/Pause", typeof(MenuPause)).GetComponent<MenuPause>();
        pause.texturaOFF = new Texture2D(8, 8);
        pause.texturaON = new Texture2D(8, 8);
        foreach (string p in new[] { "player_goal_distance/display_number_tpl", "player_blue_flowers", "player_bee_letters" })
            Part(ui, "PlayerLeftDisplay/" + p);
        var left = (PlayerLeftDisplay)Part(ui, "PlayerLeftDisplay", typeof(PlayerLeftDisplay)).GetComponent<PlayerLeftDisplay>();
        left.digits_mat = new Material[10];
        left.blue_flower_text = Textures(4);
        GameObject start = Resources.Prefab("RaceStart");
        Part(start, "StartLine/StartCounter");
        start.AddComponent(typeof(AudioSource));
        ((RaceStart)start.AddComponent(typeof(RaceStart))).countdown_tex = Textures(4);
        GameObject fly = Resources.Prefab("Boton Fly");
        fly.AddComponent(typeof(MeshRenderer));
        fly.AddComponent(typeof(BoxCollider));
        fly.AddComponent(typeof(AudioSource));
        var flyButton = (BotonFly)fly.AddComponent(typeof(BotonFly));
        flyButton.botonFlyOff = flyButton.botonFlyOn = new Texture2D(8, 8);
        GameObject market = Resources.Prefab("FleaMarketExpress");
        MarketItem(Part(market, "market_items_strip", typeof(BoxCollider), typeof(MenuScrollStrip)));
        Part(market, "market_category_strip");
        ((MenuFleaMarket)market.AddComponent(typeof(MenuFleaMarket))).marketType = MarketType.ExpressMarket;
        GameObject powerUp = Resources.Prefab("PowerUps/PowerUpButton");
        powerUp.AddComponent(typeof(MeshRenderer));
        powerUp.AddComponent(typeof(BoxCollider));
        Part(powerUp, "Touch");
        ((PowerUpButton)powerUp.AddComponent(typeof(PowerUpButton))).powerUpsText = Textures(16);
        foreach (string trail in new[] { "trail_basic_fire", "trail_basic_smoke", "trail_basic_turbo" })
        {
            Resources.Give("BeesAndroid/bee_trails/" + trail + "_bundle", new TextAsset(trail));
            AssetBundle.Give(trail, trail, Resources.Prefab(trail));
        }
    }
}
