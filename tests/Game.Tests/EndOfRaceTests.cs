using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The end of a race and of a cup: the after-race screen and its popups, the ranking's points, the records kept,
// the end of the cup with its prize, and the coin and heart counters. The screens are the game's prefabs
// (EndOfRace, RankingRace, EndOfCup, MenuFinalCopa), made here as its Resources folder holds them.
public class EndOfRaceTests : IDisposable
{
    // The points that RaceRanking gives by place in a single-player race.
    static readonly int[] RacePoints = { 15, 12, 10, 8, 6, 4, 2, 0 };

    /// <summary>
    /// Screen and Input are static and are changed by these tests. They are reset here so the next
    /// test starts at 800×480 with no touch or button held.
    /// </summary>
    public void Dispose()
    {
        Screen.width = 800; Screen.height = 480;
        Input.touches = new Touch[0];
        Input.mouseButton = new bool[3];
        Input.mouseButtonDown = new bool[3];
    }

    // What the LocalInfo prefab holds: a tutorial cup and a cup of two races, the 8 bees of the cup in course.
    static LocalInfo StartWithCups()
    {
        LocalInfo info = Play.Start();
        // Index 1 is the two-race cup that the tests play. Index 0 stands for the tutorial cup.
        info.jetbee_cups = new[] { NewCup(1), NewCup(2) };
        // Eight entries, one per bee, all created up front so UpdateCurrentCup has an object for
        // every bee.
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
            cup.races[r] = new Race { race_name = "Race" + r, level_name = "Nivel-1-" + (r + 1), best_friend_id = "", missions = new MissionClass[0] };
        return cup;
    }

