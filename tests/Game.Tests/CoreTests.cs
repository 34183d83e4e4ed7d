using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// LocalInfo as the host creates it: the player kept on the device and the game's server answers.
public class CoreTests
{
    [Fact]
    public void The_player_saved_on_the_device_is_loaded_back_at_the_next_start()
    {
        // Each test gets its own empty folder as the device's storage, so nothing saved by another
        // test can load here.
        string device = Play.NewFolder();
        LocalInfo info = Play.Start("", device);
        Assert.Equal("OK", info.usuario.guardar);
        Assert.Contains("bee_original", info.usuario.custom_bodies_unlock.ToArray());
        info.usuario.name = "Maya";
        info.usuario.coins = 4321;
        info.GuardarUsuario();

        // A second Start on the same folder stands for the next launch: it can only find Maya and
        // 4321 in the file that GuardarUsuario wrote.
        LocalInfo again = Play.Start("", device);
        Assert.Equal("Maya", again.usuario.name);
        Assert.Equal(4321, again.usuario.coins);

        // A name with a quote, saved on a device whose culture writes decimal commas, loads back too.
        again.usuario.name = "Maya \"Jet\"";
        again.usuario.control_tilt_sensitibity = 0.5f;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE, 0.5 is written "0,5". The load below runs under the restored culture and
        // must still read 0.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The culture is put back in finally even if the save throws, so later tests never run
        // under de-DE.
        try { again.GuardarUsuario(); }
        finally { CultureInfo.CurrentCulture = culture; }
        LocalInfo third = Play.Start("", device);
        Assert.Equal("Maya \"Jet\"", third.usuario.name);
        Assert.Equal(0.5f, third.usuario.control_tilt_sensitibity);
    }

    [Fact]
    public void The_first_scenes_labels_wake_in_the_players_language()
    {
        TextManager.LoadLanguage(null);   // a new process holds no language yet
        Engine.Reset();
        Program.Open("");
        var label = new GameObject("Your Home", typeof(TextMesh), typeof(Localization));   // a label of the first scene
        Assert.Equal("Your Home", label.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void The_servers_player_and_furniture_are_applied_and_saved()
    {
        // The server speaks the device's own save format: take one from the game itself.
        string other = Play.NewFolder();
        LocalInfo saved = Play.Start("", other);
        saved.usuario.name = "Remote";
        saved.usuario.coins = 1234;
        saved.usuario.idUser = 77;
        saved.GuardarUsuario();
        string data = Play.NewFolder(), server = Play.Server(data);
        string user = File.ReadAllText(Path.Combine(other, "persistent", "JB_User.json"));
        // The replace needs the exact text "URLHost":"" with no spaces. If the save format
        // changes, nothing is replaced and the game is never pointed at the test server.
        File.WriteAllText(Path.Combine(data, "User.json"), user.Replace("\"URLHost\":\"\"", "\"URLHost\":\"" + server + "\""));
        string muebles = File.ReadAllText(Path.Combine(other, "persistent", "JB_Muebles.json"));
        // Renaming codmue 444 to 4444 means key 4444 can only have come from the server's
        // catalogue. The literal "codmue":444, must be in the saved text, or the wait at the end
        // fails.
        File.WriteAllText(Path.Combine(data, "Muebles.json"), muebles.Replace("\"codmue\":444,", "\"codmue\":4444,"));

        string device = Play.NewFolder();
        LocalInfo info = Play.Start(server, device);
        // The server's answer comes over several frames. RunUntil steps the game until the
        // condition holds and returns false if it never does.
        Assert.True(Play.RunUntil(() => info.usuario.name == "Remote"));
        Assert.True(info.there_is_internet);
        Assert.Equal(1234, info.usuario.coins);
        Assert.Contains("Remote", File.ReadAllText(Path.Combine(device, "persistent", "JB_User.json")));

        // The furniture catalogue, as the game asks for it when the server's versions change.
        var peticiones = new UnityScript.Lang.Array();
        peticiones.Push("getMueblesDB");
        peticiones.Push("getParedesCasa");
        peticiones.Push("getCategorias");
        info.StartCoroutine(info.callWebService(peticiones, "Muebles"));
        Assert.True(Play.RunUntil(() => info.mueblesDB.ContainsKey(4444)));
    }

    [Fact]
    public void A_request_the_server_refuses_leaves_the_game_offline()
    {
        string data = Play.NewFolder();
        LocalInfo info = Play.Start(Play.Server(data));
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        // Loopback port 9 is an address no server of this test listens on, so the next request
        // fails.
        info.url = "http://127.0.0.1:9/";
        info.GuardarUsuario();
        Assert.True(Play.RunUntil(() => !info.there_is_internet));
        // The failed send still leaves the player written to the device.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "JB_User.json")));
    }
}
