using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Gifts from friends, the weekly bonus and the cinema's video reward.
[Collection("Engine")]
public class GiftTests : IDisposable
{
    public void Dispose()
    {
        // A popup can stop the game's clock. Setting it back here means a test that ends with a
        // popup still open leaves the next test in the "Engine" collection running at normal
        // speed.
        Time.timeScale = 1f;
    }

    // The lines of text that a popup shows.
    internal static string Shown(GameObject popup) =>
        string.Join(" ", popup.GetComponentsInChildren(typeof(TextMesh)).Select(t => ((TextMesh)t).text));

    // Notification/gift_reguards: the count of each gift in its popup; Notification/gift_letters: the bee of the week's letters.
    static void GiftPrefabs()
    {
        GameObject counts = Resources.Prefab("Notification/gift_reguards");
        foreach (string gift in new[] { "corazon", "powerup", "letra" })
        {
            Prefabs.Part(counts, gift + "/img");
            Prefabs.Part(counts, gift + "/letra_0");
        }
        ((Gift_Reguard)counts.AddComponent(typeof(Gift_Reguard))).digits_mat = Enumerable.Range(0, 10).Select(i => new Material(Shader.Find("Digit"))).ToArray();
        GameObject letters = Resources.Prefab("Notification/gift_letters");
        // Six letter sheets, gift_letter0 to gift_letter5, one for each bee letter. The letter
        // check at the end counts over the same six.
        for (int i = 0; i < 6; i++) Prefabs.Part(letters, "beeoftheweek_letters/gift_letter" + i, typeof(AnimacionSheet));
        Prefabs.Part(letters, "beeoftheweek_letters", typeof(GiftLeters));
    }

