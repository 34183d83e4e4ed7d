using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Multiplayer (issue 14): the connection Conexion against the multiplayer server stand-in (GameServer.StartMultiplayer),
// reached through the main menu's buttons as the scene holds them.
public class MultiplayerTests : IDisposable
{
    const string Room = "{\"cup\":2,\"race\":3,\"players\":[{\"id\":77,\"name\":\"Rival\",\"level\":4,\"country\":34,\"skin\":\"5\",\"trail\":\"2\",\"points\":40,\"x\":1.5,\"y\":-2.25}]}";

    LocalInfo info;
    MainMenu menu;
    List<string> heard = new List<string>();

    public void Dispose() => Engine.Reset();

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    GameObject Menu(string path) => menu.transform.FindChild(path).gameObject;

    // The first scene with the main menu's multiplayer content, as the scene holds it; the server runs when a room is given.
    void Open(string room)
    {
        int port = FreePort();
        if (room != null)
        {
            string data = Play.NewFolder();
            File.WriteAllText(Path.Combine(data, "Room.json"), room);
            heard = GameServer.StartMultiplayer(port, data);
        }
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Play.NewFolder());
        info = Program.Open("");
        info.url_game_server = "127.0.0.1";
        info.port_game_server = port;
        info.sonidos_menu = Enumerable.Range(0, 8).Select(i => (AudioClip)Resources.Load("sound" + i, typeof(AudioClip))).ToArray();
        menu = (MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
        menu.header_label_tex = new Texture2D[12];
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        foreach (string top in new[] { "mainmenu_header", "mainmenu_marquee", "mainmenu_infopanel", "mainmenu_modeselect", "mainmenu_modeMulti", "mainmenu_modeConecting", "mainmenu_modeTournament" })
        {
            Make(menu.transform, top);
            if (top != "mainmenu_header") Menu(top).SetActive(false);
        }
        Make(menu.transform, "mainmenu_header/mainmenu_header_label");
        Make(menu.transform, "mainmenu_header/bt_home");
        Button("mainmenu_header/bt_back", typeof(MainMenuBack));
        Make(menu.transform, "mainmenu_modeConecting/bee_round");
        Button("mainmenu_modeMulti/bt_open", typeof(MenuMultiSendAndLoad));
        Button("mainmenu_modeTournament/bt_acept_multiplayer", typeof(MenuMultiStartGame));
        Make(menu.transform, "mainmenu_modeTournament/info_bar/Waiting for more bees...").AddComponent(typeof(TextMesh));
        Make(menu.transform, "mainmenu_modeTournament/jugadores");
        Menu("mainmenu_modeTournament").AddComponent(typeof(MenuMultiModeTournament));
        Engine.Step();
        info.usuario.idUser = 1234;
        info.usuario.name = "Me";
        info.usuario.SetVisited(FirstVisit.Multiplayer);
        // What MainMenuMultiPlayer.conectar does with its prefab (prefabs are not written): the connection object, then findMultiplayer.
        new GameObject("multiplayerConnection", typeof(Conexion));
        menu.StartCoroutine(menu.findMultiplayer(true));
    }

