using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tutorial race, the how-to-play pages, pause and continue, and the cheat panel.
public class TutorialTests : IDisposable
{
    public void Dispose()
    {
        Input.touches = new Touch[0];
        Input.mouseButton = new bool[3];
        Input.mouseButtonDown = new bool[3];
        Screen.width = 800;
        Screen.height = 480;
        Time.timeScale = 1f;
    }

    static void Press(GameObject button)
    {
        Engine.Run(40);
        var b = button.GetComponent<Button>();
        b.apretar();
        b.soltar(true);
        Engine.Run(20);
    }

    static GameObject Camera()
    {
        var cam = new GameObject("Camera", typeof(Camera), typeof(AudioSource));
        cam.tag = "MainCamera";
        return cam;
    }

    [Fact]
    public void A_cheat_code_typed_on_the_keys_is_sent_and_the_servers_answer_applied()
    {
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "aplicarCheto.json"),
            "{\"end\":\"OK\",\"aplicarCheto\":{\"Status\":\"OK\",\"chetoNew\":{\"tipo\":\"inccoi\",\"valor\":1000}}}");
        LocalInfo info = Play.Start(Play.Server(data));
        info.sonidos_menu = MainMenuTests.Sounds();
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        Camera();
        // The cheat panel as the scene holds it under the main menu: the display, its keys and the floor.
        GameObject cheats = Play.Child(GameObject.Find("Menu Principal"), "mainmenu_cheatpanel");
        Play.Child(cheats, "suelo");
        var panelObject = new GameObject("panel", typeof(MeshRenderer), typeof(Rigidbody));
        panelObject.transform.parent = cheats.transform;
        Play.Child(panelObject, "display");
        Play.Child(panelObject, "cheat_text_checking");
        var panel = (cheatControls)panelObject.AddComponent(typeof(cheatControls));
        panel.obj_numero = new GameObject("numero", typeof(MeshRenderer));
        panel.digits_mat = new Material[10];
        foreach (string key in new[] { "bt_1", "bt_2", "bt_3", "bt_back_space", "bt_ok" })
            Play.Child(panelObject, key, typeof(Button), typeof(cheatKey)).GetComponent<Button>().accion = "cheatKey";
        Engine.Run(50);

        int coins = info.usuario.coins;
        foreach (string key in new[] { "bt_1", "bt_2", "bt_3", "bt_back_space" })
            Press(GameObject.Find("panel/" + key));
        Assert.Equal("12", panel.numberDisplay);
        Assert.Equal(2, panelObject.transform.Find("display").childCount);
        Assert.False(panel.txt_checking.activeSelf);

        Press(GameObject.Find("panel/bt_ok"));
        Assert.Equal("12", info.cheatCode);
        Assert.Equal(string.Empty, panel.numberDisplay);
        Assert.True(panel.txt_checking.activeSelf);
        Assert.True(Play.RunUntil(() => info.usuario.coins == coins + 1000));

        // A code the server refuses changes nothing.
        File.WriteAllText(Path.Combine(data, "aplicarCheto.json"), "{\"end\":\"OK\",\"aplicarCheto\":{\"Status\":\"KO\"}}");
        Press(GameObject.Find("panel/bt_3"));
        Press(GameObject.Find("panel/bt_ok"));
        Assert.Equal("3", info.cheatCode);
        Engine.Run(100);
        Assert.Equal(coins + 1000, info.usuario.coins);
    }

    // A touch that begins on the object, as the player's finger does.
    static void Touch(GameObject target)
    {
        Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint(target.transform.position);
        Input.mouseButton[0] = Input.mouseButtonDown[0] = true;
        Engine.Step();
        Input.mouseButton[0] = Input.mouseButtonDown[0] = false;
        Engine.Run(30);
    }

    [Fact]
    public void The_how_to_play_pages_turn_both_ways_and_stop_at_the_ends()
    {
        LocalInfo info = Play.Start();
        info.sonidos_menu = MainMenuTests.Sounds();
        Screen.width = 480; // the phone held upright
        Screen.height = 800;
        GameObject cam = Camera();
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent(typeof(CamaraMenu));
        // The how-to-play scene: its background, header with home and back, three pages and the two touch zones.
        var book = new GameObject("HowToPlay", typeof(AudioSource));
        Play.Child(book, "bg");
        GameObject header = Play.Child(book, "Header");
        Play.Child(header, "bt_home");
        Play.Child(header, "bt_back", typeof(Button), typeof(HowToPlayHome)).GetComponent<Button>().accion = "HowToPlayHome";
        for (int i = 1; i <= 3; i++) Play.Child(book, "Pagina" + i, typeof(Animation)).SetActive(false);
        var howToPlay = (HowToPlay)book.AddComponent(typeof(HowToPlay));
        GameObject right = Play.Child(null, "ZonaDerecha", typeof(BoxCollider));
        right.transform.position = new Vector3(3, 0, 0);
        GameObject left = Play.Child(null, "ZonaIzquierda", typeof(BoxCollider));
        left.transform.position = new Vector3(-3, 0, 0);
        Engine.Run(5);
        Assert.Equal(1, howToPlay.paginaActual);
        Assert.True(book.transform.Find("Pagina1").gameObject.activeSelf);

        Touch(left);
        Assert.Equal(1, howToPlay.paginaActual);
        for (int i = 0; i < 3; i++) Touch(right);
        Assert.Equal(3, howToPlay.paginaActual);
        Assert.True(book.transform.Find("Pagina3").gameObject.activeSelf);
        Assert.False(book.transform.Find("Pagina2").gameObject.activeSelf);
        Assert.True(header.transform.Find("bt_home").gameObject.activeSelf);
        Touch(left);
        Assert.Equal(2, howToPlay.paginaActual);

        Press(GameObject.Find("Header/bt_back")); // back to the first page
        Assert.Equal(1, howToPlay.paginaActual);
        Assert.False(header.transform.Find("bt_home").gameObject.activeSelf);
        Press(GameObject.Find("Header/bt_back")); // and from the first page, out to the main menu
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.True(info.bOpenWelcomeMenu);
    }

    [Fact]
    public void The_tutorial_race_stops_at_its_zone()
    {
        LocalInfo info = Play.Start();
        info.usuario.control_type = 0;
        Camera();
        // The tutorial level: Yayo with its scrim, notification and hand, the player and the stopping zone.
        var yayoObject = new GameObject("Yayo");
        var yayo = (Yayo)yayoObject.AddComponent(typeof(Yayo));
        yayo.nigth = new GameObject("nigth", typeof(MeshRenderer));
        yayo.notificacion_tutorial = new GameObject("notificacion_tutorial");
        Play.Child(yayo.notificacion_tutorial, "Flecha");
        GameObject box = Play.Child(yayo.notificacion_tutorial, "Caja Texto");
        for (int i = 1; i <= 3; i++) Play.Child(box, "Linea " + i, typeof(TextMesh));
        yayo.manoTutorialInversa = new GameObject("mano", typeof(MeshRenderer));
        new GameObject("Plataforma Especial");
        new GameObject("Posicion");
        var zone = new GameObject("Zona Detencion", typeof(BoxCollider), typeof(ZonaDetencionTutorial));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.transform.position = new Vector3(0, 5, 0);
        var player = new GameObject("Player", typeof(BoxCollider), typeof(Rigidbody));
        player.tag = "Player";
        player.GetComponent<Rigidbody>().useGravity = false;
        Engine.Run(2);
        Assert.Equal(1f, Time.timeScale);

        player.GetComponent<Rigidbody>().velocity = new Vector3(0, 20, 0);
        Engine.Run(20);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(zone.GetComponent<ZonaDetencionTutorial>().interruptor);
        Assert.NotNull(UnityEngine.Camera.main.transform.Find("Night"));
        Assert.NotNull(UnityEngine.Camera.main.transform.Find("Mini Notificacion"));
        Assert.Equal("Release your", GameObject.Find("Mini Notificacion/Caja Texto/Linea 1").GetComponent<TextMesh>().text);
        float stopped = Time.time;
        Engine.Run(20);
        Assert.Equal(stopped, Time.time);
    }

    [Fact]
    public void Touching_pause_stops_the_race_time()
    {
        LocalInfo info = Play.Start();
        GameObject cam = Camera();
        cam.AddComponent(typeof(Camara));
        // The race camera's pause button beside the auto-jet one, and its in-game popup.
        GameObject ui = Play.Child(Play.Child(cam, "UI"), "MenuPause");
        Play.Child(ui, "AutoJet");
        GameObject pauseButton = new GameObject("Pause", typeof(MeshRenderer));
        pauseButton.transform.parent = ui.transform;
        pauseButton.SetActive(false);
        var pause = (MenuPause)pauseButton.AddComponent(typeof(MenuPause));
        pause.texturaOFF = (Texture2D)Resources.Load("m_game_pause_off", typeof(Texture2D));
        pause.texturaON = (Texture2D)Resources.Load("m_game_pause_on", typeof(Texture2D));
        pauseButton.SetActive(true);
        Play.Child(cam, "IngameNotificationPopup");
        Engine.Run(5);
        Assert.Equal(1f, Time.timeScale);

        Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint(pauseButton.transform.position);
        Input.mouseButton[0] = Input.mouseButtonDown[0] = true;
        Engine.Step();
        Input.mouseButton[0] = Input.mouseButtonDown[0] = false;
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(pause.texturaON, pauseButton.GetComponent<Renderer>().material.mainTexture);
        float stopped = Time.time;
        Engine.Run(10);
        Assert.Equal(stopped, Time.time);
    }
}