    // The main menu's welcome page as the scene holds it: its two pages of buttons, the star and the bee, and the player's card.
    static void Welcome()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        GameObject menu = GameObject.Find("Menu Principal");
        Play.Child(menu, "mainmenu_infopanel", typeof(MainMenuPlayerCard));
        GameObject welcome = Play.Child(menu, "mainmenu_welcome");
        foreach (string p in new[] { "page_0/star_rotating", "page_0/bt_homeSweetHome", "page_0/bt_fleamarket/bt_fleamarket_label",
            "page_0/bt_capsulemachine/bt_capsulemachine_label", "page_0/bt_play", "page_0/bt_page_1", "page_1/bt_take_photo",
            "page_1/bt_more_games", "page_1/bt_bee_of_the_week", "page_1/bt_cinema", "page_1/bt_back" })
            Prefabs.Part(welcome, p);
        Prefabs.Part(welcome, "page_0/bee_flying", typeof(AnimacionSheet));
        welcome.AddComponent(typeof(MainMenuWelcome));
    }

    [Fact]
    public void Gifts_from_friends_are_shown_at_the_main_menus_welcome_and_given_when_accepted()
    {
        // The server's answer to the login: the player's friends, and a heart, a power-up and a letter from two of them.
        string other = Play.NewFolder();
        // A player with id 77 is saved to another folder so that the server's answer below is in
        // the game's own save format.
        LocalInfo saved = Play.Start("", other);
        saved.usuario.idUser = 77;
        saved.GuardarUsuario();
        JsonNode answer = JsonNode.Parse(File.ReadAllText(Path.Combine(other, "persistent", "JB_User.json")));
        // The player has 2 of 5 hearts, so the heart gift must raise hearts to 3. A full 5 would
        // hide whether it was given.
        answer["user"]["hearts"] = 2;
        answer["user"]["maxhearts"] = 5;
        answer["listadoAmigos"] = JsonNode.Parse("{\"Status\":\"OK\",\"amigos\":[{\"codigo\":5,\"nombre\":\"Ana\",\"facebook\":\"100\","
            + "\"gamecenter\":\"\",\"deseo_regalo\":\"\"},{\"codigo\":6,\"nombre\":\"Bo\",\"facebook\":\"101\",\"gamecenter\":\"\",\"deseo_regalo\":\"\"}]}");
        // There are three gifts: two from friend 5 (Ana) and one from friend 6 (Bo). The popup's
        // "2 friends more" counts the other two gifts, even though both come from Ana.
        answer["listadoRegalos"] = JsonNode.Parse("{\"regalos\":[{\"codigo\":11,\"usuario\":5,\"tipo\":\"corazon\"},"
            + "{\"codigo\":12,\"usuario\":5,\"tipo\":\"powerup\"},{\"codigo\":13,\"usuario\":6,\"tipo\":\"letra\"}]}");
        string data = Play.NewFolder();
        File.WriteAllText(Path.Combine(data, "User.json"), answer.ToJsonString());

        LocalInfo info = Play.Start(Play.Server(data));
        info.heart_inc_interval = 1800;   // the scene's LocalInfo: a new heart each half hour
        // The starting bee and trail, which the build ships (so the login downloads nothing).
        Resources.Give("BeesAndroid/bee_sheets/bee_original_bundle", new TextAsset("bee_original"));
        Resources.Give("BeesAndroid/bee_trails/trail_basic_fire_bundle", new TextAsset("trail_basic_fire"));
        // This waits until the login has stored all three gifts, before the welcome that shows
        // them is built.
        Assert.True(Play.RunUntil(() => info.usuarios_regalos.Count == 3));
        // Power-ups are read after the login, so the later +1 measures the gift alone.
        int powerUps = info.usuario.powerUps;
        Prefabs.NotificationPopup();
        Prefabs.PlayerItemsDisplay();
        GiftPrefabs();
        Welcome();

        // The welcome's first popup tells of a new version; once declined, the gifts' popup follows.
        Assert.True(Play.RunUntil(() => GameObject.Find("NewVersionNotificationPopup") != null));
        Play.Choose(GameObject.Find("NewVersionNotificationPopup"), "v_btext_decline");
        Assert.True(Play.RunUntil(() => GameObject.Find("NotifiRegaloNotificationPopup") != null));
        GameObject popup = GameObject.Find("NotifiRegaloNotificationPopup");
        Assert.Equal("Bo and 2 friends more have sent you gifts!", Shown(popup));

        // Accepted, each gift flies to its counter and is given; then the popup closes.
        Play.Choose(popup, "m_btext_accept");
        // A destroyed Unity object compares as false, so `!popup` holds once the popup is closed.
        Assert.True(Play.RunUntil(() => !popup));
        Assert.Equal(3, info.usuario.hearts);
        Assert.Equal(powerUps + 1, info.usuario.powerUps);
        // The letter gift gives exactly one of the six bee letters.
        Assert.Equal(1, Enumerable.Range(0, 6).Count(l => info.usuario.HasBeeLetter(l) != 0));
        Assert.Equal(0, info.usuarios_regalos.Count);

        // The welcome's reminders follow one by one, those with nothing to show let the next through.
        Assert.True(Play.RunUntil(() => GameObject.Find("RememberFacebookNotificationPopup") != null));
        Play.Choose(GameObject.Find("RememberFacebookNotificationPopup"), "m_btext_store_nothanks");
        Assert.True(Play.RunUntil(() => GameObject.Find("ReminderNoLoggedInFBNotificationPopup") != null));
    }

    // The home's weekly bonus screen: the five days, each past, current or to come, and the button home.
    static GameObject WeeklyScreen(out GameObject[] dias)
    {
        var camera = new GameObject("CamaraHome", typeof(Camera), typeof(RecargaCasa)) { tag = "MainCamera" };
        // The camera stays inactive while homeMouse is added, so the component is switched off
        // before it ever wakes or starts.
        camera.SetActive(false);
        ((homeMouse)camera.AddComponent(typeof(homeMouse))).enabled = false;   // off in the home's menus
        camera.SetActive(true);
        var screen = new GameObject("WeeklyBonus", typeof(AudioSource));
        Play.Button(screen, "Botones/MyHome", typeof(MyHomeButton));
        dias = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            dias[i] = Prefabs.Part(screen, "dia" + i);
            // Each day has three children, Pasado (with its Check), Actual and Futuro. States
            // reads which one is active.
            foreach (string state in new[] { "Pasado/Check", "Actual", "Futuro" }) Prefabs.Part(dias[i], state);
        }
        return screen;
    }

    /// <summary>
    /// Gives one letter per day: P for past, A for current, F for to come. Pasado is tested before
    /// Actual, so a day with both active reads P.
    /// </summary>
    static string States(GameObject[] dias)
    {
        return string.Concat(dias.Select(d => d.transform.Find("Pasado").gameObject.activeSelf ? "P"
            : d.transform.Find("Actual").gameObject.activeSelf ? "A" : "F"));
    }

    [Fact]
    public void The_weekly_bonus_counts_consecutive_days_and_starts_again_after_a_broken_one()
    {
        // Each case is the last bonus date, the days counted so far, and the expected screen.
        // Yesterday with 2 days gives a third day in a row (PPAFF). Three days ago breaks the run,
        // so the count starts again at the first day.
        foreach (var (last, days, expected) in new[]
        {
            (DateTime.MinValue, 0, "AFFFF"),              // first day
            (DateTime.Today.AddDays(-1), 2, "PPAFF"),      // third day in a row
            (DateTime.Today.AddDays(-3), 2, "AFFFF"),      // a day missed
        })
        {
            LocalInfo info = Play.Start();
            info.last_date_weekly_bonus = last;
            info.dias_consecutivos_weekly_bonus = days;
            GameObject screen = WeeklyScreen(out GameObject[] dias);
            var bonus = (HomeWeeklyBonus)screen.AddComponent(typeof(HomeWeeklyBonus));
            bonus.dias = dias;
            // Each reward gets five values, one per day.
            foreach (var f in new[] { "recompensaCorazones", "recompensaDiamantesVerdes", "recompensaDiamantesAzules", "recompensaDiamantesAmarillos",
                "recompensaDiamantesRojos", "recompensaDiamantesLilas", "recompensaMonedas" })
                typeof(HomeWeeklyBonus).GetField(f).SetValue(bonus, new[] { 10, 20, 30, 40, 50 });
            Engine.Run(80);

            Assert.Equal(expected, States(dias));
            // Before going home, the count is also the index of the current day. For example, 2
            // days marks the Check on the third day.
            Assert.True(dias[info.dias_consecutivos_weekly_bonus].transform.Find("Pasado/Check").gameObject.activeSelf);
            Assert.True(((homeMouse)Camera.main.GetComponent(typeof(homeMouse))).weeklyBonus);   // the day's reward waits for the home

            // Going home counts the day.
            Play.Press(screen.transform.Find("Botones/MyHome").gameObject);
            // Going home sets the count to the current day's position. PPAFF gives 3; a broken run
            // gives 1.
            Assert.Equal(expected.IndexOf('A') + 1, info.dias_consecutivos_weekly_bonus);
            Assert.Equal(DateTime.Today, info.last_date_weekly_bonus);
        }
    }

    [Fact]
    public void No_video_reward_is_given_while_the_ad_service_has_no_video()
    {
        LocalInfo info = Play.Start();
        // Both first-visit notices are marked seen, so no popup stands before the cinema.
        info.usuario.SetVisited(FirstVisit.Cinema);
        info.usuario.SetVisited(FirstVisit.VideoPromo);
        info.last_date_cinema = DateTime.Now;
        info.intentos_cinema = 10;
        int coins = info.usuario.coins;
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var cinema = new GameObject("Cinema", typeof(AudioSource));
        GameObject menu = Prefabs.Part(cinema, "MenuCinema");
        foreach (string p in new[] { "Header/Boton_Back", "Fade", "bg_cinema_curtains/bg_cinema_curtain_l", "bg_cinema_curtains/bg_cinema_curtain_r" })
            Prefabs.Part(menu, p);
        Prefabs.Part(menu, "Boton_Play", typeof(Button));
        GameObject intro = Play.Button(menu, "VideoIntro", typeof(PlayVideo));
        menu.AddComponent(typeof(MenuCinema));
        // The Java calls made so far are dropped, so only the cinema's own calls are checked.
        AndroidJavaObject.Calls.Clear();
        Engine.Run(5);

        Assert.Contains("launcher.isVideoAvailable", Play.JavaCalls);
        // With no video available, the Play button stays disabled.
        Assert.True(((Button)menu.transform.Find("Boton_Play").GetComponent(typeof(Button))).bDisable);

        Play.Press(intro);
        Engine.Run(150);
        // After the intro, the cinema's sound is back at full volume.
        Assert.Equal(1f, ((AudioSource)cinema.GetComponent(typeof(AudioSource))).volume);
        Assert.DoesNotContain("launcher.displayIncentivizedAdvert", Play.JavaCalls);
        Assert.Equal(coins, info.usuario.coins);
        // The ten tries are left untouched because no advert was shown.
        Assert.Equal(10, info.intentos_cinema);
    }
}
