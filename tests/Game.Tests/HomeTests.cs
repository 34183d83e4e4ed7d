using System;
using System.IO;
using UnityEngine;
using Xunit;

// The home: the player's furniture placed and scored, and a neighbour's home visited.
public class HomeTests
{
    static LocalInfo Start(string url = "")
    {
        LocalInfo info = Play.Start(url);
        Assert.True(Play.RunUntil(() => info.mueblesDB.Count > 0));
        info.sonidos_menu = new AudioClip[16];
        for (int i = 0; i < 16; i++) info.sonidos_menu[i] = (AudioClip)Resources.Load("sound" + i, typeof(AudioClip));
        return info;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.parent = parent.transform;
        return go;
    }

    // The score panel of the home as the scene holds it, with its floor bonuses.
    static UpdateHomeScore ScorePanel(GameObject parent)
    {
        var panel = new GameObject("home_score");
        if (parent != null) panel.transform.parent = parent.transform;
        Child(panel, "home_score_text", typeof(TextMesh));
        GameObject bonus = Child(panel, "home_current_bonus");
        Child(bonus, "home_bonuscombo_text", typeof(TextMesh));
        Child(bonus, "home_bonus_color");
        Child(bonus, "home_bonus_category");
        Child(bonus, "home_bonus_colection");
        Child(Child(panel, "home_current_points"), "home_points_text", typeof(TextMesh));
        Child(panel, "home_fullroom");
        var score = (UpdateHomeScore)panel.AddComponent(typeof(UpdateHomeScore));
        for (int i = 0; i < 14; i++)
        {
            score.bonus_color[i] = new FloorBonus { points = 10, mult = 1 };
            score.bonus_category[i] = new FloorBonus { points = 10, mult = 1 };
            score.bonus_colection[i] = new FloorBonus { points = 10, mult = 1 };
        }
        return score;
    }

