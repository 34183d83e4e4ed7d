using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The loading screen between levels, the downloads of what is missing, and the texts and
// images that follow the player's language.
public class LoadingTests : IDisposable
{
    public void Dispose()
    {
        // The language and the current download are static, so they are reset for the tests that
        // follow.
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

    [Fact]
    public void The_loading_text_counts_the_download_on_its_bar()
    {
        LocalInfo info = Play.Start();
        TextManager.LoadLanguage("Spanish");
        float limitW = MenuCamera();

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
        new GameObject("loading_text", typeof(TextMesh)).transform.parent = bar.transform;
        bar.AddComponent(typeof(LoadingTextAnim));
        info.DLCpendientes = 4;
        // 1 of 4 installed shows 25%.
        info.DLCinstalados = 1;
        Engine.Step();
        Assert.StartsWith("Cargando 25%", bar.transform.Find("loading_text").GetComponent<TextMesh>().text);
        // The red channel is 128/255 while downloads are pending and 88/255 once all of them are
        // installed.
        Assert.Equal(128f / 255f, bar.renderer.material.GetColor("_Color").r, 3);
        // Twice limit_w is the camera's full width.
        Assert.Equal(limitW * 2, bar.transform.localScale.x);
        info.DLCinstalados = 4;
        Engine.Step();
        Assert.Equal(88f / 255f, bar.renderer.material.GetColor("_Color").r, 3);
        Assert.DoesNotContain("%", bar.transform.Find("loading_text").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void Furniture_not_shipped_is_asked_for_and_downloaded_behind_the_loading_screen()
    {
        // The server's catalogue holds two furniture newer than the build, whose pictures (656.png, 222.png) are not
        // shipped; the download server holds the first one's pictures only.
        string data = Play.NewFolder(), server = Play.Server(data);
        foreach (string dir in new[] { "muebles", "muebles_inventario" })
        {
            Directory.CreateDirectory(Path.Combine(data, "asset_bundles", dir));
            // The last byte is the folder name's length: 7 for "muebles" and 18 for
            // "muebles_inventario". It tells the two downloaded files apart where they land in
            // img/muebles and img/muebles_inv.
            File.WriteAllBytes(Path.Combine(data, "asset_bundles", dir, "656.png"), new byte[] { 1, 2, (byte)dir.Length });
        }
        // The ids become 1656 and 2222, which the build does not know, while their pictures keep
        // the names 656 and 222.
        File.WriteAllText(Path.Combine(data, "Muebles.json"), ((TextAsset)Resources.Load("CargaInicial/mueblesDB")).text
            .Replace("\"codmue\": 656,", "\"codmue\": 1656,").Replace("\"codmue\": 222,", "\"codmue\": 2222,"));
        // The server's player (in the game's own save format), at level 5, plays in Spanish: the catalogue is asked for again.
        string other = Play.NewFolder();
        Play.Start("", other).GuardarUsuario();
        // Level 5 is above the vending machine's lock at level 1, so the button opens it.
        File.WriteAllText(Path.Combine(data, "User.json"), File.ReadAllText(Path.Combine(other, "persistent", "JB_User.json"))
            .Replace("\"URLHost\":\"\"", "\"URLHost\":\"" + server + "\",\"URLDownloadServer\":\"" + server + "\"").Replace("English", "Spanish").Replace("\"level\":0", "\"level\":5"));
        LocalInfo info = Play.Start(server);
        Resources.Give("BeesAndroid/bee_sheets/bee_original_bundle", new TextAsset("bee_original")); // the bee and trail that the build ships
        Resources.Give("BeesAndroid/bee_trails/trail_basic_fire_bundle", new TextAsset("trail_basic_fire"));
        // (the third is the cut path that IsMueblePrecached's second look-up asks for)
        foreach (string picture in new[] { "muebles/656", "muebles_inv/656", "muebles/222", "muebles_inv/222", "muebles_inv" })
            Resources.NotShipped("CargaInicial/retina/img/" + picture);
        ((LoadingBG)Prefabs.LoadingScreen().AddComponent(typeof(LoadingBG))).scroll_speeds = new[] { 0.1f, 0.2f }; // its clouds
        Prefabs.NotificationPopup();
        Resources.Prefab("NewAlert").AddComponent(typeof(MeshRenderer)); // the mark of a place not yet visited
        info.bloqueo_nivel = new[] { new Bloqueo { name = "vending machine", nivel = 1 } }; // as the scene's LocalInfo holds it
        float limitW = MenuCamera();
        GameObject button = Play.Button(GameObject.Find("Menu Principal"), "bt_vending", typeof(MainMenuGoVendingMachine));
        Assert.True(Play.RunUntil(() => info.there_is_internet && info.mueblesDB.ContainsKey(1656)));
        var stool = (Mueble)info.mueblesDB[1656];
        var lamp = (Mueble)info.mueblesDB[2222];

        // The vending machine asks first whether to bring the two missing ones.
        Play.Press(button);
        GameObject popup = GameObject.Find("ConfirmDownloadNotificationPopup");
        Assert.Equal(2, info.DLCpendientes);
        // The popup's first button confirms the download.
        Play.Press(popup.transform.Find("window/bt_tpl(Clone)").gameObject);
        // The loading screen comes, its clouds as wide as the camera and its bar red while the download is pending.
        Assert.True(Play.RunUntil(() => GameObject.Find("LoadingScreen/loading")));
        Transform loading = GameObject.Find("LoadingScreen/loading").transform;
        Assert.Equal(limitW * 2, loading.Find("bg_cloud_back").localScale.x);
        Assert.Equal(128f / 255f, loading.Find("info_bar").renderer.material.GetColor("_Color").r, 3);
        Assert.Contains("%", loading.Find("info_bar/text bar").GetComponent<TextMesh>().text);
        float offset = loading.Find("bg_cloud_middle").renderer.material.mainTextureOffset.x;
        Engine.Run(5);
        // The middle clouds scroll their texture each frame.
        Assert.NotEqual(offset, loading.Find("bg_cloud_middle").renderer.material.mainTextureOffset.x);

        // The first is downloaded and installed; the second is not on the server: DownloadError says there is no internet.
        Assert.True(Play.RunUntil(() => info.GetPendingMueblesDownloading() == 0 && GameObject.Find("InternetNotificationPopup")));
        string persistent = Application.persistentDataPath;
        Assert.Equal(new byte[] { 1, 2, 7 }, File.ReadAllBytes(Path.Combine(persistent, "img", "muebles", "656.png")));
        Assert.Equal(new byte[] { 1, 2, 18 }, File.ReadAllBytes(Path.Combine(persistent, "img", "muebles_inv", "656.png")));
        Assert.True(stool.isLocal);
        // The lamp's pictures are not on the server, so it stays non-local.
        Assert.False(lamp.isLocal);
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
            // The object stays inactive until parrafo and mediaPagina are set, so Localization
            // cuts the text with them on activation.
            paragraph.SetActive(false);
            var localization = (Localization)paragraph.AddComponent(typeof(Localization));
            localization.parrafo = true; // as the scene holds it
            localization.mediaPagina = language == "Chinese";
            paragraph.SetActive(true);
            string[] lines = paragraph.GetComponent<TextMesh>().text.Split('\n');
            Assert.True(lines.Length > 1);
            Assert.All(lines, l => Assert.True(l.Length < (language == "Chinese" ? 13 : 45)));
            // Spaces are removed before comparing because cutting may move them. The text itself
            // must be unchanged.
            Assert.Equal(TextManager.GetText("beeoftheweek_info_text").Replace(" ", ""), string.Concat(lines).Replace(" ", ""));
        }

        // French, and a label whose name no language file holds: it keeps the text that the scene gave it.
        Assert.True(TextManager.LoadLanguage("French"));
        var french = new GameObject("Loading.", typeof(TextMesh));
        french.AddComponent(typeof(Localization));
        Assert.Equal("Chargement.", french.GetComponent<TextMesh>().text);
        var unknown = new GameObject("hud_title", typeof(TextMesh));
        // The text is set while the object is inactive, so it is already there when Localization
        // runs on activation.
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
        // An unknown code gives 206 here, not an error.
        Assert.Equal(206, paises.getPaisByCode("XXX"));
        var flagTex = new Texture2D(2, 2);
        string flags = Path.Combine(Application.streamingAssetsPath, "Flags");
        Directory.CreateDirectory(flags);
        // The flag file's name replaces imgFile's space with an underscore.
        File.WriteAllBytes(Path.Combine(flags, "United_States.png"), flagTex.EncodeToPNG());
        var flag = new GameObject("player_flag", typeof(MeshRenderer));
        info.StartCoroutine(info.paises.ObtenerBandera(206, flag)); // as RaceRanking and HomeRanking ask for a flag
        Engine.Step();
        // A width of 2 shows the flag file was loaded onto the renderer.
        Assert.Equal(2, flag.renderer.material.mainTexture.width);
    }
}
