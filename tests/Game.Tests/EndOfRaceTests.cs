using System;
using UnityEngine;
using Xunit;

// The end of a race and of a cup: the ranking's points, the records kept, the continue button that ends
// the cup, the coin and heart counters, and the mission evaluated at the end (none in infinite mode).
public class EndOfRaceTests : IDisposable
{
    // The points that RaceRanking gives by place in a single-player race.
    static readonly int[] RacePoints = { 15, 12, 10, 8, 6, 4, 2, 0 };

    public void Dispose()
    {
        Screen.width = 800; Screen.height = 480;
        Input.touches = new Touch[0];
        Input.mouseButton = new bool[3];
        Input.mouseButtonDown = new bool[3];
    }

    // What the LocalInfo prefab holds: its menu sounds, a tutorial cup and a cup of two races, the 8 bees of the cup in course.
    static LocalInfo StartWithCups()
    {
        LocalInfo info = Play.Start();
        info.jetbee_cups = new[] { NewCup(1), NewCup(2) };
        info.sonidos_menu = new AudioClip[20];
        for (int i = 0; i < 20; i++) info.sonidos_menu[i] = (AudioClip)Resources.Load("sound" + i, typeof(AudioClip));
        info.current_cup = new BeeCupInfo[8];
        for (int i = 0; i < 8; i++) info.current_cup[i] = new BeeCupInfo();
        info.usuario.idUser = 77;
        info.usuario.name = "Maya";
        info.usuario.last_cup_selected = 1;
        info.usuario.last_race_selected = 0;
        info.usuario.last_difficult_selected = 0;
        info.StartNewCup();
        return info;
    }

    static Cup NewCup(int races)
    {
        var cup = new Cup { cup_name = "Cup", races = new Race[races], level_block = new int[0], best_friend_id = "" };
        for (int r = 0; r < races; r++)
            cup.races[r] = new Race { race_name = "Race" + r, best_friend_id = "", missions = new MissionClass[0] };
        return cup;
    }

    // A race's ranking as the camera hands it on (bee 0 is the player), in the order the bees arrived.
    static BeeInfo[] Ranking(LocalInfo info, params int[] arrivalOrder)
    {
        var ranking = new BeeInfo[arrivalOrder.Length];
        for (int place = 0; place < arrivalOrder.Length; place++)
        {
            int bee = arrivalOrder[place];
            ranking[place] = new BeeInfo
            {
                bee_index = bee,
                bee_name = bee == 0 ? info.usuario.name : "Bee" + bee,
                user_id = bee == 0 ? info.usuario.idUser : 0,
                race_points = RacePoints[place],
                race_position = place + 1,
                race_time = 60f + place,
            };
        }
        return ranking;
    }

