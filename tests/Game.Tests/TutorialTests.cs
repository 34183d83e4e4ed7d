/*
 * Exercises the tutorial, the how-to-play pages, pause and the cheat panel by building the objects
 * each script looks up and driving input through writable Input, Screen and Time. A touch is
 * played as a one-frame mouse press at an object's screen point, or by holding Input.touches for
 * several frames. Dispose puts back no touches, released mouse buttons, an 800 by 480 screen and
 * normal time, because tests change these shared values.
 */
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

    /// <summary>
    /// Tagged MainCamera so Camera.main and the screen point conversions in Touch find it.
    /// </summary>
    static GameObject Camera()
    {
        var cam = new GameObject("Camera", typeof(Camera), typeof(AudioSource));
        cam.tag = "MainCamera";
        return cam;
    }

    /// <summary>
    /// Typing a code on the cheat panel sends it to the server: an accepted code adds 1000 coins,
    /// and a refused one changes nothing.
    /// </summary>
    [Fact]
    public void A_cheat_code_typed_on_the_keys_is_sent_and_the_servers_answer_applied()
    {
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "aplicarCheto.json"),
            "{\"end\":\"OK\",\"aplicarCheto\":{\"Status\":\"OK\",\"chetoNew\":{\"tipo\":\"inccoi\",\"valor\":1000}}}");
        LocalInfo info = Play.Start(Play.Server(data));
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
            Play.Button(panelObject, key, typeof(cheatKey));
        // Fifty frames let the cheat panel start before any key is pressed.
        Engine.Run(50);

        int coins = info.usuario.coins;
        // Typing 1, 2, 3 and then backspace leaves 12, shown as two digit objects under display,
        // with the checking text still hidden.
        foreach (string key in new[] { "bt_1", "bt_2", "bt_3", "bt_back_space" })
            Play.Press(GameObject.Find("panel/" + key));
        Assert.Equal("12", panel.numberDisplay);
        Assert.Equal(2, panelObject.transform.Find("display").childCount);
        Assert.False(panel.txt_checking.activeSelf);

        // OK hands the code to info.cheatCode, clears the display and shows the checking text
        // until the reply comes.
        Play.Press(GameObject.Find("panel/bt_ok"));
        Assert.Equal("12", info.cheatCode);
        Assert.Equal(string.Empty, panel.numberDisplay);
        Assert.True(panel.txt_checking.activeSelf);
        Assert.True(Play.RunUntil(() => info.usuario.coins == coins + 1000));

        // A code the server refuses changes nothing.
        File.WriteAllText(Path.Combine(data, "aplicarCheto.json"), "{\"end\":\"OK\",\"aplicarCheto\":{\"Status\":\"KO\"}}");
        Play.Press(GameObject.Find("panel/bt_3"));
        Play.Press(GameObject.Find("panel/bt_ok"));
        Assert.Equal("3", info.cheatCode);
        // A hundred frames give the refused reply time to arrive, so unchanged coins mean it was
        // refused, not still pending.
        Engine.Run(100);
        Assert.Equal(coins + 1000, info.usuario.coins);
    }

    // A touch that begins on the object, as the player's finger does.
    static void Touch(GameObject target)
    {
        Input.mousePosition = UnityEngine.Camera.main.WorldToScreenPoint(target.transform.position);
        // The button is held and just pressed for one frame, then released, so the press is seen
        // once; the 30 frames after let the result play out.
        Input.mouseButton[0] = Input.mouseButtonDown[0] = true;
        Engine.Step();
        Input.mouseButton[0] = Input.mouseButtonDown[0] = false;
        Engine.Run(30);
    }

    /// <summary>
    /// The pages go from 1 to 3 on the right zone and back on the left, without passing either end;
    /// back steps to the first page and then out to the menu.
    /// </summary>
    [Fact]
    public void The_how_to_play_pages_turn_both_ways_and_stop_at_the_ends()
    {
        LocalInfo info = Play.Start();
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
        Play.Button(header, "bt_back", typeof(HowToPlayHome));
        // All three pages start inactive, and HowToPlay is expected to show page 1 once it starts.
        for (int i = 1; i <= 3; i++) Play.Child(book, "Pagina" + i, typeof(Animation)).SetActive(false);
        var howToPlay = (HowToPlay)book.AddComponent(typeof(HowToPlay));
        // The zones sit at x 3 and -3 in front of the camera at z -10, so each zone's screen point
        // lands on its own collider.
        GameObject right = Play.Child(null, "ZonaDerecha", typeof(BoxCollider));
        right.transform.position = new Vector3(3, 0, 0);
        GameObject left = Play.Child(null, "ZonaIzquierda", typeof(BoxCollider));
        left.transform.position = new Vector3(-3, 0, 0);
        Engine.Run(5);
        Assert.Equal(1, howToPlay.paginaActual);
        Assert.True(book.transform.Find("Pagina1").gameObject.activeSelf);

        // Left on page 1 stays on 1, and three rights from 1 stop at 3.
        Touch(left);
        Assert.Equal(1, howToPlay.paginaActual);
        for (int i = 0; i < 3; i++) Touch(right);
        Assert.Equal(3, howToPlay.paginaActual);
        Assert.True(book.transform.Find("Pagina3").gameObject.activeSelf);
        Assert.False(book.transform.Find("Pagina2").gameObject.activeSelf);
        // The home button shows once the book is past the first page and hides again back on page
        // 1.
        Assert.True(header.transform.Find("bt_home").gameObject.activeSelf);
        Touch(left);
        Assert.Equal(2, howToPlay.paginaActual);

        Play.Press(GameObject.Find("Header/bt_back")); // back to the first page
        Assert.Equal(1, howToPlay.paginaActual);
        Assert.False(header.transform.Find("bt_home").gameObject.activeSelf);
        Play.Press(GameObject.Find("Header/bt_back")); // and from the first page, out to the main menu
        Assert.Equal("Menu Principal", info.level_should_load);
        Assert.True(info.bOpenWelcomeMenu);
    }

    /// <summary>
    /// After Yayo's welcome is accepted, the bee flies until the stop zone freezes time, darkens
    /// the scene and shows the release hint; a fresh touch lets it go on.
    /// </summary>
    [Fact]
    public void The_tutorial_goes_on_after_its_welcome_and_stops_the_flying_bee_at_its_zone()
    {
        LocalInfo info = Play.Start();
        RaceTests.Level(info, "Nivel-Tutorial");
        // The tutorial level: Yayo with his scrim, notification and hands, the start buttons, and the zone that
        // stops the bee before its special platform.
        var yayo = (Yayo)new GameObject("Yayo").AddComponent(typeof(Yayo));
        yayo.nigth = Resources.Prefab("Tutorial/nigth");
        yayo.nigth.AddComponent(typeof(MeshRenderer));
        yayo.notificacion_tutorial = Resources.Prefab("Tutorial/notificacion_tutorial");
        Prefabs.Part(yayo.notificacion_tutorial, "Flecha");
        for (int i = 1; i <= 3; i++) Prefabs.Part(yayo.notificacion_tutorial, "Caja Texto/Linea " + i, typeof(TextMesh));
        foreach (string hand in new[] { "mano", "mano_inversa" })
        {
            GameObject mano = Resources.Prefab("Tutorial/" + hand);
            mano.AddComponent(typeof(MeshRenderer));
            ((Animacion)mano.AddComponent(typeof(Animacion))).imagenes = Prefabs.Textures(2);
            // mano gets ManoTutorial and becomes the tutorial hand; mano_inversa is kept as the
            // inverse hand.
            if (hand != "mano") yayo.manoTutorialInversa = mano;
            else (yayo.manoTutorial = mano).AddComponent(typeof(ManoTutorial));
        }
        Play.Button(new GameObject("AutoJetTutorialButtons", typeof(AudioSource)), "BotonNormal", typeof(TutorialStartButton));
        new GameObject("Plataforma Especial");
        var zone = new GameObject("Zona Detencion", typeof(BoxCollider), typeof(ZonaDetencionTutorial));
        // A trigger stretched ten units wide, so the flying bee passes into it.
        zone.collider.isTrigger = true;
        zone.transform.localScale = new Vector3(10f, 1f, 1f);

        // The normal controls: Yayo's welcome, and the bee kept on the ground until it is accepted.
        Play.Press(GameObject.Find("AutoJetTutorialButtons/BotonNormal"));
        var bee = GameObject.Find("Player").GetComponent<Player>();
        var welcome = GameObject.Find("YayoInitNotificationPopup").GetComponent<NotificationPopup>();
        // The tap is held for 20 frames while the welcome is open, and the bee must stay on the
        // ground.
        Input.touches = RaceTests.Tap;
        Engine.Run(20);
        Assert.False(bee.bIsFlying);
        Input.touches = new Touch[0];
        Play.Press((GameObject)welcome.current_buttons[0]);
        Assert.Null(GameObject.Find("YayoInitNotificationPopup"));

        Input.touches = RaceTests.Tap;
        // Holding the tap flies the bee until the zone sets the time scale to 0.
        RaceTests.Until(() => Time.timeScale == 0f);
        Assert.True(zone.GetComponent<ZonaDetencionTutorial>().interruptor);
        Assert.NotNull(UnityEngine.Camera.main.transform.Find("Night"));
        Assert.Equal("Release your", GameObject.Find("Mini Notificacion/Caja Texto/Linea 1").GetComponent<TextMesh>().text);
        // Let go, then a touch on the scrim lets the bee go on.
        Input.touches = new Touch[0];
        Engine.Step();
        // After one frame with nothing touched, a touch that begins is what sets time running
        // again and removes Night.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(240f, 400f) } };
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("Night"));
    }

    /// <summary>
    /// Pause freezes the race and shows its popup; the first button resumes and the second goes to
    /// the menu through the loading screen.
    /// </summary>
    [Fact]
    public void A_paused_race_goes_on_or_is_left_for_the_menu_through_the_loading_screen()
    {
        LocalInfo info = Play.Start();
        RaceTests.Level(info, "Nivel-1-1");
        RaceTests.Started();
        AudioSource music = UnityEngine.Camera.main.audio; // the level's music, playing
        // The music gets a clip and a volume so there is something for the loading screen's fade
        // to lower.
        music.clip = new AudioClip { length = 100f };
        music.volume = 0.55f;
        GameObject pause = GameObject.Find("UI/MenuPause/Pause");
        var popup = UnityEngine.Camera.main.transform.Find("IngameNotificationPopup").GetComponent<NotificationPopup>();
        Touch(pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(popup.gameObject.activeSelf);
        // The time at the pause is kept so the resume can be shown to let time move on.
        float stopped = Time.time;
        Play.Press((GameObject)popup.current_buttons[0]); // resume
        Assert.Equal(1f, Time.timeScale);
        Assert.False(popup.gameObject.activeSelf);
        Assert.True(Time.time > stopped);

        // Back to the menu: the loading screen comes over the race, clears it, fades its music out and loads the menu.
        Touch(pause);
        Play.Press((GameObject)popup.current_buttons[1]);
        Assert.NotNull(info.loading_screen);
        Assert.Equal("Menu Principal", info.level_should_load);
        // Frames are run until the menu level is loaded, after which the race's Player and Zonas
        // are gone.
        RaceTests.Until(() => Application.loadedLevelName == "Menu Principal");
        Assert.Equal("Menu Principal", Application.loadedLevelName);
        Assert.True(info.bOpenWelcomeMenu);
        Assert.Null(GameObject.Find("Player"));
        Assert.Null(GameObject.Find("Zonas"));
    }
}
