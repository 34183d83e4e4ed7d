using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Multiplayer: the connection Conexion against the multiplayer server stand-in (GameServer.StartMultiplayer),
// reached through the main menu's buttons as the scene holds them.
public class MultiplayerTests : IDisposable
{
    const string Room = "{\"cup\":1,\"race\":2,\"players\":[{\"id\":77,\"name\":\"Rival\",\"level\":4,\"country\":34,\"skin\":\"bee_original\",\"trail\":\"trail_basic_fire\",\"points\":40,\"x\":1.5,\"y\":-2.25}]}";

    LocalInfo info;
    MainMenu menu;
    int port;
    /// <summary>
    /// Starts empty so Heard and its lock work even when no multiplayer server is started.
    /// </summary>
    List<string> heard = new List<string>();

    /// <summary>
    /// Each test starts from a fresh engine; the screen size is put back to 800x480 for the next
    /// one.
    /// </summary>
    public void Dispose()
    {
        Engine.Reset();
        Screen.width = 800; Screen.height = 480;
    }

    GameObject Menu(string path) => menu.transform.FindChild(path).gameObject;

    // The prefab that the multiplayer button's multiplayer_object holds: the connection, kept across levels.
    static GameObject Connection()
    {
        GameObject connection = Resources.Prefab("multiplayerConnection");
        connection.AddComponent(typeof(Conexion));
        return connection;
    }