    [Fact]
    public void A_piece_from_the_inventory_is_placed_in_the_home_scored_and_saved()
    {
        LocalInfo info = Start();
        // The furniture's pictures, downloaded before onto the device.
        foreach (string dir in new[] { "img/muebles", "img/muebles_inv" })
        {
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, dir));
            foreach (Mueble m in info.mueblesDB.Values)
            {
                string file = m.imagen;
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, dir, file), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            }
        }
        // The home scene: the player's bee, the rooms, and the camera with its inventory, trash and score.
        new GameObject("PlayerHome", typeof(Player));
        var rooms = new GameObject("Habitaciones");
        Child(rooms, "Habitacion 0");
        Child(rooms, "Habitacion 1");
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Child(cam, "Edit");
        Child(cam, "Kamcord");
        Child(cam, "Eliminar", typeof(EliminarMueble));
        GameObject inventory = Child(cam, "Inventario");
        var tabs = (ControladorInventario)inventory.AddComponent(typeof(ControladorInventario));
        tabs.idInventario = new[] { Child(inventory, "Categoria0", typeof(MeshRenderer), typeof(Button), typeof(homeCategoriesButton)) };
        Child(inventory, "Fondo_Central", typeof(MeshRenderer));
        Child(inventory, "Options", typeof(MeshRenderer), typeof(Button), typeof(homeOptionButton));
        GameObject items = Child(inventory, "Items", typeof(BoxCollider), typeof(MenuScrollStrip));
        ScorePanel(cam);
        var empty = new GameObject("MuebleVacio", typeof(MeshRenderer), typeof(Rigidbody), typeof(InfoMueble)) { tag = "Mueble" };
        Child(empty, "Box", typeof(BoxCollider));
        var slot = new GameObject("ItemInventario");
        GameObject slotInfo = Child(slot, "Informacion", typeof(InfoMueble));
        Child(slotInfo, "Nombre", typeof(TextMesh));
        Child(slotInfo, "Cantidad", typeof(TextMesh));
        // The camera's components all there before it wakes, as in the scene.
        cam.SetActive(false);
        var carga = (CargaInicial)cam.AddComponent(typeof(CargaInicial));
        carga.muebleVacio = empty;
        var mouse = (homeMouse)cam.AddComponent(typeof(homeMouse));
        mouse.items = items;
        mouse.itemInventario = slot;
        mouse.muebleVacio = empty;
        cam.SetActive(true);
        Engine.Step();

        // The saved home loads: its three pieces in their rooms, then the inventory bar.
        Assert.True(Play.RunUntil(() => items.transform.Find("ItemInventario0") != null));
        for (int i = 0; i < 3; i++)
            Assert.Equal("Habitacion 0", ((MueblePos)info.muebles_casa[i]).obj_mueble.transform.parent.name);
        int score = info.usuario.home_score;
        Assert.True(score > 0);
        Assert.Equal("Wooden Chair", ((TextMesh)items.transform.Find("ItemInventario0/Informacion/Nombre").GetComponent(typeof(TextMesh))).text);

        // The chair taken out of the inventory and anchored in the home.
        mouse.StartCoroutine(mouse.SacarMuebleInventario(0));
        Assert.True(Play.RunUntil(() => info.muebles_inventario.Count == 1));
        Assert.NotNull(carga.ultimoMuebleGenerado);
        mouse.AnclarMuebleTutorial(2f, -4f);
        Engine.Run(5);

        Assert.Equal(4, info.muebles_casa.Count);
        var chair = (MueblePos)info.muebles_casa[3];
        Assert.Equal(83, chair.mueble);
        Assert.True(chair.piso >= 0);
        Assert.Equal("Habitacion " + chair.piso, chair.obj_mueble.transform.parent.name);
        Assert.True(info.usuario.home_score > score);
        string folder = Application.persistentDataPath;
        Assert.Contains("{\"codmue\":83,\"posX\":", File.ReadAllText(Path.Combine(folder, "JB_MueblesPos.json")));
        Assert.DoesNotContain("\"codmue\":83,", File.ReadAllText(Path.Combine(folder, "JB_MueblesInv.json")));
    }

    [Fact]
    public void The_home_score_counts_the_saved_furniture_and_a_piece_placed_on_its_floor()
    {
        LocalInfo info = Start();
        UpdateHomeScore score = ScorePanel(null);
        Engine.Step();

        // Floor 0 holds the sofa (20), the table (15) and the pot (5): one category and one collection, 3 each.
        score.RecomputeHomeScore(-1, null, 0);
        Assert.Equal(40 + 10 + 10, info.usuario.home_score);
        Assert.Equal("00060", ((TextMesh)score.transform.Find("home_score_text").GetComponent(typeof(TextMesh))).text);

        // A chair (10) placed on floor 0 repeats the table's colour; a second sofa adds nothing.
        info.muebles_casa.Add(new MueblePos { mueble = 83, piso = 0 });
        info.muebles_casa.Add(new MueblePos { mueble = 136, piso = 0 });
        score.RecomputeHomeScore(0, (Mueble)info.mueblesDB[83], 1);
        Assert.Equal(50 + 10 + 10 + 10, info.usuario.home_score);
        Assert.Equal(80, score.home_score);
    }

    [Fact]
    public void A_neighbours_home_is_visited_from_the_servers_answer()
    {
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "Vecinos.json"),
            "{\"end\":\"OK\",\"mueblesPos\":{\"muebles\":[{\"codmue\":\"136\",\"posX\":\"1.5\",\"posY\":\"-6\",\"posZ\":\"-0.1\",\"piso\":\"0\"}," +
            "{\"codmue\":\"83\",\"posX\":\"-2\",\"posY\":\"0.5\",\"posZ\":\"-0.1\",\"piso\":\"1\"}]}," +
            "\"casa\":{\"paredes\":[\"349\",\"351\"]},\"Visitas\":{\"numVisitas\":\"3\"},\"obtenerPremio\":\"N\",\"votarcasa\":\"S\"}");
        LocalInfo info = Start(Play.Server(data));
        // The home's camera, with its edit controls off while visiting.
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var mouse = (homeMouse)cam.AddComponent(typeof(homeMouse));
        mouse.enabled = false;
        Engine.Step();

        // What RecargaCasa.EnterVisitHome does once its loading screen (a prefab) is up.
        info.visitar_vecino = 77;
        info.getCasaVecino();
        Assert.True(Play.RunUntil(() => info.muebles_vecino.Count == 2));
        Assert.Equal(83, ((MueblePos)info.muebles_vecino[1]).mueble);
        Assert.Equal(1, ((MueblePos)info.muebles_vecino[1]).piso);
        Assert.Equal(-2f, ((MueblePos)info.muebles_vecino[1]).pos.x);
        Assert.Equal(2, info.casa_vecino.Count);
        Assert.Equal(351, Convert.ToInt32(info.casa_vecino[1]));
        Assert.True(mouse.votar);
        Assert.False(mouse.recompensa);
        Assert.Equal(3, info.muebles_casa.Count);
    }

    [Fact]
    public void The_main_menus_home_button_flies_the_bee_away_and_loads_the_home()
    {
        LocalInfo info = Start();
        info.usuario.level = 3;
        info.bloqueo_nivel = new[] { new Bloqueo { name = "home", nivel = 2 } };
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("bee_flying", typeof(MeshRenderer), typeof(AnimacionSheet));
        var home = new GameObject("Home", typeof(MeshRenderer), typeof(Button));
        ((Button)home.GetComponent(typeof(Button))).accion = "MainMenuHome";
        home.AddComponent(typeof(MainMenuHome));
        Engine.Run(50);

        ((Button)home.GetComponent(typeof(Button))).apretar();
        ((Button)home.GetComponent(typeof(Button))).soltar(true);
        Assert.True(Play.RunUntil(() => info.level_should_load == "DulceHogar"));
        Assert.Equal(TiposPantallas.MenuHome, info.getDestiniLoad());
        Assert.True(GameObject.Find("bee_flying").transform.position.x < -5f);
    }
}