    [Fact]
    public void The_ranking_screen_shows_the_race_and_adds_its_points_to_the_cup()
    {
        LocalInfo info = StartWithCups();
        // The race scene: the camera, the player, two rivals, the start grid, the goal.
        Screen.width = 480; Screen.height = 800;
        new GameObject("Zonas");
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource), typeof(ItemsImportantes)) { tag = "MainCamera" };
        var player = new GameObject("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(PowerUpManager), typeof(Player)) { tag = "Player" };
        player.GetComponent<Player>().player_sounds = new AudioClip[10];
        player.GetComponent<Player>().object_sounds = new AudioClip[30];
        player.GetComponent<Player>().bee_info.bee_index = 0; // as the Player prefab holds it
        new GameObject("Goal", typeof(BoxCollider)).transform.position = new Vector3(0f, 40f, 0f);
        new GameObject("Parrilla");
        new GameObject("Boton Fly");
        var rivales = new GameObject("Rivales");
        var rivals = new IAEnemiga[2];
        for (int i = 0; i < 2; i++)
        {
            var rival = new GameObject("Rival" + i, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(PowerUpManager), typeof(IAEnemiga)) { tag = "Rival" };
            rival.transform.parent = rivales.transform;
            rivals[i] = rival.GetComponent<IAEnemiga>();
            rivals[i].bee_info.bee_index = i + 1;
            rivals[i].bee_info.bee_name = "Bee" + (i + 1);
        }
        cam.AddComponent(typeof(Camara));
        Engine.Run(5);
        Screen.width = 800; Screen.height = 480;
        // The race is over: Bee1 first, the player second, Bee2 third.
        rivals[0].bee_info.race_time = 60f; rivals[0].bee_info.race_position = 1;
        player.GetComponent<Player>().bee_info.race_time = 61f; player.GetComponent<Player>().bee_info.race_position = 2;
        rivals[1].bee_info.race_time = 62f; rivals[1].bee_info.race_position = 3;

        // The ranking screen and its tab prefab, as the race scene holds them.
        var header = new GameObject("header_label", typeof(MeshRenderer));
        header.renderer.material.mainTexture = Textures("race_ranking", 1)[0];
        header.AddComponent(typeof(Localization));
        var tab = new GameObject("tab", typeof(MeshRenderer));
        foreach (string name in new[] { "player_txt_name", "player_txt_bonus", "player_txt_points" })
            Child(tab, name, typeof(MeshRenderer), typeof(TextMesh));
        tab.transform.Find("player_txt_points").gameObject.AddComponent(typeof(ImagenLatiendo));
        foreach (string name in new[] { "player_background", "feedback", "player_pos", "player_img", "player_out" })
            Child(tab, name, typeof(MeshRenderer));
        Child(Child(tab, "player_coins"), "txt_coin", typeof(TextMesh));
        tab.SetActive(false);
        var screen = new GameObject("RankingRace");
        Child(screen, "bt_continue", typeof(MeshRenderer));
        Child(screen, "exit_bar");
        var ranking = (RaceRanking)screen.AddComponent(typeof(RaceRanking));
        ranking.tab_single_player = tab;
        ranking.tex_cup_ranking = (Texture2D)Resources.Load("cup_ranking", typeof(Texture2D));
        ranking.tab_textures_single = Textures("tab", 2);
        ranking.feedback_textures_single = Textures("feedback", 2);
        ranking.pos_textures = Textures("pos", 8);
        ranking.bee_textures = Textures("bee", 8);
        Engine.Run(600);

        Assert.Equal(new[] { 1, 0, 2 }, Array.ConvertAll(ranking.bee_ranking, b => b.bee_index));
        Assert.Equal(1, info.current_cup[0].id);
        Assert.Equal(15, info.current_cup[0].points);
        Assert.True(info.current_cup[1].bIsLocal);
        Assert.Equal(12, info.current_cup[1].points);
        Assert.Equal(10, info.current_cup[2].points);
        Transform mine = screen.transform.Find("0");
        Assert.Equal(info.usuario.name, ((TextMesh)mine.Find("player_txt_name").GetComponent(typeof(TextMesh))).text);
        Assert.Equal("+12", ((TextMesh)mine.Find("player_txt_bonus").GetComponent(typeof(TextMesh))).text);
        Assert.Equal("12pts", ((TextMesh)mine.Find("player_txt_points").GetComponent(typeof(TextMesh))).text);
        Assert.Same(ranking.pos_textures[1], mine.Find("player_pos").renderer.material.mainTexture);
        Assert.True(screen.transform.Find("bt_continue").gameObject.activeSelf);
        Assert.StartsWith("cup_ranking", header.renderer.material.mainTexture.name); // the cup's ranking follows the race's
    }

    [Fact]
    public void Two_races_of_a_cup_add_up_the_points_and_the_last_one_keeps_the_cup_record_only_when_beaten()
    {
        LocalInfo info = StartWithCups();

        info.UpdateCurrentCup(Ranking(info, 1, 0, 2, 3, 4, 5, 6, 7));
        Assert.Equal(1, info.current_cup[0].id);
        Assert.Equal(15, info.current_cup[0].points);
        Assert.True(info.current_cup[1].bIsLocal);
        Assert.Equal(12, info.GetCurrentPlayerScore());
        Assert.Equal(0, info.jetbee_cups[1].best_score);

        info.usuario.last_race_selected = 1;
        info.UpdateCurrentCup(Ranking(info, 0, 2, 1, 3, 4, 5, 6, 7));
        Assert.Equal(0, info.GetCurrentPlayerRank());
        Assert.Equal(27, info.GetCurrentPlayerScore());
        Assert.Equal(25, info.current_cup[1].points);
        Assert.StartsWith("0|Maya|27:1|Bee1|25:", info.usuario.last_partial_cup_result);
        Assert.Equal(3, info.usuario.newCupRecord);
        Assert.Equal(3, info.jetbee_cups[1].best_pos);
        Assert.Equal(27, info.jetbee_cups[1].best_score);

        // The same cup again, last in both races: the record is not beaten and stays.
        info.StartNewCup();
        info.usuario.last_race_selected = 0;
        info.UpdateCurrentCup(Ranking(info, 1, 2, 3, 4, 5, 6, 7, 0));
        info.usuario.last_race_selected = 1;
        info.UpdateCurrentCup(Ranking(info, 1, 2, 3, 4, 5, 6, 7, 0));
        Assert.Equal(7, info.GetCurrentPlayerRank());
        Assert.Equal(0, info.usuario.newCupRecord);
        Assert.Equal(3, info.jetbee_cups[1].best_pos);
        Assert.Equal(27, info.jetbee_cups[1].best_score);
    }

    [Fact]
    public void A_race_time_record_is_kept_only_when_beaten_and_shown_by_the_race_records_tab()
    {
        LocalInfo info = StartWithCups();

        info.UpdateCurrentRace(Ranking(info, 0, 1, 2, 3, 4, 5, 6, 7));
        Assert.Equal(60f, info.jetbee_cups[1].races[0].best_time);
        Assert.Equal(3, info.jetbee_cups[1].races[0].best_pos);
        Assert.True(info.usuario.newRaceVictory);

        info.UpdateCurrentRace(Ranking(info, 1, 2, 0, 3, 4, 5, 6, 7)); // 62 s, third: neither beaten
        Assert.Equal(60f, info.jetbee_cups[1].races[0].best_time);
        Assert.Equal(3, info.jetbee_cups[1].races[0].best_pos);

        BeeInfo[] faster = Ranking(info, 0, 1, 2, 3, 4, 5, 6, 7);
        faster[0].race_time = 58.25f;
        info.UpdateCurrentRace(faster);
        Assert.Equal(58.25f, info.jetbee_cups[1].races[0].best_time);

        // The records tab of the end-of-race screen, as the scene holds it.
        GameObject tab = RecordsTab("FacebookRecords");
        info.jetbee_cups[1].races[0].fb_pos = 1;
        var records = (MenuRaceInfoRecords)tab.AddComponent(typeof(MenuRaceInfoRecords));
        records.ChangeRaceInfo(1, 0);
        Assert.Equal("00:58.25", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("01", Text(tab, "me_tab/me_pos_lbl"));
        Assert.Equal("--:--.--", Text(tab, "friend_tab/friend_record_time"));
        Assert.Equal("--", Text(tab, "friend_tab/friend_pos_lbl"));
    }

    static GameObject RecordsTab(string name)
    {
        var tab = new GameObject(name);
        foreach (string path in new[] { "me_tab/me_img", "me_tab/me_record_time", "me_tab/me_pos_lbl", "me_tab/me_cup_star",
                     "friend_tab/friend_img", "friend_tab/friend_record_time", "friend_tab/friend_pos_lbl", "friend_tab/friend_cup_star" })
        {
            string[] parts = path.Split('/');
            Transform parent = tab.transform.Find(parts[0]);
            if (!parent) { parent = new GameObject(parts[0]).transform; parent.parent = tab.transform; }
            var child = new GameObject(parts[1], typeof(MeshRenderer), typeof(TextMesh));
            child.transform.parent = parent;
        }
        return tab;
    }

    static string Text(GameObject tab, string path)
    {
        return ((TextMesh)tab.transform.Find(path).GetComponent(typeof(TextMesh))).text;
    }

    [Fact]
    public void The_cup_records_tab_shows_the_cup_record_and_in_infinite_mode_the_infinite_race_best_score()
    {
        LocalInfo info = StartWithCups();
        var menu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        menu.stars_tex = new Texture2D[3];
        for (int i = 0; i < 3; i++) menu.stars_tex[i] = (Texture2D)Resources.Load("star" + i, typeof(Texture2D));
        info.jetbee_cups[1].best_score = 27;
        info.jetbee_cups[1].best_pos = 3;
        info.jetbee_cups[1].fb_pos = 1;
        info.jetbee_cups_InfMod = new[] { new InfiniteRace { best_friend_id = "", nZonesDifficulty = new nZonesMediumHard[0] },
            new InfiniteRace { best_score = 4200, fb_pos = 2, best_friend_id = "", nZonesDifficulty = new nZonesMediumHard[0] } };

        GameObject tab = RecordsTab("cup_info_tab");
        var records = (MenuCupInfoRecords)tab.AddComponent(typeof(MenuCupInfoRecords));
        records.ChangeCupInfo(1, 0);
        Assert.Equal("27", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("01", Text(tab, "me_tab/me_pos_lbl"));
        Assert.Same(menu.stars_tex[2], tab.transform.Find("me_tab/me_cup_star").renderer.material.mainTexture);
        Assert.Equal("--", Text(tab, "friend_tab/friend_record_time"));

        records.ChangeCupInfo(1, 1); // no place yet at the next difficulty: the star is put away
        Assert.True(tab.transform.Find("me_tab/me_cup_star").position.z < -100);

        info.infinite_mode = true;
        records.ChangeCupInfo(1, 0);
        Assert.Equal("4200", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("02", Text(tab, "me_tab/me_pos_lbl"));
        records.ChangeCupInfo(0, 0);
        Assert.Equal("--", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("", Text(tab, "me_tab/me_pos_lbl"));
    }

    // The continue button of the ranking screen, as the race scene holds it.
    static GameObject ContinueButton()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource));
        camera.tag = "MainCamera";
        new GameObject("Background Final", typeof(MeshRenderer));
        new GameObject("RankingRace");
        var bt = new GameObject("bt_continue", typeof(MeshRenderer), typeof(Button), typeof(EndOfRaceToMainMenu));
        ((Button)bt.GetComponent(typeof(Button))).accion = "EndOfRaceToMainMenu";
        Engine.Step();
        return bt;
    }

    static void Press(GameObject bt)
    {
        var button = (Button)bt.GetComponent(typeof(Button));
        Engine.Run(40); // the button's cooldown after it appears
        button.apretar();
        Engine.Run(60);
        button.soltar(true);
        Engine.Run(60);
    }

    [Fact]
    public void The_continue_button_goes_on_to_the_next_race_and_after_the_last_one_ends_the_cup()
    {
        LocalInfo info = StartWithCups();
        GameObject bt = ContinueButton();

        Press(bt);
        Assert.Equal(-1, info.end_of_cup);
        Assert.Equal(1, info.usuario.last_race_selected);
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.True(info.bComingFromCup);
        Assert.Null(GameObject.Find("RankingRace"));
        Assert.True(((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).mute);

        // The next race's scene: a new button; this one is the last of the cup.
        info.level_should_load = "";
        bt = ContinueButton();
        Press(bt);
        Assert.Equal(1, info.end_of_cup);
        Assert.Equal(0, info.usuario.last_race_selected);
        Assert.Equal(1, info.usuario.last_cup_selected);
        Assert.Equal("", info.level_should_load);
        Assert.Equal("OK", info.usuario.guardar);
    }

    static Texture2D[] Textures(string name, int n)
    {
        var textures = new Texture2D[n];
        for (int i = 0; i < n; i++) textures[i] = (Texture2D)Resources.Load(name + i, typeof(Texture2D));
        return textures;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.parent = parent.transform;
        return child;
    }

    [Fact]
    public void A_cup_won_shows_its_cup_and_medal_and_the_next_button_offers_the_next_open_cup()
    {
        LocalInfo info = StartWithCups();
        info.jetbee_cups = new[] { NewCup(1), NewCup(2), NewCup(2) };
        info.jetbee_cups[1].cup_mueble_gold = 501;
        info.mueblesDB[501] = new Mueble { mueble = 501, nombre = "Gold cup" };
        info.muebles_inventario.Add(new MuebleInv { mueble = 501, unidades = 1 }); // won before: no prize popup
        info.usuario.last_race_selected = 1;
        info.UpdateCurrentCup(Ranking(info, 0, 1, 2, 3, 4, 5, 6, 7));
        info.end_of_cup = 1; // as the continue button of the last race leaves it
        Assert.Equal(3, info.usuario.newCupRecord);

        // The end-of-cup scene and the MenuFinalCopa prefab as they hold it.
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        new GameObject("Background Final", typeof(MeshRenderer));
        var endOfCup = new GameObject("EndOfCup", typeof(MeshRenderer));
        Child(endOfCup, "Fade", typeof(MeshRenderer));
        Child(endOfCup, "EndHeader", typeof(MeshRenderer));
        var cupEnd = (EndOfCup)endOfCup.AddComponent(typeof(EndOfCup));
        cupEnd.headers = Textures("header", 4);
        var mainMenu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        mainMenu.stars_tex = Textures("star", 3);
        var menu = new GameObject("MenuFinalCopa");
        foreach (string name in new[] { "EndMedal", "CupName", "CupDificulty", "Cup", "Star1", "Star2", "EndMedalNewRecord", "bt_next_cup", "bt_play_again", "bt_main_menu" })
            Child(menu, name, typeof(MeshRenderer));
        GameObject social = Child(menu, "RedesSociales");
        foreach (string name in new[] { "Facebook", "Twitter", "GameCenter", "Share" })
            Child(social, name, typeof(MeshRenderer));
        GameObject tab = RecordsTab("cup_info_tab");
        tab.transform.parent = social.transform;
        tab.AddComponent(typeof(MenuCupInfoRecords));
        GameObject next = Child(menu, "bt_next", typeof(MeshRenderer), typeof(Button));
        ((Button)next.GetComponent(typeof(Button))).accion = "EndCupFinalButtons";
        var final = (MenuFinalCopa)menu.AddComponent(typeof(MenuFinalCopa));
        final.medallas = Textures("medal", 8);
        final.copas = Textures("cup", 9);
        final.estrellas = Textures("star", 3);
        final.nombresCopa = Textures("cupname", 3);
        final.dificultadCopa = Textures("difficulty", 4);
        final.newRecord = Textures("record", 2);
        final.brillo = new GameObject("Brillo", typeof(MeshRenderer));
        next.AddComponent(typeof(EndCupFinalButtons));
        Engine.Run(3);

        Assert.Equal(0, cupEnd.ObtenerPosicionPlayer());
        Assert.Same(cupEnd.headers[0], endOfCup.transform.Find("EndHeader").renderer.material.mainTexture);
        Assert.Same(final.medallas[0], menu.transform.Find("EndMedal").renderer.material.mainTexture);
        Assert.Same(final.copas[3], menu.transform.Find("Cup").renderer.material.mainTexture);
        Assert.Same(final.nombresCopa[1], menu.transform.Find("CupName").renderer.material.mainTexture);
        Assert.Equal("15", Text(tab, "me_tab/me_record_time"));
        Assert.False(menu.transform.Find("bt_next_cup").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("EndMedalNewRecord"));

        Press(next);
        Assert.Equal(0, info.usuario.newCupRecord);
        Assert.Equal(2, info.usuario.last_cup_selected);
        Assert.True(menu.transform.Find("bt_next_cup").gameObject.activeSelf);
        Assert.True(menu.transform.Find("bt_main_menu").gameObject.activeSelf);
        Assert.False(menu.transform.Find("bt_play_again").gameObject.activeSelf);
        Assert.Null(GameObject.Find("bt_next"));
    }

    [Fact]
    public void The_coin_and_heart_counters_show_when_the_player_is_paid()
    {
        LocalInfo info = Play.Start();
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        var player = (Player)new GameObject("Player", typeof(Rigidbody), typeof(Player)).GetComponent(typeof(Player));
        var coins = (ContadorMonedas)new GameObject("Contador Monedas", typeof(ContadorMonedas)).GetComponent(typeof(ContadorMonedas));
        var hearts = (ContadorCorazones)new GameObject("Contador Corazones", typeof(ContadorCorazones)).GetComponent(typeof(ContadorCorazones));
        Engine.Run(2);
        Engine.Run((int)(5f / Time.deltaTime) + 5); // the first count shows and hides again
        Assert.True(coins.showtime_left <= 0);
        Assert.True(hearts.showtime_left <= 0);

        int before = info.usuario.coins;
        player.AddMoneda(25);
        Engine.Step();
        Assert.Equal(before + 25, info.usuario.coins);
        Assert.True(coins.showtime_left > 4.9f);
        Assert.True(hearts.showtime_left <= 0);

        info.usuario.maxHearts = 5;
        info.usuario.hearts = 2;
        player.AddCorazones(1);
        Engine.Step();
        Assert.Equal(3, info.usuario.hearts);
        Assert.True(hearts.showtime_left > 4.9f);
    }

    [Fact]
    public void A_missions_goal_reached_counts_at_the_end_of_the_race_but_not_in_infinite_mode()
    {
        LocalInfo info = StartWithCups();
        var mission = new MissionClass
        {
            mission_objective = MissionObjectivesEnum.matar_a_devo,
            objetive1 = 2,
            gift = new Premio { premio = new PremiosLevelUp[0], cantidad = new int[0] },
        };
        Race race = info.jetbee_cups[1].races[0];
        race.missions = new[] { mission };
        race.best_time = 61f;
        Assert.Same(mission, race.GetCurrentMission());
        info.SetMisionActual(mission);
        new GameObject("EndOfRace", typeof(EndRace)); // the end-of-race screen the mission reads

        info.ObjetivoMisionConseguido();
        info.NotifyMissionCompleted();
        Assert.False(mission.completed);

        info.ObjetivoMisionConseguido();
        info.infinite_mode = true;
        info.NotifyMissionCompleted();
        Assert.False(mission.completed);

        info.infinite_mode = false;
        info.NotifyMissionCompleted();
        Assert.True(mission.completed);
        Assert.Null(race.GetCurrentMission());
    }
}