    // The first scene with the main menu's modes and multiplayer content, as the scene holds it, and the servers (the
    // multiplayer one when a room is given); the player presses the multiplayer button, which connects through its prefab.
    void Open(string room)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string data = Play.NewFolder();
        // With no room, no multiplayer server listens on the port, so the connection has nothing
        // to reach.
        if (room != null)
        {
            File.WriteAllText(Path.Combine(data, "Room.json"), room);
            heard = GameServer.StartMultiplayer(port, data);
        }
        // The reset comes after the multiplayer server starts and before the game opens, so the
        // game starts on a fresh scene and a fresh data folder.
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Play.NewFolder());
        info = Program.Open(Play.Server(data));
        info.url_game_server = "127.0.0.1";
        info.port_game_server = port;
        info.bloqueo_nivel = new[] { new Bloqueo { name = "multiplayer", nivel = 2 } };   // as the scene's LocalInfo holds it
        // The bee and trail that the game ships, and the prefab that the button loads.
        Resources.Give("BeesAndroid/bee_sheets/bee_original_bundle", new TextAsset("bee_original"));
        Resources.Give("BeesAndroid/bee_trails/trail_basic_fire_bundle", new TextAsset("trail_basic_fire"));
        Prefabs.LoadingScreen();
        menu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        menu.header_label_tex = new Texture2D[12];
        menu.race_icons_tex = Prefabs.Textures(4);   // the icons of the cups' races that the build ships
        info.jetbee_cups = MainMenuTests.Cups();
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.AddComponent(typeof(CamaraMenu));
        // These start hidden so the tests can wait for each of them to become active.
        foreach (string top in new[] { "mainmenu_marquee", "mainmenu_infopanel", "mainmenu_modeMulti", "mainmenu_modeConecting", "mainmenu_modeTournament" })
            Prefabs.Part(menu.gameObject, top).SetActive(false);
        foreach (string path in new[] { "mainmenu_header/mainmenu_header_label", "mainmenu_header/bt_home", "mainmenu_modeselect/bt_multiplayer/Mano Multiplayer", "mainmenu_modeTournament/jugadores" })
            Prefabs.Part(menu.gameObject, path);
        Play.Button(menu.gameObject, "mainmenu_header/bt_back", typeof(MainMenuBack));
        Prefabs.Part(menu.gameObject, "mainmenu_modeConecting/bee_round", typeof(AnimacionSheet));
        Play.Button(menu.gameObject, "mainmenu_modeMulti/bt_open", typeof(MenuMultiSendAndLoad));
        Play.Button(menu.gameObject, "mainmenu_modeTournament/bt_acept_multiplayer", typeof(MenuMultiStartGame));
        Prefabs.Part(menu.gameObject, "mainmenu_modeTournament/info_bar/Waiting for more bees...", typeof(TextMesh));
        Prefabs.Part(menu.gameObject, "mainmenu_modeTournament", typeof(MenuMultiModeTournament));
        Prefabs.Part(menu.gameObject, "mainmenu_modeselect/bt_multiplayer", typeof(BotonParpadeante));
        Play.Button(menu.gameObject, "mainmenu_modeselect/bt_multiplayer", typeof(MainMenuMultiPlayer)).GetComponent<MainMenuMultiPlayer>().multiplayer_object = Connection();
        // The player is set after the first step, once loaded, so the load does not replace these
        // values.
        Engine.Step();
        info.usuario.level = 2;   // the player, once loaded, has reached multiplayer and seen its welcome
        info.usuario.idUser = 1234;
        info.usuario.name = "Me";
        info.usuario.SetVisited(FirstVisit.Multiplayer);
        menu.StartCoroutine(menu.GoToMenu("ModeSelect")); // where the main menu's play button leads (MainMenuPlay)
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        Play.Press(Menu("mainmenu_modeselect/bt_multiplayer"));
    }

    Conexion Conexion => (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));

    /// <summary>
    /// The server fills heard on another thread, so every read takes its lock.
    /// </summary>
    bool Heard(string line) { lock (heard) return heard.Contains(line); }

    // Another player's phone: it logs in and joins the open room.
    StreamWriter OtherPhoneJoins()
    {
        // Lines end in a single newline to match the server's reading, and AutoFlush sends each
        // WriteLine at once.
        var other = new StreamWriter(new TcpClient("127.0.0.1", port).GetStream()) { NewLine = "\n", AutoFlush = true };
        // Two commands in one write, split by the embedded newline: the login, then the join.
        other.WriteLine("/LOGIN#88#Other#3#34#bee_original#trail_basic_fire#20\n/MULTIPLAYER#OPEN");
        return other;
    }

    void EnterOpen()
    {
        Open(Room);
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeMulti").activeSelf));
        Play.Press(Menu("mainmenu_modeMulti/bt_open"));
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeTournament/bt_acept_multiplayer").activeSelf));
    }

    [Fact]
    public void EnteringAnOpenTournament_LogsInThenJoinsTheRoomAndShowsTheTournament()
    {
        EnterOpen(); // /LOGIN#OK opens the choice of tournament, /PARTIDA turns the start on
        // The login is the first line the server hears, before the join.
        lock (heard) Assert.StartsWith("/LOGIN#1234#Me#", heard[0]);
        Assert.True(Heard("/MULTIPLAYER#OPEN") && Heard("/PARTIDA"));
        Assert.Equal("OPEN", Conexion.typeGame);
        Assert.False(Menu("mainmenu_modeMulti").activeSelf || Menu("mainmenu_modeConecting").activeSelf);
    }

    [Fact]
    public void TheRoomsPlayersAreListed_AndAListThatComesAgainKeepsTheGoalTimes()
    {
        EnterOpen();
        Jugador[] players = Conexion.jugadores;
        Assert.Equal(2, players.Length);
        Assert.Equal((1234, "Me"), (players[0].id, players[0].nombre));
        Assert.Equal((77, "Rival", 4, 34, "bee_original", "trail_basic_fire", 40), (players[1].id, players[1].nombre, players[1].level, players[1].codCountry, players[1].skin, players[1].trail, players[1].points));
        Assert.Equal(0, Conexion.miNumPlayer);

        // Another player's phone joins the room and reaches the goal; then the room's list comes again.
        using var other = OtherPhoneJoins();
        // nulls keeps any null seen in any frame, so a list that holds a null even for one frame
        // fails the test later, after Seen has stopped on it.
        bool nulls = false;
        bool Seen(Func<Jugador[], bool> done) => Play.RunUntil(() => (nulls |= Conexion.jugadores.Contains(null)) || done(Conexion.jugadores));
        Assert.True(Seen(p => p.Length == 3));
        other.WriteLine("/GOAL#61.5");
        Assert.True(Seen(p => p[1].race_time == 61.5f));
        // A list that comes again replaces the Jugador objects, so a new reference shows it has
        // been applied.
        Jugador before = Conexion.jugadores[1];
        other.WriteLine("/MULTIPLAYER#OPEN");
        Assert.True(Seen(p => p[1] != before));
        Assert.False(nulls);
        // Player 88 keeps its 61.5 s from before the list came again, and the third player has no
        // time.
        Assert.Equal((88, 61.5f, 0f), (Conexion.jugadores[1].id, Conexion.jugadores[1].race_time, Conexion.jugadores[2].race_time));
    }

    // The room's race as the player starts it, with another player's phone in the room and the after-race screens that
    // the race's end loads: the race menu's start, the race's level with its content, then /GO's countdown up to the start.
    StreamWriter RoomsRace()
    {
        EnterOpen();
        var other = OtherPhoneJoins();
        Assert.True(Play.RunUntil(() => Conexion.jugadores.Length == 3));
        EndOfRaceTests.EndOfRacePrefab();
        EndOfRaceTests.RankingRacePrefab();
        MainMenuTests.StartRaceMenu();
        RaceTests.Bundle(info, "Nivel-1-3"); // the room's race only, not the player's last single race (Nivel-0-1)
        info.jetbee_cups[1].races[2].max_time = 15f; // as the server's cups give it; its last 10 s are the sudden death's
        info.usuario.hearts = info.usuario.maxHearts = 5;
        Play.Press(Menu("mainmenu_modeTournament/bt_acept_multiplayer"));
        Assert.True(Play.RunUntil(() => Conexion.multi_cup_selected == 1));
        Assert.True(Heard("/PREPARED#START"));
        Assert.Equal(2, Conexion.multi_race_selected);
        // The race menu draws the room's race, then lets the player start it; the race's level loads, with its content.
        GameObject start = null;
        // The start button may not exist yet while the race menu draws, hence the search inside
        // the wait.
        Assert.True(Play.RunUntil(() => (start = GameObject.Find("bt_start")) && start.GetComponent<Button>().enabled));
        Play.Press(start);
        Assert.True(Play.RunUntil(() => Application.loadedLevelName == "Nivel-1-3"));
        RaceTests.Content();
        // The race camera places the room's bees and tells the room it is ready; /GO starts the countdown, then the bee's position goes out.
        Assert.True(Play.RunUntil(() => Heard("/PREPARED#RACE")));
        Assert.NotNull(GameObject.Find("Rival1"));
        Camara race = null;
        // Camera.main can be missing while the level loads, hence the guard.
        Assert.True(Play.RunUntil(() => (race = Camera.main ? Camera.main.GetComponent<Camara>() : null) && race.GetRaceStartTime() > 0f));
        Assert.True(Play.RunUntil(() => { lock (heard) return heard.Any(l => l.StartsWith("/POS#1#")); })); // its place on the grid
        return other;
    }

    [Fact]
    public void TheRoomsRace_StartedFromTheRaceMenu_CountsDownOnGoSendsThePlayersPosition_AndRanksTheRoomByItsGoalTimes()
    {
        using var other = RoomsRace();
        // The other player reaches the goal in 9.75 s, then leaves the screen on its bonus run; the player flies to the goal.
        other.WriteLine("/GOAL#9.75\n/GOAL#-1.0\n/POS#3#4#0#0#1#0");
        Assert.True(Play.RunUntil(() => Conexion.jugadores[1].posicion.x == 3f));
        var bee = GameObject.Find("Player").GetComponent<Player>();
        // The touches are held until the bee has a race time, then cleared so no further taps
        // follow.
        Input.touches = RaceTests.Tap;
        Assert.True(Play.RunUntil(() => bee.bee_info.race_time > 0f));
        Input.touches = new Touch[0];
        // The -1.0 goal leaves the other player's 9.75 in place, and the rival with no goal keeps
        // 0.
        Assert.Equal((bee.bee_info.race_time, 9.75f, 0f), (Conexion.jugadores[0].race_time, Conexion.jugadores[1].race_time, Conexion.jugadores[2].race_time));
        // The room's ranking: the player first, the other second, the rival that never arrived out.
        int points = info.usuario.puntos_online;
        Assert.True(Play.RunUntil(() => GameObject.Find("ReminderBuyPowerUpNotificationPopup")));
        Play.Choose(GameObject.Find("ReminderBuyPowerUpNotificationPopup"), "home_ranking_but_cancel"); // no power-ups left
        Engine.Run(1000); // the room's after-race screens wait out the race's 15 s and its end times (Conexion.TE_end_*)
        Assert.True(Play.RunUntil(() => GameObject.Find("RankingRace") && GameObject.Find("77")));
        Transform ranking = GameObject.Find("RankingRace").transform;
        // The ranking is read top to bottom: a higher localPosition.y is a better place.
        Assert.Equal(new[] { "1234", "88", "77" }, new[] { "1234", "88", "77" }.OrderByDescending(id => ranking.Find(id).localPosition.y));
        Assert.Equal(new[] { false, false, true }, new[] { "1234", "88", "77" }.Select(id => ranking.Find(id + "/player_out").gameObject.activeSelf));
        Assert.Equal(points + 15 + 5, info.usuario.puntos_online); // first of an open room: its 15 points and the 5 of the entry back
    }

    [Fact]
    public void TheRoomsRace_GoesOnWithNoBeeAtTheGoal_AndInItsLast10SecondsARivalsGoalEndsThePlayersRace()
    {
        using var other = RoomsRace();
        // 6 s into the race of 15: its last 10 s, and with no bee at the goal the player's race goes on.
        Engine.Run(300);
        Assert.True(Conexion.inRace && GameObject.Find("Player") && !GameObject.Find("EndOfRace"));
        // The other player reaches the goal: the player, still on the grid, is taken to the end of the race.
        other.WriteLine("/GOAL#5.5");
        Assert.True(Play.RunUntil(() => GameObject.Find("EndOfRace")));
        Assert.False(Conexion.inRace);
        Assert.Null(GameObject.Find("Player"));
    }

    [Fact]
    public void AFriendsGame_IsListedInTheFriendsMenu_AndItsJoinSendsItsCode()
    {
        // One friend's game with 3 of 8 places taken; the second slot is left with no game.
        Open("{\"games\":[{\"codigo\":\"R-77\",\"nombre\":\"Colmena de Ana\",\"img\":\"\",\"capacidad\":\"3/8\"}]}");
        info.amigos.push(new Amigo { codigo = 5, nombre = "Ana" });
        // The friends' menu prefab: two slots for games, each with its join button.
        GameObject friends = Resources.Prefab("MainMenu/mainmenu_modeMultiFriends");
        // Two slots, so one shows the game and the other shows the empty state.
        for (int i = 0; i < 2; i++)
        {
            GameObject slot = Play.Child(friends, "GameInCurse");
            foreach (string text in new[] { "Name", "Capacity" }) Prefabs.Part(slot, text, typeof(TextMesh));
            Prefabs.Part(slot, "player_img");
            Play.Button(slot, "bt_join", typeof(MenuMultiSendAndLoad)).GetComponent<MenuMultiSendAndLoad>().accion = PeticionesMenuMulti.join_room;
        }
        friends.AddComponent(typeof(MenuMultiFriends));
        Play.Button(menu.gameObject, "mainmenu_modeMulti/bt_friends", typeof(MenuMultiSendAndLoad)).GetComponent<MenuMultiSendAndLoad>().accion = PeticionesMenuMulti.search_friends;
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeMulti").activeSelf));
        Play.Press(Menu("mainmenu_modeMulti/bt_friends"));
        Assert.True(Play.RunUntil(() => Heard("/FRIEND#5")));
        GameObject[] slots = null;
        // The friends menu is placed under the main menu. A name in the second slot shows that
        // both slots have been filled.
        Assert.True(Play.RunUntil(() => menu.transform.FindChild("mainmenu_modeMultiFriends")
            && EndOfRaceTests.Text((slots = Menu("mainmenu_modeMultiFriends").transform.Cast<Transform>().Select(t => t.gameObject).ToArray())[1], "Name") != ""));
        Assert.Equal(("Colmena de Ana", "3/8"), (EndOfRaceTests.Text(slots[0], "Name"), EndOfRaceTests.Text(slots[0], "Capacity")));
        // A slot with no game reads Available, 0/8, with its join button hidden.
        Assert.Equal(("Available", "0/8", false), (EndOfRaceTests.Text(slots[1], "Name"), EndOfRaceTests.Text(slots[1], "Capacity"), slots[1].transform.Find("bt_join").gameObject.activeSelf));
        Play.Press(slots[0].transform.Find("bt_join").gameObject);
        Assert.True(Play.RunUntil(() => Heard("/JOIN#R-77")));
    }

    [Fact]
    public void ARivalsPosition_IsAppliedToItsPlayer()
    {
        EnterOpen();
        Play.Press(Menu("mainmenu_modeTournament/bt_acept_multiplayer"));
        Jugador rival = null;
        Assert.True(Play.RunUntil(() => (rival = Conexion.jugadores[1]).actualizar));
        Assert.Equal((1.5f, -2.25f), (rival.posicion.x, rival.posicion.y));
        Assert.True(rival.bif_Flying);
        // Only rivals are updated from the room; the player's own entry never is.
        Assert.False(Conexion.jugadores[0].actualizar);
    }

    [Fact]
    public void LeavingTheTournament_SendsSalirAndGoesBackToTheChoiceOfTournament()
    {
        EnterOpen();
        Play.Press(Menu("mainmenu_header/bt_back"));
        Assert.True(Play.RunUntil(() => Heard("/SALIR#GAME") && Menu("mainmenu_modeMulti").activeSelf));
        // Leaving clears the game type and the player list.
        Assert.Equal("", Conexion.typeGame);
        Assert.Empty(Conexion.jugadores);
        Assert.False(Menu("mainmenu_modeTournament").activeSelf);
    }

    [Fact]
    public void WithNoServerRunning_NothingIsSentAndTheMenuStaysWhereItWas()
    {
        Open(null);
        // 100 frames with nothing listening: the menu must stay on its connecting screen.
        Engine.Run(100);
        Assert.True(Menu("mainmenu_modeConecting").activeSelf && !Menu("mainmenu_modeMulti").activeSelf);
        Assert.Equal("", Conexion.typeGame);
        Assert.Empty(Conexion.jugadores);
    }

    [Fact]
    public void GameCenterAchievements_AreAllCompletedAndResetByTheirCheatCodes()
    {
        string data = Play.NewFolder();
        LocalInfo local = Play.Start(Play.Server(data));
        // The order matters: the reset runs after everything has been completed, so the count
        // changes in both rounds and the wait below can end.
        foreach (string code in new[] { "allach", "achto0" })
        {
            // The server's answer to the cheat carries the code being tried as its type.
            File.WriteAllText(Path.Combine(data, "aplicarCheto.json"), "{\"end\":\"OK\",\"aplicarCheto\":{\"Status\":\"OK\",\"chetoNew\":{\"tipo\":\"" + code + "\",\"valor\":0}}}");
            int before = GameCenterSingleton.Instance.GetAchievementsCompletedLength();
            local.probarCheto(code);
            Assert.True(Play.RunUntil(() => GameCenterSingleton.Instance.GetAchievementsCompletedLength() != before));
            int expected = code == "allach" ? GameCenterSingleton.Instance.GetAllAchivementsLength() : 0;
            Assert.Equal(expected, GameCenterSingleton.Instance.GetAchievementsCompletedLength());
            Assert.Equal(code == "allach", GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.052"));
        }
        // The full count that the allach round must reach.
        Assert.Equal(52, GameCenterSingleton.Instance.GetAllAchivementsLength());
    }
}
