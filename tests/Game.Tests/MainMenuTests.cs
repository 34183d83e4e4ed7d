using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu: its menus, the cup chosen and unlocked, the race started, the bee.
public class MainMenuTests : IDisposable
{
    LocalInfo info;
    GameObject menu;
    MainMenu mainMenu;

    public void Dispose()
    {
        Input.touches = new Touch[0];
        Input.mouseButton = new bool[3];
        Input.mouseButtonDown = new bool[3];
    }

    // The first scene as Program.Open makes it, with the children of "Menu Principal" that the scene holds.
    void Open(string serverUrl = "")
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Play.NewFolder());
        info = Program.Open(serverUrl);
        info.sonidos_menu = Sounds();
        info.jetbee_cups = Cups();
        info.current_cup = Enumerable.Range(0, 6).Select(_ => new BeeCupInfo()).ToArray();
        var cam = new GameObject("MenuCamera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.AddComponent(typeof(CamaraMenu));
        menu = GameObject.Find("Menu Principal");
        mainMenu = (MainMenu)menu.GetComponent(typeof(MainMenu));
        mainMenu.header_label_tex = new Texture2D[12];
        Play.Child(menu, "bg_main");
        Play.Child(menu, "mainmenu_mutantsplash");
        GameObject header = Play.Child(menu, "mainmenu_header");
        Play.Child(header, "mainmenu_header_label");
        Play.Child(header, "bt_home", typeof(Button));
        Play.Child(header, "bt_back", typeof(Button), typeof(MainMenuBack)).GetComponent<Button>().accion = "MainMenuBack";
        foreach (string name in new[] { "mainmenu_infopanel", "mainmenu_marquee", "mainmenu_modeselect" })
            Play.Child(menu, name);
        Engine.Run(100);
    }

    // The menu sounds that the scene's LocalInfo holds.
    internal static AudioClip[] Sounds()
    {
        var clips = new AudioClip[30];
        for (int i = 0; i < clips.Length; i++) clips[i] = (AudioClip)Resources.Load("sound" + i, typeof(AudioClip));
        return clips;
    }

    // The cups that the scene's LocalInfo holds: the tutorial and a cup of four races that costs coins.
    internal static Cup[] Cups()
    {
        Cup Make(string name, int coins, params string[] levels) => new Cup
        {
            cup_name = name, coin_block = coins, level_block = new int[levels.Length],
            races = levels.Select(l => new Race { race_name = l, level_name = l, missions = new MissionClass[0] }).ToArray()
        };
        return new[] { Make("Tutorial", 0, "Nivel-Tutorial"), Make("Cup 1", 500, "Nivel-1-1", "Nivel-1-2", "Nivel-1-3", "Nivel-1-4") };
    }

    [Fact]
    public void The_back_button_leaves_the_cup_menu_for_the_mode_menu()
    {
        Open();
        GameObject cups = Play.Child(menu, "mainmenu_sp_cupselect");
        mainMenu.StartCoroutine(mainMenu.GoToMenu("SingleCupSelect"));
        Engine.Run(5);
        Assert.Equal("SingleCupSelect", mainMenu.GetCurrentMenu());
        Assert.True(cups.activeInHierarchy);
        Assert.False(menu.transform.Find("mainmenu_modeselect").gameObject.activeInHierarchy);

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
        Play.Child(cups, "bt_accept", typeof(Button), buttonCallback).GetComponent<Button>().accion = buttonCallback.Name;
        mainMenu.StartCoroutine(mainMenu.GoToMenu("SingleCupSelect"));
        Engine.Run(5);
        return cups;
    }

    static MenuScrollStrip Strip(string name)
    {
        return (MenuScrollStrip)GameObject.Find(name).GetComponent(typeof(MenuScrollStrip));
    }

    [Fact]
    public void A_chosen_cup_sets_the_race_and_start_asks_for_its_level()
    {
        Open();
        CupMenu(typeof(MainMenuGoStartRace));
        Play.Press(GameObject.Find("mainmenu_sp_cupselect/bt_accept"));
        Assert.Equal("Nivel-Tutorial", info.level_should_load); // the first cup is the tutorial, not yet run
        Assert.Equal(TiposPantallas.GamePlay, info.getDestiniLoad());

        info.level_should_load = string.Empty;
        Strip("mainmenu_cup_strip").last_selected = 1;
        Strip("mainmenu_difficult_strip").last_selected = 2;
        Play.Press(GameObject.Find("mainmenu_sp_cupselect/bt_accept"));
        Assert.Equal(1, info.usuario.last_cup_selected);
        Assert.Equal(2, info.usuario.last_difficult_selected);
        Assert.Equal(0, info.usuario.last_race_selected);
        Assert.Equal(string.Empty, info.level_should_load);

        GameObject race = Play.Child(menu, "mainmenu_sp_startrace");
        Play.Child(race, "bt_start", typeof(Button), typeof(MainMenuStart)).GetComponent<Button>().accion = "MainMenuStart";
        info.heart_inc_interval = 1800; // a heart back every half hour, as the scene's LocalInfo says
        info.usuario.maxHearts = 5;
        info.usuario.hearts = 3;
        Play.Press(GameObject.Find("bt_start"));
        Assert.Equal("Nivel-1-1", info.level_should_load);
        Assert.Equal(2, info.usuario.hearts);
    }

    [Fact]
    public void A_cup_is_paid_for_with_enough_coins_and_refused_without()
    {
        foreach (int coins in new[] { 499, 500 })
        {
            Open();
            CupMenu(typeof(MainMenuUnlockCup));
            Strip("mainmenu_cup_strip").last_selected = 1;
            info.usuario.coins = coins;
            Play.Press(GameObject.Find("mainmenu_sp_cupselect/bt_accept"));
            // With the cup's 500 coins the payment's coin animation runs (the cup is unlocked when it ends).
            Assert.Equal(coins >= 500, info.IsDoingCoinAnim());
            Assert.Equal(0, info.usuario.unlocked_cups & 2);
        }
    }

    [Fact]
    public void The_bee_chosen_on_the_bee_menu_is_the_players_if_the_device_has_it()
    {
        foreach (string bee in new[] { "bee_punk", "bee_ninja" })
        {
            Open();
            // bee_punk was downloaded before; bee_ninja was not, and there is no server to fetch it from.
            string bodies = Application.persistentDataPath + "/asset_bundles/bodies/" + info.folder_version + "/";
            System.IO.Directory.CreateDirectory(bodies);
            System.IO.File.WriteAllText(bodies + "bee_punk_bundle.unity3d", "");
            Play.Child(menu, "mainmenu_sp_cupselect");
            GameObject beeMenu = Play.Child(menu, "mainmenu_beeselect", typeof(MainMenuBeeSelect));
            Play.Child(beeMenu, "bt_accept_beeselection", typeof(Button), typeof(MainMenuSinglePlayer)).GetComponent<Button>().accion = "MainMenuSinglePlayer";
            // (GoToMenu("BeeSelection") makes the bee menu anew from its prefab: here it stands as the scene holds it.)
            ((MainMenuBeeSelect)beeMenu.GetComponent(typeof(MainMenuBeeSelect))).current_selected_bee = bee;
            Play.Press(GameObject.Find("mainmenu_beeselect/bt_accept_beeselection"));
            Assert.Equal(bee == "bee_punk" ? "bee_punk" : "bee_original", info.usuario.custom_body);
            Assert.Equal("SingleCupSelect", mainMenu.GetCurrentMenu());
        }
    }
}
