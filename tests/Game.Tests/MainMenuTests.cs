using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu: its menus, the cup chosen and unlocked, the race downloaded and started, the bee's profile.
public class MainMenuTests : IDisposable
{
    LocalInfo info;
    GameObject menu;
    MainMenu mainMenu;

    /// <summary>
    /// Tests share static engine state. Each Dispose puts back the input arrays, the Weibo default
    /// that one test turns off, and an 800x480 screen, so no test sees what the last one left.
    /// </summary>
    public void Dispose()
    {
        Input.touches = new Touch[0];
        Input.mouseButton = new bool[3];
        Input.mouseButtonDown = new bool[3];
        FacebookUnityPlugin.use_weibo = true;
        Screen.width = 800; Screen.height = 480;
    }

    /// <summary>
    /// Each call builds a whole new scene. With an empty serverUrl there is no server to fetch
    /// from.
    /// </summary>
    void Open(string serverUrl = "")
    {
        info = FirstScene(serverUrl);
        menu = GameObject.Find("Menu Principal");
        mainMenu = (MainMenu)menu.GetComponent(typeof(MainMenu));
    }

    // The first scene as Program.Open makes it, with the children of "Menu Principal" that the scene holds,
    // and the prefabs that every menu loads: the loading screen with its curtain, the popup, the coin.
    internal static LocalInfo FirstScene(string serverUrl = "")
    {
        // Reset comes first so that the objects found by name below belong to this scene, not to
        // an earlier test.
        Engine.Reset();
        // Every scene gets a fresh data folder, set before Program.Open runs, so files saved by an
        // earlier test are not there.
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Play.NewFolder());
        LocalInfo info = Program.Open(serverUrl);
        info.jetbee_cups = Cups();
        info.current_cup = Enumerable.Range(0, 6).Select(_ => new BeeCupInfo()).ToArray();
        // The prefabs are given before the engine runs, since the menus load them as they open.
        Prefabs.LoadingScreen();
        Prefabs.NotificationPopup();
        Prefabs.Coin();
        Prefabs.PlayerItemsDisplay();
        GameSplash();
        Scene(GameObject.Find("Menu Principal"));
        // Runs the scene's start-up so the menu has settled before a test acts on it.
        Engine.Run(100);
        return info;
    }

    // The menu level's scene: its camera and the children of "Menu Principal" that the menu finds.
    internal static MainMenu Scene(GameObject menu)
    {
        var cam = new GameObject("MenuCamera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.AddComponent(typeof(CamaraMenu));
        var mainMenu = (MainMenu)menu.GetComponent(typeof(MainMenu));
        mainMenu.header_label_tex = new Texture2D[12];
        Play.Child(menu, "bg_main");
        Play.Child(menu, "mainmenu_mutantsplash");
        GameObject header = Play.Child(menu, "mainmenu_header");
        Play.Child(header, "mainmenu_header_label");
        Play.Child(header, "bt_home", typeof(Button));
        Play.Button(header, "bt_back", typeof(MainMenuBack));
        foreach (string name in new[] { "mainmenu_infopanel", "mainmenu_marquee", "mainmenu_modeselect" })
            Play.Child(menu, name);
        return mainMenu;
    }

    // MainMenu/mainmenu_gamesplash: the title screen that the menu opens on, with its sign-in box.
    static void GameSplash()
    {
        GameObject splash = Resources.Prefab("MainMenu/mainmenu_gamesplash");
        foreach (string bt in new[] { "mm_startscreen_FB_bt", "mm_startscreen_weibo_bt" })
            Play.Button(splash, "mm_startscreen_FB/" + bt, typeof(MainMenuFacebookLogin));
    }

    // The cups that the scene's LocalInfo holds: the tutorial and a cup of four races that costs coins.
    internal static Cup[] Cups()
    {
        // level_block gets one entry per race, so it is as long as races.
        Cup Make(string name, int coins, params string[] levels) => new Cup
        {
            cup_name = name, coin_block = coins, level_block = new int[levels.Length], cup_content_dl = "",
            races = levels.Select(l => new Race { race_name = l, level_name = l, best_friend_id = "", missions = new MissionClass[0] }).ToArray()
        };
        // Cup 1 is index 1 of this array. A strip's last_selected of 1 picks it, and its unlock
        // shows as bit 2 (1 << 1) of unlocked_cups.
        return new[] { Make("Tutorial", 0, "Nivel-Tutorial"), Make("Cup 1", 500, "Nivel-1-1", "Nivel-1-2", "Nivel-1-3", "Nivel-1-4") };
    }

    [Fact]
    public void The_back_button_leaves_the_cup_menu_for_the_mode_menu()
    {
        Open();
        GameObject cups = Play.Child(menu, "mainmenu_sp_cupselect");
        // GoToMenu is a coroutine, so frames must run to finish the switch before the asserts.
        mainMenu.StartCoroutine(mainMenu.GoToMenu("SingleCupSelect"));
        Engine.Run(5);
        Assert.Equal("SingleCupSelect", mainMenu.GetCurrentMenu());
        Assert.True(cups.activeInHierarchy);
        Assert.False(menu.transform.Find("mainmenu_modeselect").gameObject.activeInHierarchy);

        // The back button switches menus at once: the asserts follow with no frames run.
        Play.Press(GameObject.Find("mainmenu_header/bt_back"));
        Assert.Equal("ModeSelect", mainMenu.GetCurrentMenu());
        Assert.True(menu.transform.Find("mainmenu_modeselect").gameObject.activeInHierarchy);
        Assert.False(cups.activeInHierarchy);
    }

    // The cup menu as the scene holds it: the cup and difficulty strips and its accept button.
    GameObject CupMenu(Type buttonCallback)
    {
        GameObject cups = Play.Child(menu, "mainmenu_sp_cupselect");
        Play.Child(cups, "mainmenu_cup_strip", typeof(BoxCollider), typeof(MenuScrollStrip));
        Play.Child(cups, "mainmenu_difficult_strip", typeof(BoxCollider), typeof(MenuScrollStrip));
        // buttonCallback decides what accept does: MainMenuGoStartRace goes on to the race,
        // MainMenuUnlockCup buys the cup.
        Play.Button(cups, "bt_accept", buttonCallback);
        Play.Child(cups, "FondoMenuInfinito");
        cups.AddComponent(typeof(MainMenuCupSelect));
        mainMenu.StartCoroutine(mainMenu.GoToMenu("SingleCupSelect"));
        Engine.Run(5);
        return cups;
    }

    static MenuScrollStrip Strip(string name)
    {
        return (MenuScrollStrip)GameObject.Find(name).GetComponent(typeof(MenuScrollStrip));
    }

    // MainMenu/mainmenu_sp_startrace: the race menu that GoToMenu("StartRace") makes, with the race's records
    // and marquee and the start button; it holds the heart shop (FleaMarketExpress, not opened while there are hearts).
    internal static void StartRaceMenu()
    {
        Resources.Prefab("FleaMarketExpress");
        GameObject race = Resources.Prefab("MainMenu/mainmenu_sp_startrace");
        foreach (string p in new[] { "bg_startrace", "PlayerItemsDisplay", "bt_mission", "bt_mission_done", "mainmenu_start_rank_strip",
            "info_bar", "coste_coins", "mainmenu_startrace_icon", "mainmenu_startrace_star", "mainmenu_ready_bg/FacebookRecords/me_tab/me_img", "mainmenu_ready_bg/FacebookRecords/friend_tab/friend_img" })
            Prefabs.Part(race, p);
        foreach (string p in new[] { "mainmenu_startrace_rank_label", "mainmenu_startrace_record_label", "mainmenu_starttrace_marquee/mainmenu_marquee_text", "info_bar/Waiting for more bees...",
            "mainmenu_ready_bg/FacebookRecords/me_tab/me_record_time", "mainmenu_ready_bg/FacebookRecords/me_tab/me_pos_lbl",
            "mainmenu_ready_bg/FacebookRecords/friend_tab/friend_record_time", "mainmenu_ready_bg/FacebookRecords/friend_tab/friend_pos_lbl" })
            Prefabs.Part(race, p, typeof(TextMesh));
        Prefabs.Part(race, "mainmenu_ready_bg/FacebookRecords", typeof(MenuRaceInfoRecords));
        Prefabs.Part(race, "mainmenu_starttrace_marquee", typeof(MainMenuMarquee));
        Play.Button(race, "bt_start", typeof(MainMenuStart));
        race.AddComponent(typeof(MainMenuStartRace));
    }

    [Fact]
    public void A_cup_chosen_has_its_races_downloaded_and_start_loads_the_first_from_its_bundle_and_counts_down()
    {
        // The cup's levels are left out of the build: the download server holds their bundles.
        string data = Play.NewFolder();
        Open(Play.Server(data));
        StartRaceMenu();
        info.url_download_server = info.url; // as the server's login answer names it (URLDownloadServer)
        // The server's layout is
        // asset_bundles_android/<folder_version>/levels/Streamed-<level>.unity3d.
        string levels = Path.Combine(data, "asset_bundles_android", info.folder_version, "levels");
        Directory.CreateDirectory(levels);
        for (int race = 1; race <= 4; race++)
        {
            // Listed as not in the build, each level can only be loaded from its bundle.
            Application.levelsNotInBuild.Add("Nivel-1-" + race);
            // Each bundle file holds its level's name, so every copy saved on the device can be
            // matched to its race.
            File.WriteAllText(Path.Combine(levels, "Streamed-Nivel-1-" + race + ".unity3d"), "Nivel-1-" + race);
        }
        CupMenu(typeof(MainMenuGoStartRace));
        // Cup 1 at difficulty 2. Both are kept on the user as the last chosen.
        Strip("mainmenu_cup_strip").last_selected = 1;
        Strip("mainmenu_difficult_strip").last_selected = 2;
        Play.Press(GameObject.Find("mainmenu_sp_cupselect/bt_accept"));
        // RunUntil gives false when the condition never comes true, which fails the test. It also
        // waits for the loading screen to go.
        Assert.True(Play.RunUntil(() => mainMenu.GetCurrentMenu() == "StartRace" && !GameObject.Find("LoadingScreen")));
        Assert.Equal(1, info.usuario.last_cup_selected);
        Assert.Equal(2, info.usuario.last_difficult_selected);
        // Downloads land under persistentDataPath/asset_bundles/Niveles/<folder_version>/, with
        // one file for each race from 1 to 4.
        string saved = Application.persistentDataPath + "/asset_bundles/Niveles/" + info.folder_version + "/Streamed-Nivel-1-";
        Assert.All(Enumerable.Range(1, 4), race => Assert.Equal("Nivel-1-" + race, File.ReadAllText(saved + race + ".unity3d")));

        // Start takes a heart and loads the first race's level; its content comes with it, and the race counts down.
        info.heart_inc_interval = 1800; // a heart back every half hour, as the scene's LocalInfo says
        // Three hearts of five: Start takes one, leaving the 2 asserted below.
        info.usuario.maxHearts = 5;
        info.usuario.hearts = 3;
        RaceTests.Bundle(info);
        Play.Press(GameObject.Find("bt_start"));
        Assert.Equal(2, info.usuario.hearts);
        Assert.True(Play.RunUntil(() => Application.loadedLevelName == "Nivel-1-1"));
        // Loading the race level takes the menu out of the scene.
        Assert.Null(GameObject.Find("Menu Principal"));
        RaceTests.Content();
        Assert.True(RaceTests.Started().GetRaceStartTime() > 0f);
    }

    [Fact]
    public void A_cup_is_paid_for_with_enough_coins_and_refused_without()
    {
        // 499 and 500 straddle the cup's price of 500. One coin short is refused, and the exact
        // price leaves 0.
        foreach (int coins in new[] { 499, 500 })
        {
            // A new scene each pass keeps the first pass's refusal out of the second.
            Open();
            CupMenu(typeof(MainMenuUnlockCup));
            Strip("mainmenu_cup_strip").last_selected = 1;
            info.usuario.coins = coins;
            // The coin packs of the shop that the LocalInfo prefab lists.
            info.shop_item_list = Enumerable.Range(1, 6).Select(i => new ShopItemInfo { shopId = i, name = "Beechips", value = 1000 * i }).ToArray();
            // With 499 coins the press must bring up the popup for more coins and leave the cup
            // locked.
            Play.Press(GameObject.Find("mainmenu_sp_cupselect/bt_accept"));
            if (coins < 500)
            {
                Assert.NotNull(GameObject.Find("MoreCoinsNotificationPopup"));
                Assert.Equal(0, info.usuario.unlocked_cups & 2);
                continue;
            }
            // Bit 2 of unlocked_cups is cup index 1. The unlock is waited for over frames.
            Assert.True(Play.RunUntil(() => (info.usuario.unlocked_cups & 2) != 0));
            Assert.Equal(0, info.usuario.coins);
            // The spent coins are written to JB_User.json as well, not only held in memory.
            Assert.Contains("\"coins\":0,", File.ReadAllText(Path.Combine(Application.persistentDataPath, "JB_User.json")));
        }
    }

    // MainMenu/mainmenu_beeprofile: the bee's profile that GoToMenu("BeeProfile") makes: its main window with the bee
    // and the button to change country, and the country window with its strip, filled from a template item.
    static void BeeProfile()
    {
        GameObject profile = Resources.Prefab("MainMenu/mainmenu_beeprofile");
        const string up = "profile_main_img/profile_bg_up/", country = "profile_country_select_img/", custom = "profile_beecustom_select_img/",
            item = country + "country_flags_strip/country_item_tpl/", chosen = country + "country_active_bg/country_item_bg/";
        foreach (string p in new[] { "mainmenu_beeprofile_bg", "profile_main_img/profile_bg_down/profile_bg_faceebook_check/profile_facebook_but_back/profile_facebook_but_dot",
            "profile_main_img/bt_editbeecustom", "profile_main_img/profile_global_star", up + "profile_bg_bee_country/profile_player_flag",
            country + "profile_country_select_bg", country + "country_continent_strip", chosen + "country_flag_selected", item + "country_item_flag",
            item + "country_item_bt/country_item_bt_text", custom + "profile_beecustom_select_bg", custom + "beecustom_active_bg", custom + "beecustom_category_strip" })
            Prefabs.Part(profile, p);
        foreach (string p in new[] { up + "profile_bg_bee_name/profile_beename_txt", up + "profile_bg_achievements/profile_achievements_txt",
            up + "profile_bg_id/profile_id_txt", chosen + "country_name_select_txt", item + "country_item_text" })
            Prefabs.Part(profile, p, typeof(TextMesh));
        Prefabs.Part(profile, "profile_main_img/bee_flying", typeof(AnimacionSheet));
        Prefabs.Part(profile, country + "country_flags_strip", typeof(BoxCollider), typeof(MenuScrollStrip));
        Play.Button(profile, item + "country_item_bt", typeof(MenuProfileStripSelection));
        foreach (string bt in new[] { up + "profile_bg_bee_country/bt_editcountry", country + "bt_acceptcountry" })
            Play.Button(profile, bt, typeof(MenuBeeProfileButtons));
        var bee = (MainMenuBeeProfile)profile.AddComponent(typeof(MainMenuBeeProfile));
        bee.imgA = new Texture2D(8, 8);
        bee.imgB = new Texture2D(8, 8);
    }

    [Fact]
    public void The_country_chosen_on_the_profiles_strip_is_the_players()
    {
        // The Facebook edition: with Weibo (the Android plug-in's default) the profile's Start throws where its first
        // OnEnable destroyed the Facebook box, and the profile never fills.
        FacebookUnityPlugin.use_weibo = false;
        // Dispose sets use_weibo back to true for the tests that follow.
        Open(Play.Server(Play.NewFolder()));
        BeeProfile();
        // The player's trail ships in the build: its bundle holds the trail's effect.
        Resources.Give("BeesAndroid/bee_trails/trail_basic_fire_bundle", new TextAsset("trail_basic_fire"));
        AssetBundle.Give("trail_basic_fire", "trail_basic_fire", Resources.Prefab("trail_basic_fire"));
        // Country ids are 0 and 1. The strip item with presh_item "1" is the United States, and 1
        // is the codCountry asserted at the end.
        info.paises.lista_paises = new[] // the countries that the LocalInfo prefab holds
        {
            new PaisInfo { id = 0, imgFile = "Spain", nom3char = "ESP", nomPais = "Spain" },
            new PaisInfo { id = 1, imgFile = "United States", nom3char = "USA", nomPais = "United States", continente = 1 },
        };
        // The player's card on the mode menu's info panel opens the profile.
        GameObject button = Play.Button(menu.transform.Find("mainmenu_infopanel").gameObject, "bt_profile", typeof(MainMenuGoBeeProfile));
        mainMenu.StartCoroutine(mainMenu.GoToMenu("ModeSelect"));
        // The profile button is pressed only once the scene has found its internet connection.
        Assert.True(Play.RunUntil(() => info.there_is_internet));

        // The bees of the shop are not on the device: the profile asks first whether to bring them (no, thanks).
        Play.Press(button);
        GameObject popup = GameObject.Find("ConfirmDownloadNotificationPopup");
        // Button 1 of the popup is the refusal, so the profile opens without the shop's bees.
        Play.Press(((Component)popup.GetComponentsInChildren(typeof(NotificationPopupButton))[1]).gameObject);
        Assert.True(Play.RunUntil(() => mainMenu.GetCurrentMenu() == "BeeProfile" && !GameObject.Find("LoadingScreen")));

        Play.Press(GameObject.Find("bt_editcountry"));
        // Clones of the template item show that the strip has filled.
        Assert.True(Play.RunUntil(() => GameObject.Find("country_flags_strip/country_item_tpl(Clone)") && !GameObject.Find("LoadingScreen")));
        // Single fails the test if the United States appears on the strip no times or more than
        // once.
        GameObject us = UnityEngine.Object.FindObjectsOfType(typeof(MenuProfileStripSelection)).Cast<MenuProfileStripSelection>()
            .Single(s => s.presh_item == "1").gameObject;
        Play.Press(us);
        // Pressing an item only shows the country. The player's own country changes on accept.
        Assert.Equal("United States", GameObject.Find("country_name_select_txt").GetComponent<TextMesh>().text);
        Play.Press(GameObject.Find("bt_acceptcountry"));
        Assert.Equal(1, info.usuario.codCountry);
    }

    [Fact]
    public void The_bee_chosen_on_the_bee_menu_is_the_players_if_the_device_has_it()
    {
        // One bee is on the device and one is not: bee_punk is kept, and bee_ninja falls back to
        // bee_original.
        foreach (string bee in new[] { "bee_punk", "bee_ninja" })
        {
            Open();
            // bee_punk was downloaded before; bee_ninja was not, and there is no server to fetch it from.
            string bodies = Application.persistentDataPath + "/asset_bundles/bodies/" + info.folder_version + "/";
            System.IO.Directory.CreateDirectory(bodies);
            // An empty file stands for a body downloaded before.
            System.IO.File.WriteAllText(bodies + "bee_punk_bundle.unity3d", "");
            Play.Child(menu, "mainmenu_sp_cupselect");
            GameObject beeMenu = Play.Child(menu, "mainmenu_beeselect", typeof(MainMenuBeeSelect));
            Play.Button(beeMenu, "bt_accept_beeselection", typeof(MainMenuSinglePlayer));
            // (GoToMenu("BeeSelection") makes the bee menu anew from its prefab: here it stands as the scene holds it.)
            ((MainMenuBeeSelect)beeMenu.GetComponent(typeof(MainMenuBeeSelect))).current_selected_bee = bee;
            Play.Press(GameObject.Find("mainmenu_beeselect/bt_accept_beeselection"));
            Assert.Equal(bee == "bee_punk" ? "bee_punk" : "bee_original", info.usuario.custom_body);
        }
    }
}
