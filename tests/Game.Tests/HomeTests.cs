using System;
using System.IO;
using UnityEngine;
using Xunit;

// The home: the player's furniture placed and scored, and a neighbour's home visited.
public class HomeTests : IDisposable
{
    public void Dispose()
    {
        // A finger left down by a failed drag would stay down into the next test. Leaving a
        // neighbour's home also stops time until its popup is answered.
        Input.touches = new Touch[0];
        Time.timeScale = 1f;
    }

    static LocalInfo Start(string url = "")
    {
        LocalInfo info = Play.Start(url);
        // Pictures and furniture look-ups need the catalogue, so this waits until it has loaded.
        Assert.True(Play.RunUntil(() => info.mueblesDB.Count > 0));
        return info;
    }

    // The score panel of the home as the scene holds it, with its floor bonuses.
    static UpdateHomeScore ScorePanel(GameObject parent)
    {
        GameObject panel = Play.Child(parent, "home_score");
        Play.Child(panel, "home_score_text", typeof(TextMesh));
        GameObject bonus = Play.Child(panel, "home_current_bonus");
        Play.Child(bonus, "home_bonuscombo_text", typeof(TextMesh));
        foreach (string b in new[] { "home_bonus_color", "home_bonus_category", "home_bonus_colection" }) Play.Child(bonus, b);
        Play.Child(Play.Child(panel, "home_current_points"), "home_points_text", typeof(TextMesh));
        Play.Child(panel, "home_fullroom");
        var score = (UpdateHomeScore)panel.AddComponent(typeof(UpdateHomeScore));
        // The 14 floor bonuses of each kind are worth 10 points at multiplier 1. Two of them lift
        // 40 points of furniture to a score of 60.
        for (int i = 0; i < 14; i++)
        {
            score.bonus_color[i] = new FloorBonus { points = 10, mult = 1 };
            score.bonus_category[i] = new FloorBonus { points = 10, mult = 1 };
            score.bonus_colection[i] = new FloorBonus { points = 10, mult = 1 };
        }
        return score;
    }

    // MenuPrincipalHome: the home's menu that RecargaCasa puts before the camera, with its Shop and My Home buttons.
    static void MenuPrincipalHome()
    {
        GameObject menu = Resources.Prefab("MenuPrincipalHome");
        Prefabs.Part(menu, "Menu Principal/contador/Texto Puntos", typeof(TextMesh));
        Prefabs.Part(menu, "Menu Principal/Upgrade Home/Texto Upgrade", typeof(TextMesh));
        Prefabs.Part(menu, "Menu Principal/Header");
        Play.Button(menu, "Menu Principal/Botones/Shop", typeof(MenuHomeGoToShop));
        ((AbrirHomeMenu)Play.Button(menu, "Menu Principal/Botones/My Home", typeof(AbrirHomeMenu)).GetComponent(typeof(AbrirHomeMenu))).menu = MenuCasa.miCasa;
        foreach (string m in new[] { "Ranking", "Daily Score", "Weekly Bonus", "NextGift" }) Prefabs.Part(menu, m);
        menu.AddComponent(typeof(MenuPrincipalHome));
    }

    // The bee (Player) that the home loads, and a room of the home (DulceHogar/Habitacion) with its floors,
    // solid, their tops 0.82 above the room as homeMouse's floor heights say.
    static void HomePrefabs()
    {
        Prefabs.NotificationPopup();
        Prefabs.LoadingScreen();
        MenuPrincipalHome();
        Prefabs.Player();
        GameObject room = Resources.Prefab("DulceHogar/Habitacion");
        foreach (string floor in new[] { "suelo", "par", "inpar" })
        {
            // The floor's centre at 0.32 plus half its unit height gives its top at 0.82. Its
            // width of 30 spans homeMouse's minX -15 to maxX 15.
            GameObject f = Prefabs.Part(room, floor, typeof(BoxCollider));
            f.transform.localPosition = new Vector3(0f, 0.32f, 0f);
            f.transform.localScale = new Vector3(30f, 1f, 10f);
        }
        foreach (string p in new[] { "tejado/Decorado", "pared/Pared", "pared/sueloUp", "pared/sueloDown" }) Prefabs.Part(room, p);
    }