    // A race's ranking as the camera hands it on (bee 0 is the player), in the order the bees arrived.
    static BeeInfo[] Ranking(LocalInfo info, params int[] arrivalOrder)
    {
        var ranking = new BeeInfo[arrivalOrder.Length];
        for (int place = 0; place < arrivalOrder.Length; place++)
        {
            // Place is the index in arrivalOrder. For Ranking(info, 1, 0, 2, ...), bee 1 gets 15
            // points and 60 s, and the player gets 12 points and 61 s.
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

    /// <summary>
    /// Loads name0 to name(n-1). For example, Textures("pos", 8) loads pos0 to pos7, one per place.
    /// </summary>
    static Texture2D[] Textures(string name, int n) => Enumerable.Range(0, n).Select(i => (Texture2D)Resources.Load(name + i, typeof(Texture2D))).ToArray();

    internal static string Text(GameObject tab, string path) => tab.transform.Find(path).GetComponent<TextMesh>().text;

    // The records tab (the race's or the cup's), mine beside my best friend's.
    static GameObject RecordsTab(GameObject tab)
    {
        foreach (string path in new[] { "me_tab/me_img", "me_tab/me_record_time", "me_tab/me_pos_lbl", "me_tab/me_cup_star",
                     "friend_tab/friend_img", "friend_tab/friend_record_time", "friend_tab/friend_pos_lbl", "friend_tab/friend_cup_star" })
            Prefabs.Part(tab, path, typeof(TextMesh));
        return tab;
    }

    // EndOfRace: the after-race screen (place, time, points, level bar) with its continue button.
    internal static void EndOfRacePrefab()
    {
        GameObject screen = Resources.Prefab("EndOfRace");
        foreach (string p in new[] { "Position/big_bee", "Position/big_position", "Position/big_reward", "Position/player_img", "Position/Facebook",
            "Position/Twitter", "Position/GameCenter", "Position/Share", "Scores/small_reward", "Scores/new_record", "Scores/bg_clock",
            "Scores/bg_clock_record", "Scores/lvl_bar", "Scores/player_pos", "Scores/puntuacion_jugador/endrace_charm_xpx2_icon" })
            Prefabs.Part(screen, p);
        RecordsTab(Prefabs.Part(screen, "Position/FacebookRecords")).AddComponent(typeof(MenuRaceInfoRecords));
        foreach (string p in new[] { "Scores/txt_clock", "Scores/lvl_txt", "waiting_bar/waiting_txt" }) Prefabs.Part(screen, p, typeof(TextMesh));
        Prefabs.Part(screen, "Scores/player_txt", typeof(TextMesh), typeof(ImagenLatiendo));
        foreach (string bt in new[] { "bt_continue", "bt_play_again" })
            Play.Button(screen, bt, typeof(EndOfRaceToRanking));
        screen.AddComponent(typeof(AudioSource));
        var end = (EndRace)screen.AddComponent(typeof(EndRace));
        end.mult_textures = Textures("mult", 18);
        end.mult_simple_textures = Textures("mult_simple", 18);
        end.img_clock_record = Textures("clock_record", 2);
        end.img_record = Textures("record", 2);
        end.bee_textures = Textures("bee", 4);
        end.big_position_textures = Textures("big_pos", 8);
        end.pos_textures = Textures("pos", 8);
        // Level index L pays 50 × L coins, so reaching level 2 pays 100. That is the "100
        // Beechips" and the 100 coins checked in the first race test.
        end.premios = Enumerable.Range(0, 10).Select(level => new Premio { premio = new[] { PremiosLevelUp.Monedas }, cantidad = new[] { 50 * level } }).ToArray(); // each new level's coins
    }

    // RankingRace: the cup's ranking after a race (or the room's, with the players' flags), a tab for each bee, with its continue button.
    internal static void RankingRacePrefab()
    {
        GameObject screen = Resources.Prefab("RankingRace");
        GameObject header = Prefabs.Part(screen, "header/header_label");
        header.renderer.material.mainTexture = Textures("race_ranking", 1)[0];
        header.AddComponent(typeof(Localization));
        GameObject tab = Prefabs.Part(screen, "tab");
        foreach (string name in new[] { "player_txt_name", "player_txt_bonus", "player_txt_points", "player_coins/txt_coin" })
            Prefabs.Part(tab, name, typeof(TextMesh));
        Prefabs.Part(tab, "player_txt_points", typeof(ImagenLatiendo));
        foreach (string name in new[] { "player_background", "feedback", "player_pos", "player_img", "player_out", "player_flag" }) Prefabs.Part(tab, name);
        // The tab is the template for each bee's tab, which the ranking finds by name ("0" for the
        // first). It is hidden so it is never shown as a tab itself.
        tab.SetActive(false);
        Prefabs.Part(screen, "exit_bar/exit_txt", typeof(TextMesh));
        Play.Button(screen, "bt_continue", typeof(EndOfRaceToMainMenu));
        var ranking = (RaceRanking)screen.AddComponent(typeof(RaceRanking));
        // Single-player and room rankings share one tab and one set of textures, so either mode
        // draws from the same parts.
        ranking.tab_single_player = ranking.tab_multi_player = tab;
        ranking.tex_cup_ranking = (Texture2D)Resources.Load("cup_ranking", typeof(Texture2D));
        ranking.tab_textures_single = ranking.tab_textures_multi = Textures("tab", 2);
        ranking.feedback_textures_single = ranking.feedback_textures_multi = Textures("feedback", 2);
        ranking.pos_textures = Textures("pos", 8);
        ranking.bee_textures = Textures("bee", 8);
    }

    // The race of the cup in course, opened as the game opens it, with two rivals of the level too weak to climb far
    // (Bee1 the stronger), and the after-race screens that its end loads. The bee flies through the goal, first, then on
    // its own past the final background (which goes with the camera) until its bonus honey is spent, and drifts off the
    // side (Player.FinalGoal): the after-race screen comes.
    static GameObject RaceEnded(LocalInfo info)
    {
        EndOfRacePrefab();
        RankingRacePrefab();
        RaceTests.Level(info, "Nivel-1-" + (info.usuario.last_race_selected + 1));
        for (int i = 1; i <= 2; i++)
        {
            // Rival i gets 3 − i and 10 − 4i: Rival1 gets 2 and 6, Rival2 gets 1 and 2.
            var rival = RaceTests.Rival("Rival" + i, 3f - i, 10f - 4f * i).GetComponent<IAEnemiga>();
            rival.bee_info.bee_index = i; // as the level's rivals hold them
            rival.bee_info.bee_name = "Bee" + i;
        }
        RaceTests.Started();
        var bee = GameObject.Find("Player").GetComponent<Player>();
        // The tap is held until race_time is set above zero, then released, so the bee flies the
        // rest of its way on its own.
        Input.touches = RaceTests.Tap;
        RaceTests.Until(() => bee.bee_info.race_time > 0f);
        Input.touches = new Touch[0];
        RaceTests.Until(() => GameObject.Find("EndOfRace"));
        return GameObject.Find("EndOfRace");
    }

    /// <summary>
    /// Names of every object tagged NotificationPopup. The tests compare whole arrays, so an extra
    /// or missing popup fails them.
    /// </summary>
    static string[] Popups() => GameObject.FindGameObjectsWithTag("NotificationPopup").Select(p => p.name).ToArray();

    [Fact]
    public void A_race_won_on_a_fresh_device_levels_up_with_its_reward_and_cup_offers_the_bee_of_the_week_pays_the_mission_and_the_prize_ranks_the_cup_and_goes_on_to_its_next_race()
    {
        LocalInfo info = StartWithCups();
        info.bloqueo_nivel = new[] { new Bloqueo { name = "bee of the week", nivel = 2 } };
        // 63 is 2^6 − 1, one bit set for each letter.
        info.usuario.bee_letters = 63; // all six letters of the bee of the week picked
        info.usuario.bee_letter_gift = "bee_original";
        info.usuario.maxHearts = 5;
        info.usuario.hearts = 3; // enough for the cup's next race
        Resources.Give("BeesAndroid/bee_sheets/bee_original_bundle", new TextAsset("bee_original"));
        Race race = info.jetbee_cups[1].races[0];
        race.best_time = 70f; // run before: its mission is open
        race.victory_mueble_easy = 501;
        info.mueblesDB[501] = new Mueble { mueble = 501, nombre = "Trophy" };
        var mission = new MissionClass { mission_objective = MissionObjectivesEnum.posicion_exacta, objetive1 = 1,
            gift = new Premio { premio = new[] { PremiosLevelUp.Monedas }, cantidad = new[] { 20 } } };
        race.missions = new[] { mission };
        info.SetMisionActual(mission); // as the main menu's start of the race leaves it
        Cup honey = NewCup(2);
        honey.cup_name = "Honey Cup";
        honey.level_block = new[] { 2, 4, 6 }; // open in easy mode from level 2
        info.jetbee_cups = new[] { info.jetbee_cups[0], info.jetbee_cups[1], honey };

        GameObject screen = RaceEnded(info);
        Assert.Equal("00:01:15", GameObject.Find("txt_clock").GetComponent<TextMesh>().text); // from the start to the goal
        // The earlier 70 s is replaced because the new time, about 1.16 s to two decimals, is
        // lower.
        Assert.Equal(1.16f, race.best_time, 2);
        Engine.Run(300);
        Assert.Equal(new[] { "LevelUpNotificationPopup" }, Popups());
        Assert.Equal(2, info.usuario.level);
        // Level 2: the after-race screen's reward for it, then the cup and the feature that it opens, a popup each.
        string[] shown = new string[4];
        // Each accept closes one popup and opens the next. Exactly four come, in this order,
        // before the reminder.
        for (int i = 0; i < 4; i++)
        {
            GameObject levelUp = GameObject.Find("LevelUpNotificationPopup");
            shown[i] = levelUp.transform.Find("window/box_image").renderer.material.mainTexture.name + ": "
                + string.Join("|", levelUp.GetComponentsInChildren(typeof(TextMesh)).Select(t => ((TextMesh)t).text).Where(t => t != ""));
            Play.Choose(levelUp, "m_btext_accept");
        }
        Assert.StartsWith("n_illust_lvl", shown[0]);
        Assert.Contains("100 Beechips", shown[1]);
        Assert.StartsWith("m_main_cup_honey", shown[2]);
        Assert.Contains("Honey Cup in Easy mode!", shown[2]);
        Assert.StartsWith("n_illust_beeweek", shown[3]);
        // 100 coins, all from the level-2 reward (50 × 2). The mission's 20 come later and make
        // 120.
        Assert.Equal(100, info.usuario.coins);
        Play.Choose(GameObject.Find("ReminderBuyPowerUpNotificationPopup"), "home_ranking_but_cancel"); // no power-ups left
        // The bee of the week, its six letters picked: offered at the price of its body in the customs list.
        GameObject botw = GameObject.Find("BeeOfTheWeekNotificationPopup");
        Assert.StartsWith("n_illust_beeweek", botw.transform.Find("window/box_image").renderer.material.mainTexture.name);
        Play.Choose(GameObject.Find("BeeOfTheWeekNotificationPopup"), "m_btext_cancel");
        Engine.Run(100);
        // The mission done: its popup, and its 20 coins fly to the coin counter, one by one.
        Assert.Equal(new[] { "MissionInfoNotificationPopup" }, Popups());
        Assert.True(mission.completed);
        Assert.Equal(120, info.usuario.coins);
        Play.Choose(GameObject.Find("MissionInfoNotificationPopup"), "m_btext_accept");

        // First for the first time: the race's furniture is given.
        Play.Press(screen.transform.Find("bt_continue").gameObject);
        Assert.Equal(new[] { "RacePrizePopup" }, Popups());
        Assert.Contains(info.muebles_inventario.Cast<MuebleInv>(), m => m.mueble == 501);
        Play.Choose(GameObject.Find("RacePrizePopup"), "m_btext_accept");
        Engine.Run(300);
        Play.Press(screen.transform.Find("bt_continue").gameObject);
        Assert.Null(GameObject.Find("EndOfRace"));

        // The cup's ranking: the race's points added up.
        Engine.Run(600);
        GameObject ranking = GameObject.Find("RankingRace");
        // Ordered by points: the player 15, Bee1 12, Bee2 10, as they arrived.
        Assert.Equal(new[] { 0, 1, 2 }, info.current_cup.Take(3).Select(c => c.id));
        Assert.Equal(new[] { 15, 12, 10 }, info.current_cup.Take(3).Select(c => c.points));
        Assert.True(info.current_cup[0].bIsLocal);
        Transform mine = ranking.transform.Find("0");
        Assert.Equal("Maya", mine.Find("player_txt_name").GetComponent<TextMesh>().text);
        Assert.Equal("15pts", mine.Find("player_txt_points").GetComponent<TextMesh>().text);
        Assert.StartsWith("cup_ranking", GameObject.Find("header_label").renderer.material.mainTexture.name);

        // Its continue button goes on to the cup's next race, through the main menu.
        Play.Press(ranking.transform.Find("bt_continue").gameObject);
        // -1 while races of the cup remain. It becomes 1 once the last race is done.
        Assert.Equal(-1, info.end_of_cup);
        Assert.Equal(1, info.usuario.last_race_selected);
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.True(info.bComingFromCup);
        Assert.Equal("OK", info.usuario.guardar);

        // The loading screen clears the race and loads the menu level, which opens on the cup's next race: its start loads it.
        RaceTests.Until(() => Application.loadedLevelName == "Menu Principal");
        Assert.Equal("Menu Principal", Application.loadedLevelName);
        MainMenu menu = MainMenuTests.Scene(new GameObject("Menu Principal", typeof(AudioSource), typeof(MainMenu)));
        MainMenuTests.StartRaceMenu();
        RaceTests.Until(() => GameObject.Find("bt_start") && !GameObject.Find("LoadingScreen"));
        Assert.Equal("StartRace", menu.GetCurrentMenu());
        Assert.Null(GameObject.Find("LoadingScreen"));
        Play.Press(GameObject.Find("bt_start"));
        RaceTests.Until(() => Application.loadedLevelName != "Menu Principal");
        Assert.Equal("Nivel-1-2", Application.loadedLevelName);
    }

    [Fact]
    public void Two_races_of_a_cup_add_up_the_points_and_the_last_one_keeps_the_cup_record_only_when_beaten()
    {
        LocalInfo info = StartWithCups();

        // First race: Bee1 15, the player 12, Bee2 10.
        info.UpdateCurrentCup(Ranking(info, 1, 0, 2, 3, 4, 5, 6, 7));
        Assert.Equal(0, info.jetbee_cups[1].best_score); // kept at the cup's last race only

        info.usuario.last_race_selected = 1;
        // Second race: the player 15, Bee2 12, Bee1 10. Totals: the player 27, Bee1 25, Bee2 22.
        info.UpdateCurrentCup(Ranking(info, 0, 2, 1, 3, 4, 5, 6, 7));
        Assert.Equal(0, info.GetCurrentPlayerRank());
        Assert.Equal(27, info.GetCurrentPlayerScore());
        Assert.Equal(25, info.current_cup[1].points);
        // One "id|name|points:" entry per bee, in rank order.
        Assert.StartsWith("0|Maya|27:1|Bee1|25:", info.usuario.last_partial_cup_result);
        Assert.Equal(3, info.usuario.newCupRecord);
        Assert.Equal(3, info.jetbee_cups[1].best_pos);
        Assert.Equal(27, info.jetbee_cups[1].best_score);

        // The same cup again, last in both races: the record is not beaten and stays.
        info.StartNewCup();
        info.usuario.last_race_selected = 0;
        // Last in both races: 0 + 0 points, rank index 7. The earlier 27 is not beaten, so
        // best_pos and best_score stay.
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

        // race_time is 60 + place, so third place gives 62 s, which is over the 60 s record.
        info.UpdateCurrentRace(Ranking(info, 1, 2, 0, 3, 4, 5, 6, 7)); // 62 s, third: neither beaten
        Assert.Equal(60f, info.jetbee_cups[1].races[0].best_time);
        Assert.Equal(3, info.jetbee_cups[1].races[0].best_pos);

        BeeInfo[] faster = Ranking(info, 0, 1, 2, 3, 4, 5, 6, 7);
        // 58.25 s is under 60 s, so it becomes the record.
        faster[0].race_time = 58.25f;
        info.UpdateCurrentRace(faster);
        Assert.Equal(58.25f, info.jetbee_cups[1].races[0].best_time);

        // The records tab of the end-of-race screen, as the scene holds it.
        GameObject tab = RecordsTab(new GameObject("FacebookRecords"));
        info.jetbee_cups[1].races[0].fb_pos = 1;
        var records = (MenuRaceInfoRecords)tab.AddComponent(typeof(MenuRaceInfoRecords));
        records.ChangeRaceInfo(1, 0);
        // The time shows as mm:ss.hh, and fb_pos 1 is padded to two digits, "01".
        Assert.Equal("00:58.25", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("01", Text(tab, "me_tab/me_pos_lbl"));
        // No best friend is set, so both friend fields show placeholders.
        Assert.Equal("--:--.--", Text(tab, "friend_tab/friend_record_time"));
        Assert.Equal("--", Text(tab, "friend_tab/friend_pos_lbl"));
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
        // jetbee_cups_InfMod is indexed like jetbee_cups. Entry 1 holds cup 1's infinite race and
        // has a score; entry 0 has none.
        info.jetbee_cups_InfMod = new[] { new InfiniteRace { best_friend_id = "", nZonesDifficulty = new nZonesMediumHard[0] },
            new InfiniteRace { best_score = 4200, fb_pos = 2, best_friend_id = "", nZonesDifficulty = new nZonesMediumHard[0] } };

        GameObject tab = RecordsTab(new GameObject("cup_info_tab"));
        var records = (MenuCupInfoRecords)tab.AddComponent(typeof(MenuCupInfoRecords));
        records.ChangeCupInfo(1, 0);
        Assert.Equal("27", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("01", Text(tab, "me_tab/me_pos_lbl"));
        // best_pos 3 shows stars_tex[2].
        Assert.Same(menu.stars_tex[2], tab.transform.Find("me_tab/me_cup_star").renderer.material.mainTexture);
        Assert.Equal("--", Text(tab, "friend_tab/friend_record_time"));

        records.ChangeCupInfo(1, 1); // no place yet at the next difficulty: the star is put away
        // The star is put away by moving it far back on z rather than hiding it.
        Assert.True(tab.transform.Find("me_tab/me_cup_star").position.z < -100);

        info.infinite_mode = true;
        records.ChangeCupInfo(1, 0);
        Assert.Equal("4200", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("02", Text(tab, "me_tab/me_pos_lbl"));
        // Cup 0's infinite race has no score: "--" and an empty place.
        records.ChangeCupInfo(0, 0);
        Assert.Equal("--", Text(tab, "me_tab/me_record_time"));
        Assert.Equal("", Text(tab, "me_tab/me_pos_lbl"));
    }

    // EndOfCup: the end of the cup, its podium on balloons, then the zone where the bee lands with its coins. The
    // prefabs that it holds (balloons, bees, zones, coin) are assets of their own.
    static void EndOfCupPrefab()
    {
        GameObject screen = Resources.Prefab("EndOfCup");
        Prefabs.Part(screen, "Fade");
        Prefabs.Part(screen, "EndHeader/EndHeaderBG");
        screen.AddComponent(typeof(MeshRenderer));
        screen.AddComponent(typeof(AudioSource));
        var end = (EndOfCup)screen.AddComponent(typeof(EndOfCup));
        end.headers = Textures("header", 4);
        GameObject balloons = Resources.Prefab("EndOfCup/Globos");
        foreach (string p in new[] { "Win/1", "Win/2", "Win/3", "Lose/1" }) Prefabs.Part(balloons, p);
        balloons.AddComponent(typeof(AudioSource));
        balloons.AddComponent(typeof(AnimacionGlobosFinalCup));
        end.globos = balloons;
        GameObject coin = Resources.Prefab("EndOfCup/Moneda");
        // The tap below finds the dropped coins by this tag.
        coin.tag = "Moneda";
        foreach (Type c in new[] { typeof(MeshRenderer), typeof(BoxCollider), typeof(Item) }) coin.AddComponent(c);
        GameObject bee = Resources.Prefab("EndOfCup/Bee");
        bee.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        foreach (Type c in new[] { typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(EndOfCupPlayersDestroy) }) bee.AddComponent(c);
        bee.rigidbody.useGravity = false;
        ((EndOfCupPlayersDestroy)bee.GetComponent(typeof(EndOfCupPlayersDestroy))).moneda = coin;
        // The same bee prefab is used for all eight places.
        end.jugadores = Enumerable.Repeat(bee, 8).ToArray();
        end.zonaWin = Resources.Prefab("EndOfCup/Zona Win"); // the winners' floor
        Prefabs.Part(end.zonaWin, "EndFloor", typeof(BoxCollider));
    }

    // MenuFinalCopa: the cup won (its cup, medal, name, difficulty, stars), the records tab, the buttons that end the cup.
    static void MenuFinalCopaPrefab()
    {
        GameObject menu = Resources.Prefab("MenuFinalCopa");
        foreach (string p in new[] { "EndMedal", "CupName", "CupDificulty", "Cup", "Star1", "Star2", "EndMedalNewRecord", "Brillo",
            "RedesSociales/Facebook", "RedesSociales/Twitter", "RedesSociales/GameCenter", "RedesSociales/Share" })
            Prefabs.Part(menu, p);
        menu.transform.Find("CupName").renderer.material.mainTexture = new Texture2D(128, 64); // its sprite's own
        RecordsTab(Prefabs.Part(menu, "RedesSociales/cup_info_tab")).AddComponent(typeof(MenuCupInfoRecords));
        foreach (string bt in new[] { "bt_next", "bt_next_cup", "bt_play_again", "bt_main_menu" })
            Play.Button(menu, bt, typeof(EndCupFinalButtons));
        var final = (MenuFinalCopa)menu.AddComponent(typeof(MenuFinalCopa));
        final.medallas = Textures("medal", 8);
        final.copas = Textures("cup", 3); // the tutorial cup's: the others come in their level bundles
        final.estrellas = Textures("star", 3);
        final.nombresCopa = Textures("cupname", 1);
        final.dificultadCopa = Textures("difficulty", 4);
        final.newRecord = Textures("record", 2);
        final.brillo = menu.transform.Find("Brillo").gameObject;
    }

    [Fact]
    public void The_last_race_won_ends_the_cup_on_the_podium_the_bee_lands_with_coins_and_the_cup_furniture_is_given()
    {
        LocalInfo info = StartWithCups();
        info.jetbee_cups = new[] { NewCup(1), NewCup(2), NewCup(2) };
        info.usuario.last_race_selected = 1;
        info.usuario.level = 5; // no level up, power-ups left: no popup on the after-race screen
        info.usuario.powerUps = 3;
        info.jetbee_cups[1].cup_mueble_gold = 502;
        info.mueblesDB[502] = new Mueble { mueble = 502, nombre = "Gold cup" };
        ((MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu))).stars_tex = Textures("star", 3);
        EndOfCupPrefab();
        MenuFinalCopaPrefab();
        // The cup's level bundle, shipped in Resources, holds its cup won and its name.
        Resources.Give("levelsAndroid/Cup-1_bundle", new TextAsset("Cup-1"));
        var goldCup = new Texture2D(128, 128) { name = "end_cup_1" };
        AssetBundle.Give("Cup-1", "end_cup_1", goldCup);
        AssetBundle.Give("Cup-1", "end_cup", new Texture2D(256, 64) { name = "end_cup" });

        RaceEnded(info);
        // 600 frames before each press. The after-race screen takes two presses before its ranking
        // shows.
        foreach (string bt in new[] { "EndOfRace/bt_continue", "EndOfRace/bt_continue", "RankingRace/bt_continue" })
        {
            Engine.Run(600);
            Play.Press(GameObject.Find(bt));
        }
        Assert.Equal(1, info.end_of_cup);
        Assert.Equal(0, info.usuario.last_race_selected);
        Assert.Equal(3, info.usuario.newCupRecord);

        // The end of the cup: first on the podium, then the bee lands in the winners' zone with its coins.
        Engine.Run(200);
        var cupEnd = (EndOfCup)GameObject.Find("EndOfCup").GetComponent(typeof(EndOfCup));
        Assert.Equal(0, cupEnd.ObtenerPosicionPlayer());
        Assert.Same(cupEnd.headers[0], GameObject.Find("EndHeader").renderer.material.mainTexture);
        Engine.Run(1200); // the balloons cross the screen and drop the podium's bees
        // No script calls EndOfCup.NuevaZona (the shipped scene's animation did): sent as its event would.
        cupEnd.SendMessage("NuevaZona");
        Engine.Run(140);
        // The bee has landed and dropped its coins: a tap picks one.
        int coins = info.usuario.coins;
        // The first coin's world position is turned into a screen point, so the fake click lands
        // on it.
        Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.FindGameObjectsWithTag("Moneda")[0].transform.position);
        Input.mouseButtonDown[0] = true;
        Engine.Step();
        // The button is down for one frame only, so a single coin is picked: coins + 1.
        Input.mouseButtonDown[0] = false;
        Assert.Equal(coins + 1, info.usuario.coins);
        Engine.Run(400); // the others fade away: the cup's menu comes
        GameObject menu = GameObject.Find("MenuFinalCopa");
        var final = (MenuFinalCopa)menu.GetComponent(typeof(MenuFinalCopa));
        Assert.Same(final.medallas[0], menu.transform.Find("EndMedal").renderer.material.mainTexture);
        Assert.Same(goldCup, menu.transform.Find("Cup").renderer.material.mainTexture);
        // Only the cup's second race was run here, so the cup score is first place's 15 points.
        Assert.Equal("15", Text(menu, "RedesSociales/cup_info_tab/me_tab/me_record_time"));
        Assert.NotNull(GameObject.Find("EndMedalNewRecord"));

        // Next: the gold cup's furniture, not yet owned, is given with its popup.
        Play.Press(GameObject.Find("bt_next"));
        Assert.Equal(new[] { "CupPrizePopup" }, Popups());
        Assert.Contains(info.muebles_inventario.Cast<MuebleInv>(), m => m.mueble == 502);
        // newCupRecord, 3 after the cup, is set back to 0 once the cup's prize is handled.
        Assert.Equal(0, info.usuario.newCupRecord);
        Play.Choose(GameObject.Find("CupPrizePopup"), "m_btext_accept");
        Assert.Equal(2, info.usuario.last_cup_selected); // the next open cup is offered
        Assert.True(menu.transform.Find("bt_next_cup").gameObject.activeSelf);
        Assert.True(menu.transform.Find("bt_main_menu").gameObject.activeSelf);
        Assert.False(menu.transform.Find("bt_play_again").gameObject.activeSelf);
        Assert.Null(GameObject.Find("bt_next"));

        // Main menu: the reminder to rate the game, declined, then the loading screen clears the cup's end and loads the menu level.
        Play.Press(menu.transform.Find("bt_main_menu").gameObject);
        Play.Choose(GameObject.Find("ReminderPopup"), "home_ranking_but_cancel");
        RaceTests.Until(() => Application.loadedLevelName == "Menu Principal");
        Assert.Equal("Menu Principal", Application.loadedLevelName);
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
        // The count shows for 5 s. With a deltaTime of 0.02 this is 255 frames, enough to see it
        // hide again.
        Engine.Run((int)(5f / Time.deltaTime) + 5); // the first count shows and hides again
        Assert.True(coins.showtime_left <= 0);
        Assert.True(hearts.showtime_left <= 0);

        int before = info.usuario.coins;
        player.AddMoneda(25);
        Engine.Step();
        Assert.Equal(before + 25, info.usuario.coins);
        // One step after the payment, the 5 s show has barely started.
        Assert.True(coins.showtime_left > 4.9f);
        Assert.True(hearts.showtime_left <= 0);

        info.usuario.maxHearts = 5;
        info.usuario.hearts = 2;
        player.AddCorazones(1);
        Engine.Step();
        Assert.Equal(3, info.usuario.hearts);
        Assert.True(hearts.showtime_left > 4.9f);
    }
}
