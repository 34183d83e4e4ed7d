using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// Issue 15: the loading screen between levels, the downloads of what is missing, and the texts and
// images that follow the player's language.
public class LoadingTests : IDisposable
{
    public void Dispose()
    {
        TextManager.LoadLanguage(null);
        LoadingScreen.current_www = null;
    }

    // The main menu's camera, which fits its width (limit_w) and height to the screen.
    static float MenuCamera()
    {
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var menu = (CamaraMenu)cam.AddComponent(typeof(CamaraMenu));
        Engine.Step();
        Assert.True(menu.limit_w > 0f);
        return menu.limit_w;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.parent = parent.transform;
        return go;
    }

    // The LoadingScreen prefab as LocalInfo.loadingScreen puts it up: the panel "loading" with the bee,
    // the info bar and its text, the clouds.
    static GameObject LoadingPrefab()
    {
        var screen = new GameObject("LoadingScreen");
        var loading = Child(screen, "loading");
        Child(loading, "bee_round", typeof(MeshRenderer), typeof(AnimacionSheet));
        var bar = Child(loading, "info_bar", typeof(MeshRenderer));
        Child(bar, "text bar", typeof(TextMesh));
        foreach (string cloud in new[] { "bg_cloud_back", "bg_cloud_middle", "bg_cloud_front" })
            Child(loading, cloud, typeof(MeshRenderer));
        return screen;
    }

    [Fact]
    public void A_level_change_puts_up_the_loading_screen_which_stops_at_its_missing_curtain_prefab()
    {
        LocalInfo info = Play.Start();
        float limitW = MenuCamera();
        GameObject screen = LoadingPrefab();
        info.loading_screen = screen;
        info.level_should_load = "Nivel-1-1";
        info.setDestiniLoad(TiposPantallas.GamePlay);

        // What MainMenuGoStartRace does for a race: the screen with its fade, then the level.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            screen.AddComponent(typeof(LoadingScreen));
            info.StartCoroutine(info.loadingScreen("Blanco", "", false, false));
            Engine.Run(20);
        }
        finally { Console.SetOut(console); }