    // The furniture's pictures, downloaded before onto the device.
    internal static void Pictures(LocalInfo info)
    {
        foreach (string dir in new[] { "img/muebles", "img/muebles_inv" })
        {
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, dir));
            foreach (Mueble m in info.mueblesDB.Values)
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, dir, m.imagen), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
        }
    }

    // DulceHogar: the home's camera as the scene holds it, its edit controls and home loading off until a home is entered.
    internal static GameObject HomeScene(LocalInfo info)
    {
        HomePrefabs();
        Pictures(info);
        var cam = new GameObject("CamaraHome", typeof(Camera), typeof(AudioSource), typeof(FadeMusica)) { tag = "MainCamera" };
        // The camera stays inactive until every component and field below is set, so none of them
        // runs with missing references.
        cam.SetActive(false);
        GameObject sky = Play.Child(cam, "Fondo");
        foreach (string p in new[] { "sky_bg", "hojas_menu", "nubes_menu" }) Play.Child(sky, p);
        var fondo = (FondoHome)sky.AddComponent(typeof(FondoHome));
        fondo.menu_deco = Resources.Prefab("hoja");
        fondo.home_deco = new[] { Resources.Prefab("nube") };
        foreach (string p in new[] { "Home", "Kamcord", "Challenge" }) Play.Child(cam, p);
        Play.Button(cam, "Edit", typeof(homeEditButton));
        Play.Button(cam, "Exit", typeof(homeExitButton));
        Play.Child(cam, "Eliminar", typeof(EliminarMueble));
        GameObject inventory = Play.Child(cam, "Inventario");
        Play.Child(inventory, "Fondo_Central");
        Play.Button(inventory, "Options", typeof(homeOptionButton));
        Play.Button(inventory, "Categoria0", typeof(homeCategoriesButton));
        GameObject items = Play.Child(inventory, "Items", typeof(BoxCollider), typeof(MenuScrollStrip));
        ((ControladorInventario)inventory.AddComponent(typeof(ControladorInventario))).idInventario = new[] { inventory.transform.Find("Categoria0").gameObject };
        ScorePanel(cam);
        // The prefabs that the camera's components hold: an empty piece of furniture and an inventory slot.
        GameObject empty = Resources.Prefab("MuebleVacio");
        empty.tag = "Mueble";
        Prefabs.Part(empty, "Box", typeof(BoxCollider));
        foreach (Type t in new[] { typeof(MeshRenderer), typeof(Rigidbody), typeof(InfoMueble) }) empty.AddComponent(t);
        GameObject slot = Resources.Prefab("ItemInventario");
        Prefabs.Part(slot, "Informacion/Nombre", typeof(TextMesh));
        Prefabs.Part(slot, "Informacion/Cantidad", typeof(TextMesh));
        Prefabs.Part(slot, "Informacion", typeof(InfoMueble));
        ((CamaraPlayer)cam.AddComponent(typeof(CamaraPlayer))).enabled = false;
        cam.AddComponent(typeof(RecargaCasa));
        var carga = (CargaInicial)cam.AddComponent(typeof(CargaInicial));
        carga.muebleVacio = empty;
        carga.enabled = false;
        var mouse = (homeMouse)cam.AddComponent(typeof(homeMouse));
        mouse.items = items;
        mouse.itemInventario = slot;
        mouse.muebleVacio = empty;
        mouse.minX = -15f;
        mouse.maxX = 15f;
        mouse.enabled = false;
        cam.SetActive(true);
        Engine.Run(5);
        return cam;
    }

    [Fact]
    public void A_piece_of_the_home_is_moved_and_dropped_on_a_floor_and_another_stored_back()
    {
        LocalInfo info = Start();
        info.usuario.SetVisited(FirstVisit.TutoSweetHome);   // the home's tutorial done before
        info.last_date_weekly_bonus = DateTime.Today;         // and today's weekly bonus taken
        GameObject cam = HomeScene(info);
        Accept("FirstVisitNotificationPopup", 0);   // MaryBee's welcome to the home's menu
        Play.Press(GameObject.Find("MenuPrincipalHome/Menu Principal/Botones/My Home"));
        var mouse = (homeMouse)cam.GetComponent(typeof(homeMouse));
        // The home is ready only when the loading is complete and the loading screen is gone.
        Assert.True(Play.RunUntil(() => ((CargaInicial)cam.GetComponent(typeof(CargaInicial))).CargaCompleta() && GameObject.Find("LoadingScreen") == null));
        Assert.Null(GameObject.Find("MenuPrincipalHome"));
        GameObject sofa = ((MueblePos)info.muebles_casa[0]).obj_mueble, table = ((MueblePos)info.muebles_casa[1]).obj_mueble;
        Assert.Equal("Habitacion 0", sofa.transform.parent.name);
        Assert.Equal(-4.8f, sofa.transform.position.y, 2);
        Assert.Equal(60, info.usuario.home_score);   // the sofa 20, table 15 and pot 5, and their category's and collection's bonuses
        Accept("FirstVisitNotificationPopup", 0);   // and to the house, which stops the game until accepted

        // Edit wakes the furniture: the saved sofa, table and pot fall onto the ground floor (its top at -7.01).
        Play.Press(GameObject.Find("Edit"));
        Assert.True(Play.RunUntil(() => mouse.modoEdicion));
        Engine.Run(100);
        // The ground floor's top at -7.01 plus half of MuebleVacio's unit Box gives -6.51.
        foreach (MueblePos m in info.muebles_casa) Assert.Equal(-6.51f, m.obj_mueble.transform.position.y, 2);

        // The sofa taken by the finger to x 3 and let go above the floor: it falls onto it there, and is saved.
        Drag(sofa.transform.position, new Vector3(3f, -6f, 0f));
        Assert.Equal(3f, sofa.transform.position.x, 2);
        Assert.Equal(-6.51f, sofa.transform.position.y, 2);
        string folder = Application.persistentDataPath;
        // The saved x may read 2.99… instead of 3 because of float round-off, so the pattern
        // accepts both.
        Assert.Matches("{\"codmue\":136,\"posX\":(3|2\\.99+[0-9]?),\"posY\":-4,", File.ReadAllText(Path.Combine(folder, "JB_MueblesPos.json")));   // where it was let go
        // The table taken down onto the inventory bar leaves the home for the inventory (homeMouse.incrementar).
        Drag(table.transform.position, mouse.items.transform.position);
        // Unity's equality makes a destroyed object equal null.
        Assert.True(table == null);
        Assert.DoesNotContain(info.muebles_casa.ToArray(), m => ((MueblePos)m).mueble == 444);
        Assert.Contains("{\"codmue\":444,\"unidades\":1}", File.ReadAllText(Path.Combine(folder, "JB_MueblesInv.json")));
        // Storing the table takes away only its own 15 points. The category and collection bonuses
        // stay.
        Assert.Equal(60 - 15, info.usuario.home_score);
    }

    [Fact]
    public void A_neighbours_home_is_visited_from_the_ranking_and_voted_on_leaving()
    {
        string data = Play.NewFolder();
        // The neighbour's values come as strings. Two pieces sit on floors 0 and 1 with one wall
        // for each floor, and "votarcasa":"S" asks for a vote on leaving.
        File.WriteAllText(Path.Combine(data, "Vecinos.json"),
            "{\"end\":\"OK\",\"mueblesPos\":{\"muebles\":[{\"codmue\":\"136\",\"posX\":\"1.5\",\"posY\":\"-6\",\"posZ\":\"-0.1\",\"piso\":\"0\"}," +
            "{\"codmue\":\"83\",\"posX\":\"-2\",\"posY\":\"0.5\",\"posZ\":\"-0.1\",\"piso\":\"1\"}]}," +
            "\"casa\":{\"paredes\":[\"349\",\"351\"]},\"Visitas\":{\"numVisitas\":\"3\"},\"obtenerPremio\":\"N\",\"votarcasa\":\"S\"}");
        LocalInfo info = Start(Play.Server(data));
        GameObject cam = HomeScene(info);
        Accept("FirstVisitNotificationPopup", 0);
        // A slot of the home ranking as HomeRanking makes it from the server's list: its Home button visits player 77.
        GameObject visit = Play.Button(new GameObject("Posicion 2"), "Home", typeof(VisitHome));
        ((VisitHome)visit.GetComponent(typeof(VisitHome))).idCasa = 77;
        Play.Press(visit);
        Accept("NotificationPopup", 0);   // "visit house"
        Assert.NotNull(GameObject.Find("LoadingScreen"));
        Assert.True(Play.RunUntil(() => ((CargaInicial)cam.GetComponent(typeof(CargaInicial))).CargaCompleta() && GameObject.Find("LoadingScreen") == null));

        // The neighbour's two floors with its walls, and its pieces in them; the player's own home and edit controls untouched.
        Assert.Equal(77, info.visitar_vecino);
        Assert.Equal("Habitacion 1", ((MueblePos)info.muebles_vecino[1]).obj_mueble.transform.parent.name);
        Assert.NotNull(GameObject.Find("Habitaciones/Habitacion 0/suelo"));
        // The player's own three pieces stay in muebles_casa during the visit.
        Assert.Equal(3, info.muebles_casa.Count);
        Assert.Null(GameObject.Find("Edit"));
        Assert.NotNull(GameObject.Find("PlayerHome"));

        // Leaving asks for a vote (the server said so); "great" sends it and goes back to the home's menu.
        var mouse = (homeMouse)cam.GetComponent(typeof(homeMouse));
        Assert.True(mouse.votar);
        Play.Press(GameObject.Find("Exit"));
        // The game stops while the vote popup is open.
        Assert.Equal(0f, Time.timeScale);
        Accept("NotificationPopup", 0);
        // The first button, "great", gives the home a score of 1.
        Assert.Equal(1, ((CargaInicial)cam.GetComponent(typeof(CargaInicial))).puntuacion_casa);
        Assert.True(Play.RunUntil(() => GameObject.Find("MenuPrincipalHome") != null));
        Assert.True(Play.RunUntil(() => GameObject.Find("LoadingScreen") == null));
        Assert.Null(GameObject.Find("Habitaciones"));
        Assert.Empty(info.muebles_vecino);
    }

    // A button of a popup pressed.
    internal static void Accept(string popup, int button)
    {
        Play.Press((GameObject)((NotificationPopup)GameObject.Find(popup).GetComponent(typeof(NotificationPopup))).current_buttons[button]);
    }

    // The player's finger put on a point of the home, moved to another and lifted.
    internal static void Drag(Vector3 from, Vector3 to)
    {
        Camera cam = Camera.main;
        // The finger is down alone for one frame before it moves. Otherwise the press would never
        // be seen as a start.
        Input.touches = new[] { new Touch { position = cam.WorldToScreenPoint(from), phase = TouchPhase.Began } };
        Engine.Step();
        Input.touches = new[] { new Touch { position = cam.WorldToScreenPoint(to), phase = TouchPhase.Moved } };
        Engine.Run(3);
        // No touches means the finger is lifted. The 100 frames let the piece fall and be saved.
        Input.touches = new Touch[0];
        Engine.Run(100);
    }

    [Fact]
    public void The_main_menus_home_button_flies_the_bee_away_and_loads_the_home()
    {
        LocalInfo info = Start();
        info.usuario.level = 3;
        // The home unlocks at level 2 and the player is at level 3, so the button is open.
        info.bloqueo_nivel = new[] { new Bloqueo { name = "home", nivel = 2 } };
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("bee_flying", typeof(MeshRenderer), typeof(AnimacionSheet));
        var home = Play.Button(null, "Home", typeof(MainMenuHome));
        Engine.Run(50);

        ((Button)home.GetComponent(typeof(Button))).apretar();
        ((Button)home.GetComponent(typeof(Button))).soltar(true);
        Assert.True(Play.RunUntil(() => info.level_should_load == "DulceHogar"));
        Assert.Equal(TiposPantallas.MenuHome, info.getDestiniLoad());
        // The bee flies off to the left before the home loads.
        Assert.True(GameObject.Find("bee_flying").transform.position.x < -5f);
    }
}
