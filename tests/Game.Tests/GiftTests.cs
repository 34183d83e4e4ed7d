using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Gifts from friends, the weekly bonus, the daily score and the cinema's video reward.
[Collection("Engine")]
public class GiftTests : IDisposable
{
    public void Dispose()
    {
        Time.timeScale = 1f;
    }

    // The scene content that a job finds by path under `parent` (each part made once).
    static GameObject Make(string path, Transform parent = null)
    {
        GameObject go = null;
        foreach (string part in path.Split('/'))
        {
            Transform found = parent ? parent.Find(part) : null;
            go = found ? found.gameObject : new GameObject(part);
            if (parent) go.transform.parent = parent;
            parent = go.transform;
        }
        return go;
    }

    // The menu sounds that the scene gives LocalInfo.
    static void Sounds(LocalInfo info)
    {
        info.sonidos_menu = Enumerable.Range(0, 20).Select(_ => (AudioClip)Resources.Load("sound", typeof(AudioClip))).ToArray();
    }

    [Fact]
    public void Gifts_in_the_servers_answer_reach_the_player_and_each_flying_gift_is_added()
    {
        string other = Play.NewFolder();
        LocalInfo saved = Play.Start("", other);
        saved.usuario.idUser = 77;
        saved.GuardarUsuario();
        JsonNode answer = JsonNode.Parse(File.ReadAllText(Path.Combine(other, "persistent", "JB_User.json")));
        answer["listadoRegalos"] = JsonNode.Parse(
            "{\"regalos\":[{\"codigo\":11,\"usuario\":5,\"tipo\":\"corazon\"},{\"codigo\":12,\"usuario\":6,\"tipo\":\"powerup\"}]}");
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "User.json"), answer.ToJsonString());

        LocalInfo info = Play.Start(Play.Server(data));
        info.paises = (Paises)new GameObject("Paises").AddComponent(typeof(Paises)); // the scene's country list
        Assert.True(Play.RunUntil(() => info.usuarios_regalos.Count == 2));
        var gifts = info.usuarios_regalos.Cast<Regalo>().ToArray();
        Assert.Equal(new[] { 11, 12 }, gifts.Select(g => g.codigo));
        Assert.Equal(new[] { 5, 6 }, gifts.Select(g => g.usuario));
        Assert.Equal(new[] { "corazon", "powerup" }, gifts.Select(g => g.tipo));

        // Each gift flies from the popup to its counter, and is added when it gets there.
        info.usuario.maxHearts = 5;
        info.usuario.hearts = 1;
        int powerUps = info.usuario.powerUps;
        var heart = new GameObject("heart");
        var powerup = new GameObject("powerup");
        info.StartCoroutine(info.desplazar(new Vector3(0.1f, 0.1f, 0), heart, "corazon"));
        info.StartCoroutine(info.desplazar(new Vector3(-0.1f, 0.1f, 0), powerup, "powerup"));
        Engine.Step();
        Assert.Equal(1, info.usuario.hearts);
        Engine.Run(10);
        Assert.Equal(2, info.usuario.hearts);
        Assert.Equal(powerUps + 1, info.usuario.powerUps);
        Assert.False(heart);
        Assert.False(powerup);
    }

    [Fact]
    public void A_gift_chosen_for_a_friend_is_selected_once_and_letters_wait_for_the_bee_of_the_week()
    {
        LocalInfo info = Play.Start();
        Sounds(info);
        var friends = (MainMenuFacebook)new GameObject("mainmenu_facebook_friends").AddComponent(typeof(MainMenuFacebook));
        var popup = (NotificationPopup)new GameObject("NotificationPopup").AddComponent(typeof(NotificationPopup));
        GameObject Gift(string regalo)
        {
            GameObject go = Make("window/gifts/" + regalo, popup.transform);
            go.AddComponent(typeof(MeshRenderer));
            ((Button)go.AddComponent(typeof(Button))).accion = "selectGift";
            ((selectGift)go.AddComponent(typeof(selectGift))).regalo = regalo;
            Make("letter", go.transform).AddComponent(typeof(MeshRenderer));
            return go;
        }
        GameObject letter = Gift("letra");
        GameObject heart = Gift("corazon");
        Engine.Run(2);
        Assert.True(((Button)letter.GetComponent(typeof(Button))).bDisable);

        Play.Press(letter);
        Assert.True(string.IsNullOrEmpty(friends.giftSelected));
        Play.Press(heart);
        Assert.Equal("corazon", friends.giftSelected);
        Assert.True(popup.lock_button);
        ((Button)letter.GetComponent(typeof(Button))).EnableButton();
        Play.Press(letter);
        Assert.Equal("corazon", friends.giftSelected);
    }

    static GameObject WeeklyScreen(LocalInfo info, out GameObject[] dias)
    {
        var camera = new GameObject("CamaraHome", typeof(Camera), typeof(homeMouse)) { tag = "MainCamera" };
        var screen = new GameObject("WeeklyBonus", typeof(AudioSource));
        Make("Botones", screen.transform);
        dias = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            dias[i] = Make("dia" + i, screen.transform);
            Make("Pasado/Check", dias[i].transform);
            Make("Actual", dias[i].transform);
            Make("Futuro", dias[i].transform);
        }
        return screen;
    }

    static string States(GameObject[] dias)
    {
        return string.Concat(dias.Select(d => d.transform.Find("Pasado").gameObject.activeSelf ? "P"
            : d.transform.Find("Actual").gameObject.activeSelf ? "A" : "F"));
    }

    [Fact]
    public void The_weekly_bonus_counts_consecutive_days_and_starts_again_after_a_broken_one()
    {
        foreach (var (last, days, expected, reward) in new[]
        {
            (DateTime.MinValue, 0, "AFFFF", 10),              // first day
            (DateTime.Today.AddDays(-1), 2, "PPAFF", 30),      // third day in a row
            (DateTime.Today.AddDays(-3), 2, "AFFFF", 10),      // a day missed
        })
        {
            LocalInfo info = Play.Start();
            info.last_date_weekly_bonus = last;
            info.dias_consecutivos_weekly_bonus = days;
            GameObject screen = WeeklyScreen(info, out GameObject[] dias);
            var bonus = (HomeWeeklyBonus)screen.AddComponent(typeof(HomeWeeklyBonus));
            bonus.dias = dias;
            bonus.recompensaCorazones = new[] { 10, 20, 30, 40, 50 };
            foreach (var f in new[] { "recompensaDiamantesVerdes", "recompensaDiamantesAzules", "recompensaDiamantesAmarillos",
                "recompensaDiamantesRojos", "recompensaDiamantesLilas", "recompensaMonedas" })
                typeof(HomeWeeklyBonus).GetField(f).SetValue(bonus, new int[5]);
            Engine.Run(80);

            Assert.Equal(expected, States(dias));
            Assert.True(dias[info.dias_consecutivos_weekly_bonus].transform.Find("Pasado/Check").gameObject.activeSelf);
            Assert.True(screen.transform.Find("Botones").gameObject.activeSelf);
            var mouse = (homeMouse)Camera.main.GetComponent(typeof(homeMouse));
            Assert.True(mouse.weeklyBonus);
            Assert.Equal(reward, typeof(homeMouse).GetField("weeklyCorazones",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mouse));
        }
    }

    [Fact]
    public void The_daily_score_shows_the_servers_DailyScore_answer()
    {
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "DailyScore.json"), "{\"end\":\"OK\",\"dailyScore\":{\"Status\":\"OK\",\"incoming\":0,"
            + "\"decoracion\":12,\"visitas\":3,\"votos\":4,\"challenges\":1,\"total\":20,\"aplicar\":\"N\"}}");
        LocalInfo info = Play.Start(Play.Server(data));
        info.usuario.SetVisited(FirstVisit.HomeDaily);
        int coins = info.usuario.coins;

        var window = new GameObject("Daily Score");
        foreach (string b in new[] { "Accept", "Facebook", "Twitter", "Share" }) Make("Botones/" + b, window.transform);
        GameObject fondo = Make("Fondo", window.transform);
        foreach (string f in new[] { "Decoration", "Number of visits", "Visit votes", "Challenges won", "Total Score", "Daily Reward" })
            Make(f + "/Texto", fondo.transform).AddComponent(typeof(TextMesh));
        var daily = (HomeMenuDailyScore)fondo.AddComponent(typeof(HomeMenuDailyScore));

        Assert.True(Play.RunUntil(() => daily.puntuacion_total == 20));
        string Text(string f) => ((TextMesh)fondo.transform.Find(f + "/Texto").GetComponent(typeof(TextMesh))).text;
        Assert.Equal("12", Text("Decoration"));
        Assert.Equal("3", Text("Number of visits"));
        Assert.Equal("4", Text("Visit votes"));
        Assert.Equal("1", Text("Challenges won"));
        Assert.Equal("20", Text("Total Score"));
        Assert.Equal("+0", Text("Daily Reward"));
        Assert.True(window.transform.Find("Botones/Accept").gameObject.activeSelf);
        Assert.Equal(coins, info.usuario.coins);
    }

    [Fact]
    public void No_video_reward_is_given_while_the_ad_service_has_no_video()
    {
        LocalInfo info = Play.Start();
        Sounds(info);
        info.usuario.SetVisited(FirstVisit.Cinema);
        info.usuario.SetVisited(FirstVisit.VideoPromo);
        info.last_date_cinema = DateTime.Now;
        info.intentos_cinema = 10;
        int coins = info.usuario.coins;
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var cinema = new GameObject("Cinema", typeof(AudioSource));
        GameObject menu = Make("MenuCinema", cinema.transform);
        Make("Header/Boton_Back", menu.transform);
        Make("Boton_Play", menu.transform).AddComponent(typeof(MeshRenderer));
        menu.transform.Find("Boton_Play").gameObject.AddComponent(typeof(Button));
        Make("Fade", menu.transform).AddComponent(typeof(MeshRenderer));
        Make("bg_cinema_curtains/bg_cinema_curtain_l", menu.transform);
        Make("bg_cinema_curtains/bg_cinema_curtain_r", menu.transform);
        GameObject intro = Make("VideoIntro", menu.transform);
        intro.AddComponent(typeof(MeshRenderer));
        ((Button)intro.AddComponent(typeof(Button))).accion = "PlayVideo";
        intro.AddComponent(typeof(PlayVideo));
        menu.AddComponent(typeof(MenuCinema));
        AndroidJavaObject.Calls.Clear();
        Engine.Run(5);

        Assert.Contains("launcher.isVideoAvailable", Play.JavaCalls);
        Assert.True(((Button)menu.transform.Find("Boton_Play").GetComponent(typeof(Button))).bDisable);

        Play.Press(intro);
        Engine.Run(150);
        Assert.Equal(0f, ((AudioSource)cinema.GetComponent(typeof(AudioSource))).volume);
        Assert.DoesNotContain("launcher.displayIncentivizedAdvert", Play.JavaCalls);
        Assert.Equal(coins, info.usuario.coins);
        Assert.Equal(10, info.intentos_cinema);
    }
}