    static GameObject Make(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.FindChild(name);
            if (!child)
            {
                child = new GameObject(name, typeof(MeshRenderer)).transform;
                child.parent = parent;
            }
            parent = child;
        }
        return parent.gameObject;
    }

    void Button(string path, Type callback)
    {
        GameObject go = Make(menu.transform, path);
        go.AddComponent(callback);
        ((Button)go.AddComponent(typeof(Button))).accion = callback.Name;
    }

    Conexion Conexion => (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));

    void Press(string path)
    {
        Engine.Run(40); // the button's cooldown
        var button = (Button)Menu(path).GetComponent(typeof(Button));
        button.apretar();
        button.soltar(true);
    }

    bool Heard(string line) { lock (heard) return heard.Contains(line); }

    void EnterOpen()
    {
        Open(Room);
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeMulti").activeSelf));
        Press("mainmenu_modeMulti/bt_open");
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeTournament/bt_acept_multiplayer").activeSelf));
    }

    [Fact]
    public void EnteringAnOpenTournament_LogsInThenJoinsTheRoomAndShowsTheTournament()
    {
        Open(Room);
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeMulti").activeSelf)); // /LOGIN#OK opens the choice of tournament
        lock (heard) Assert.StartsWith("/LOGIN#1234#Me#", heard[0]);
        Press("mainmenu_modeMulti/bt_open");
        Assert.True(Play.RunUntil(() => Menu("mainmenu_modeTournament/bt_acept_multiplayer").activeSelf)); // /PARTIDA turns the start on
        Assert.True(Heard("/MULTIPLAYER#OPEN") && Heard("/PARTIDA"));
        Assert.Equal("OPEN", Conexion.typeGame);
        Assert.False(Menu("mainmenu_modeMulti").activeSelf || Menu("mainmenu_modeConecting").activeSelf);
    }

    [Fact]
    public void TheRoomsPlayersAreListed_TheClientFirstThenTheRival()
    {
        EnterOpen();
        Jugador[] players = Conexion.jugadores;
        Assert.Equal(2, players.Length);
        Assert.Equal((1234, "Me"), (players[0].id, players[0].nombre));
        Assert.Equal((77, "Rival", 4, 34, "5", "2", 40), (players[1].id, players[1].nombre, players[1].level, players[1].codCountry, players[1].skin, players[1].trail, players[1].points));
        Assert.Equal(0, Conexion.miNumPlayer);
    }

    [Fact]
    public void TheStartButton_SendsPreparedAndTakesTheRoomsRace()
    {
        EnterOpen();
        Press("mainmenu_modeTournament/bt_acept_multiplayer");
        Assert.True(Play.RunUntil(() => Conexion.multi_cup_selected == 2));
        Assert.True(Heard("/PREPARED#START"));
        Assert.Equal(3, Conexion.multi_race_selected);
        Assert.Equal(TiposPantallas.MenuMultiplayerStartRace, info.getDestiniLoad());
    }

    [Fact]
    public void ARivalsPosition_IsAppliedToItsPlayer()
    {
        EnterOpen();
        Press("mainmenu_modeTournament/bt_acept_multiplayer");
        Jugador rival = null;
        Assert.True(Play.RunUntil(() => (rival = Conexion.jugadores[1]).actualizar));
        Assert.Equal((1.5f, -2.25f), (rival.posicion.x, rival.posicion.y));
        Assert.True(rival.bif_Flying);
        Assert.False(Conexion.jugadores[0].actualizar);
    }

    [Fact]
    public void LeavingTheTournament_SendsSalirAndGoesBackToTheChoiceOfTournament()
    {
        EnterOpen();
        Press("mainmenu_header/bt_back");
        Assert.True(Play.RunUntil(() => Heard("/SALIR#GAME") && Menu("mainmenu_modeMulti").activeSelf));
        Assert.Equal("", Conexion.typeGame);
        Assert.Empty(Conexion.jugadores);
        Assert.False(Menu("mainmenu_modeTournament").activeSelf);
    }

    [Fact]
    public void WithNoServerRunning_NothingIsSentAndTheMenuStaysWhereItWas()
    {
        Open(null);
        Engine.Run(100);
        Assert.False(Menu("mainmenu_modeMulti").activeSelf);
        Assert.Equal("", Conexion.typeGame);
        Assert.Empty(Conexion.jugadores);
    }

    [Fact]
    public void GameCenterAchievements_AreAllCompletedAndResetByTheirCheatCodes()
    {
        string data = Play.NewFolder();
        LocalInfo local = Play.Start(Play.Server(data));
        foreach (string code in new[] { "allach", "achto0" })
        {
            File.WriteAllText(Path.Combine(data, "aplicarCheto.json"), "{\"end\":\"OK\",\"aplicarCheto\":{\"Status\":\"OK\",\"chetoNew\":{\"tipo\":\"" + code + "\",\"valor\":0}}}");
            int before = GameCenterSingleton.Instance.GetAchievementsCompletedLength();
            local.probarCheto(code);
            Assert.True(Play.RunUntil(() => GameCenterSingleton.Instance.GetAchievementsCompletedLength() != before));
            int expected = code == "allach" ? GameCenterSingleton.Instance.GetAllAchivementsLength() : 0;
            Assert.Equal(expected, GameCenterSingleton.Instance.GetAchievementsCompletedLength());
            Assert.Equal(code == "allach", GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.052"));
        }
        Assert.Equal(52, GameCenterSingleton.Instance.GetAllAchivementsLength());
    }
}