        // Awake puts the screen before the camera and resizes the info bar to the camera's width...
        Assert.Same(Camera.main.transform, screen.transform.parent);
        Assert.Equal(new Vector3(0f, 0f, -1f), screen.transform.localPosition);
        Assert.Equal(limitW * 2, screen.transform.Find("loading/info_bar").localScale.x);
        // ...then instantiates the curtain prefab "Cortinillas/Cortinilla_Fade_Color", which is not written:
        // the fade and the cleaning never run, so the level asked for is not loaded.
        Assert.Contains("The Object you want to instantiate is null", output.ToString());
        Assert.Equal("Nivel-1-1", info.level_should_load);
        Assert.NotEqual("Nivel-1-1", Application.loadedLevelName);
    }

    [Fact]
    public void The_loading_background_fits_the_camera_and_scrolls_and_the_text_counts_the_download()
    {
        LocalInfo info = Play.Start();
        TextManager.LoadLanguage("Spanish");
        float limitW = MenuCamera();
        float height = Camera.main.orthographicSize * 2;
        GameObject screen = LoadingPrefab();
        screen.SetActive(false);
        ((LoadingBG)screen.AddComponent(typeof(LoadingBG))).scroll_speeds = new[] { 0.1f, 0.2f }; // as the prefab holds them
        screen.SetActive(true);
        Transform back = screen.transform.Find("loading/bg_cloud_back");
        Transform middle = screen.transform.Find("loading/bg_cloud_middle");
        Assert.Equal(new Vector3(limitW * 2, height, 1f), back.localScale);
        Assert.Equal(limitW * 2, middle.localScale.x);
        Assert.Equal(limitW * 2 * 64 / 1024, middle.renderer.material.mainTextureScale.x, 4);

        Engine.Step();
        float before = middle.renderer.material.mainTextureOffset.x;
        Engine.Run(5);
        Assert.Equal(Mathf.Repeat(before + 5 * 0.02f * 0.1f, 1f), middle.renderer.material.mainTextureOffset.x, 3);
        Camera.main.orthographicSize = height; // a camera that grows: the clouds follow it
        Engine.Step();
        Assert.Equal(height * 2, back.localScale.y);

        // The text on its own: "Cargando" and the points, that change each 0.13 s.
        var text = new GameObject("loading_text", typeof(TextMesh));
        text.AddComponent(typeof(LoadingTextAnim));
        Engine.Step();
        string first = text.GetComponent<TextMesh>().text;
        Assert.StartsWith("Cargando", first);
        Engine.Run(7);
        Assert.NotEqual(first, text.GetComponent<TextMesh>().text);

        // The bar that holds the text: while a download is pending it turns red and shows the share installed.
        var bar = new GameObject("info_bar", typeof(MeshRenderer));
        Child(bar, "loading_text", typeof(TextMesh));
        bar.AddComponent(typeof(LoadingTextAnim));
        info.DLCpendientes = 4;
        info.DLCinstalados = 1;
        Engine.Step();
        Assert.StartsWith("Cargando 25%", bar.transform.Find("loading_text").GetComponent<TextMesh>().text);
        Assert.Equal(128f / 255f, bar.renderer.material.GetColor("_Color").r, 3);
        Assert.Equal(limitW * 2, bar.transform.localScale.x);
        info.DLCinstalados = 4;
        Engine.Step();
        Assert.Equal(88f / 255f, bar.renderer.material.GetColor("_Color").r, 3);
        Assert.DoesNotContain("%", bar.transform.Find("loading_text").GetComponent<TextMesh>().text);
    }

    // A plain file server on loopback standing in for url_download_server.
    static string FileServer(string root)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        string prefix = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string file = Path.Combine(root, ctx.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                else ctx.Response.StatusCode = 404;
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return prefix;
    }

    [Fact]
    public void Missing_furniture_is_counted_downloaded_from_the_download_server_and_installed()
    {
        string root = Play.NewFolder();
        Directory.CreateDirectory(Path.Combine(root, "asset_bundles", "muebles"));
        Directory.CreateDirectory(Path.Combine(root, "asset_bundles", "muebles_inventario"));
        File.WriteAllBytes(Path.Combine(root, "asset_bundles", "muebles", "83.png"), new byte[] { 1, 2, 3 });
        File.WriteAllBytes(Path.Combine(root, "asset_bundles", "muebles_inventario", "83.png"), new byte[] { 4, 5 });
        LocalInfo info = Play.Start();
        info.url_download_server = FileServer(root);
        var chair = (Mueble)info.mueblesDB[83];
        var lamp = (Mueble)info.mueblesDB[656];
        foreach (Mueble m in info.mueblesDB.Values) m.isLocal = m != chair && m != lamp;

        // What MainMenuGoVendingMachine.FadeColor does once the player accepts the download (its popup is a prefab):
        // each furniture not in local is downloaded. (HasAllMueblesInLocal would count them as pending, but here
        // every furniture is "precached": the stand-in's Resources.Load gives a placeholder for any texture.)
        info.DLCpendientes = 2;
        info.DLCinstalados = 0;
        info.StartCoroutine(info.DownloadCompleteMueble(chair));
        Assert.True(Play.RunUntil(() => info.DLCinstalados == 1));
        string persistent = Application.persistentDataPath;
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(persistent, "img", "muebles", "83.png")));
        Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(persistent, "img", "muebles_inv", "83.png")));
        Assert.True(chair.isLocal);
        Assert.Equal(2, info.DLCpendientes);

        // The lamp is not on the server: DownloadError ends the waiting (pending = installed) and leaves the lamp
        // missing; its "no internet" popup is a prefab, so the coroutine stops there, before counting the lamp.
        info.StartCoroutine(info.DownloadCompleteMueble(lamp));
        Assert.True(Play.RunUntil(() => info.GetPendingMueblesDownloading() == 0 && info.DLCpendientes == 1));
        Assert.Equal(1, info.DLCinstalados);
        Assert.False(lamp.isLocal);
        Assert.False(File.Exists(Path.Combine(persistent, "img", "muebles", lamp.imagen)));
    }

    [Fact]
    public void Texts_and_images_follow_the_language_and_countries_give_their_name_and_flag()
    {
        LocalInfo info = Play.Start();
        Assert.True(TextManager.LoadLanguage("Spanish"));
        info.idioma = "Spanish";
        var label = new GameObject("Loading.", typeof(TextMesh));
        label.AddComponent(typeof(Localization));
        Assert.Equal("Cargando.", label.GetComponent<TextMesh>().text);

        var button = new GameObject("play", typeof(MeshRenderer));
        button.renderer.material.mainTexture = (Texture2D)Resources.Load("m_btext_play", typeof(Texture2D));
        button.AddComponent(typeof(Localization));
        Assert.Equal("m_btext_play_Spanish", button.renderer.material.mainTexture.name);

        // A paragraph is cut into lines of under 45 characters, a half page's under 13 in Chinese (by characters).
        foreach (string language in new[] { "Spanish", "Chinese" })
        {
            Assert.True(TextManager.LoadLanguage(language));
            info.idioma = language;
            var paragraph = new GameObject("beeoftheweek_info_text", typeof(TextMesh));
            paragraph.SetActive(false);
            var localization = (Localization)paragraph.AddComponent(typeof(Localization));
            localization.parrafo = true; // as the scene holds it
            localization.mediaPagina = language == "Chinese";
            paragraph.SetActive(true);
            string[] lines = paragraph.GetComponent<TextMesh>().text.Split('\n');
            Assert.True(lines.Length > 1);
            Assert.All(lines, l => Assert.True(l.Length < (language == "Chinese" ? 13 : 45)));
            Assert.Equal(TextManager.GetText("beeoftheweek_info_text").Replace(" ", ""), string.Concat(lines).Replace(" ", ""));
        }

        // French, and a label whose name no language file holds: it keeps the text that the scene gave it.
        Assert.True(TextManager.LoadLanguage("French"));
        var french = new GameObject("Loading.", typeof(TextMesh));
        french.AddComponent(typeof(Localization));
        Assert.Equal("Chargement.", french.GetComponent<TextMesh>().text);
        var unknown = new GameObject("hud_title", typeof(TextMesh));
        unknown.SetActive(false);
        unknown.GetComponent<TextMesh>().text = "JETBEE";
        unknown.AddComponent(typeof(Localization));
        unknown.SetActive(true);
        Assert.Equal("JETBEE", unknown.GetComponent<TextMesh>().text);

        // The country list that the LocalInfo prefab holds (info.paises), and a flag shipped in StreamingAssets.
        var paises = info.paises = (Paises)new GameObject("Paises").AddComponent(typeof(Paises));
        paises.lista_paises = new[]
        {
            new PaisInfo { id = 62, imgFile = "Spain", nom3char = "ESP", nomPais = "Spain" },
            new PaisInfo { id = 206, imgFile = "United States", nom3char = "USA", nomPais = "United States" },
        };
        Assert.Equal("Spain", paises.ObtenerNombre(62));
        Assert.Null(paises.ObtenerNombre(1));
        Assert.Equal(62, paises.getPaisByCode("ESP"));
        Assert.Equal(206, paises.getPaisByCode("XXX"));
        var flagTex = new Texture2D(2, 2);
        string flags = Path.Combine(Application.streamingAssetsPath, "Flags");
        Directory.CreateDirectory(flags);
        File.WriteAllBytes(Path.Combine(flags, "United_States.png"), flagTex.EncodeToPNG());
        var flag = new GameObject("player_flag", typeof(MeshRenderer));
        info.StartCoroutine(info.paises.ObtenerBandera(206, flag)); // as RaceRanking and HomeRanking ask for a flag
        Engine.Step();
        Assert.Equal(2, flag.renderer.material.mainTexture.width);
    }
}
