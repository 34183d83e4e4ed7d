/*
 * Drives the game's social features against a server folder of JSON answers and a scripted Java
 * side. Each test starts the game with Play.Start, builds the scene objects a feature looks up,
 * presses buttons and runs frames until the expected state shows. AndroidJavaObject.Answers maps a
 * class-and-method key to a function of the call's arguments, and the Java side's replies are
 * played by calling the plug-in's callbacks directly. Server answers are JSON files written before
 * the game starts or between presses. Tests in the Game collection run one after another, so the
 * static answers and the plug-in's busy flag can be reset between them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Friends and sharing: Facebook's Java plug-in and gifts to friends, Twitter, the daily score shared, the records mail, the referral
// code and the achievements, as the game reaches them.
[Collection("Game")]
public class SocialTests : IDisposable
{
    /// <summary>
    /// Key prefix of the Java class the Facebook plug-in talks to; an answer or recorded call is
    /// named as this prefix, a dot and the method.
    /// </summary>
    const string Weibo = "com.weldator.unityplugins.weibo.MutantWeibo";

    /// <summary>
    /// Clears the scripted answers and the call log before each test, so call assertions only see
    /// calls this test caused; Dispose clears only the answers.
    /// </summary>
    public SocialTests()
    {
        AndroidJavaObject.Answers.Clear();
        AndroidJavaObject.Calls.Clear();
        // Starts each test with the plug-in not busy, so the isPending and isBussy checks are not
        // left over from another test.
        FacebookUnityPlugin.setUnbusy();
    }

    public void Dispose()
    {
        AndroidJavaObject.Answers.Clear();
        FacebookUnityPlugin.setUnbusy();
    }

    // Notification/gift_buttons: the gifts that the player picks from in a popup.
    static void GiftButtons()
    {
        GameObject gifts = Resources.Prefab("Notification/gift_buttons");
        // Each gift gets a letter part, a button carrying selectGift, and its own name stored in
        // regalo, which is how pressing corazon later shows up as giftSelected.
        foreach (string gift in new[] { "corazon", "letra", "powerup", "random" })
        {
            Prefabs.Part(gifts, gift + "/letter");
            Play.Button(gifts, gift, typeof(selectGift));
            Prefabs.Part(gifts, gift).GetComponent<selectGift>().regalo = gift;
        }
    }

    /// <summary>
    /// Walks the whole Facebook flow: a cancelled login, a signed-in login that reads three
    /// friends, picking friends on their cards, and sending one of them a gift.
    /// </summary>
    [Fact]
    public void Facebook_login_is_cancelled_while_not_signed_in_and_once_signed_in_the_friends_are_read_picked_and_sent_a_gift()
    {
        // The server knows one of the Facebook friends as a player.
        string data = Play.NewFolder();
        // The server's friends answer lists only facebook id 102 as a player, so after the sync
        // info.amigos is expected to hold one entry.
        System.IO.File.WriteAllText(System.IO.Path.Combine(data, "amigos.json"), "{\"end\":\"OK\",\"listadoAmigos\":{\"Status\":\"OK\",\"amigos\":"
            + "[{\"codigo\":8,\"nombre\":\"Cy\",\"facebook\":\"102\",\"gamecenter\":\"\",\"deseo_regalo\":\"\"}]}}");
        LocalInfo info = Play.Start(Play.Server(data));
        GameObject login = Play.Button(null, "bt_login_fb", typeof(LoginFacebook));
        // The first press only checks the session; isSessionValid has no answer yet, and the KO
        // reply must then clear the busy flag without unlocking FB_connect.
        Play.Press(login);
        Assert.True(FacebookUnityPlugin.isPending());
        Assert.Contains(Weibo + ".isSessionValid", Play.JavaCalls);
        FacebookUnityPlugin.Instance().postFacebookUnity("KO");   // the Java side: nobody signed in
        // Three frames let the plug-in handle the KO reply before its busy flag is read.
        Engine.Run(3);
        Assert.False(FacebookUnityPlugin.isBussy());
        Assert.DoesNotContain("FB_connect", info.usuario.custom_special_unlock.ToArray());

        // The player signs in on the Java side, which then reports the user and three friends.
        AndroidJavaObject.Answers[Weibo + ".getFriends"] = a => new AndroidJavaObject("FriendList");
        AndroidJavaObject.Answers["FriendList.total"] = a => 3;
        AndroidJavaObject.Answers["FriendList.getFriend"] = a => new AndroidJavaObject("Friend" + a[0]);
        string[] names = { "Ana", "Bo", "Cy" };
        for (int i = 0; i < 3; i++)
        {
            // name and code are copied into locals inside the loop so each lambda captures its own
            // pair, giving friend codes 100, 101 and 102 in index order.
            string name = names[i], code = "10" + i;
            AndroidJavaObject.Answers["Friend" + i + ".getCode"] = a => code;
            AndroidJavaObject.Answers["Friend" + i + ".getName"] = a => name;
        }
        // With the session still not valid, the second press goes on to authorize; only then is
        // the session answered true, the user info set and OK posted.
        Play.Press(login);
        Assert.Contains(Weibo + ".authorize", Play.JavaCalls);
        AndroidJavaObject.Answers[Weibo + ".isSessionValid"] = a => true;
        FacebookUnityPlugin.Instance().setUserInfo("{\"id\":\"900\",\"screen_name\":\"Maya\"}");
        FacebookUnityPlugin.Instance().postFacebookUnity("OK");
        Assert.True(Play.RunUntil(() => Play.JavaCalls.Contains(Weibo + ".requestUserFriends")));
        // The friends callback carries an empty string, so the three friends must come from the
        // scripted getFriends, total and getFriend answers.
        FacebookUnityPlugin.Instance().setFriends("");
        Assert.True(Play.RunUntil(() => info.amigosFB != null && info.amigosFB.Count == 3));
        Assert.Contains("FB_connect", info.usuario.custom_special_unlock.ToArray());
        // ToBuiltin gives the list as an array in order, so the codes must arrive in getFriend
        // index order 0, 1, 2.
        Assert.Equal(new object[] { "100", "101", "102" }, info.amigosFB.ToBuiltin(typeof(object)));
        // The Facebook id comes from the id field of the user info set above, not from
        // screen_name.
        Assert.Equal("900", info.usuario.idFacebook);
        Assert.Equal(3, FacebookUnityPlugin.FacebookGetNumberOfFriends());

        // The friends menu: each friend's card has a button that picks or unpicks the friend.
        var menu = new GameObject("mainmenu_facebook_friends", typeof(MainMenuFacebook));
        var buttons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Each card is another ficha_amigo under the same amigos_strip, and its button is
            // bound to the friend with the same index in the plug-in's list.
            GameObject card = Play.Child(Prefabs.Part(menu, "amigos_strip"), "ficha_amigo");
            Play.Child(card, "item_fondo");
            buttons[i] = Play.Button(card, "bt_amigo", typeof(MenuFbSelFriend));
            buttons[i].GetComponent<MenuFbSelFriend>().amigo = FacebookUnityPlugin.GetAllFacebookFriends()[i].friend_id;
            Play.Child(buttons[i], "bt_text");
        }
        // Two frames let MainMenuFacebook start before its selection is read.
        Engine.Run(2);
        MainMenuFacebook friends = menu.GetComponent<MainMenuFacebook>();
        Assert.Empty(friends.seleccionados);
        // Pressing cards 0 and 2 selects 100 and 102; pressing card 0 again removes 100, so a
        // second press unpicks rather than adding a duplicate.
        Play.Press(buttons[0]);
        Play.Press(buttons[2]);
        Assert.Equal(new object[] { "100", "102" }, friends.seleccionados.ToBuiltin(typeof(object)));
        Play.Press(buttons[0]);
        Assert.Equal(new object[] { "102" }, friends.seleccionados.ToBuiltin(typeof(object)));
        // Only 102 is known to the server, so one friend remains in info.amigos.
        Assert.True(Play.RunUntil(() => info.amigos.Count == 1));

        // Sending: the player picks the gift in a popup (the letter waits for the bee of the week), and is told it went.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Prefabs.NotificationPopup();
        GiftButtons();
        // With seleccion_al_enviar set, the Send press is expected to open the gift choice popup
        // instead of sending straight away.
        friends.seleccion_al_enviar = true;
        GameObject send = Play.Button(menu, "bt_invitar", typeof(MenuFBAccion));
        send.GetComponent<MenuFBAccion>().tipoTransaccion = "Send";
        Play.Press(send);
        GameObject choice = GameObject.Find("NotificationPopup(Clone)");
        Assert.Equal("Select the gift to send", GiftTests.Shown(choice));
        Assert.True(choice.transform.Find("window/gift_buttons(Clone)/letra").GetComponent<Button>().bDisable);
        Play.Press(choice.transform.Find("window/gift_buttons(Clone)/corazon").gameObject);
        Assert.True(Play.RunUntil(() => GameObject.Find("notifyEnviados") != null));
        Assert.Equal("You've just sent 1 gifts! Your friends will love you!", GiftTests.Shown(GameObject.Find("notifyEnviados")));
        // Unity's bool conversion of a GameObject is false once it is destroyed, so the choice
        // popup must be gone after the gift is picked.
        Assert.False(choice);
        Assert.Equal("corazon", friends.giftSelected);
        // request_FB maps a friend code to a table of transaction type to date, and sending
        // records today under Send for 102.
        Assert.Equal(DateTime.Today, ((System.Collections.Hashtable)info.request_FB["102"])["Send"]);
    }

    /// <summary>
    /// Pressing the daily score's Twitter button with nobody signed in must start no login, leave
    /// no retry message, keep the button enabled, record no SocialShare visit and give no coins.
    /// </summary>
    [Fact]
    public void A_tweet_is_not_sent_while_nobody_is_signed_in_to_Twitter()
    {
        LocalInfo info = Play.Start(Play.Server(Play.NewFolder()));
        // Waiting for internet makes sure nothing happens because nobody is signed in, not because
        // the game is offline.
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        // The button sits under Daily Score/panel beside a Fondo with HomeMenuDailyScore, the
        // layout the press is run in.
        var daily = new GameObject("Daily Score");
        var fondo = new GameObject("Fondo", typeof(HomeMenuDailyScore));
        fondo.transform.parent = daily.transform;
        var panel = new GameObject("panel");
        panel.transform.parent = daily.transform;
        GameObject twitter = Play.Button(panel, "Twitter", typeof(DailyScoreTwitterPost));
        int coins = info.usuario.coins;

        Play.Press(twitter);
        Assert.False(info.is_trying_login);
        Assert.False((bool)info.IsTwitterLogged());
        Assert.Equal("", info.retry_msg);
        Assert.False(twitter.GetComponent<Button>().bDisable);
        Assert.Equal(0, info.usuario.HasAlreadyVisited(FirstVisit.SocialShare));
        Assert.Equal(coins, info.usuario.coins);
    }

    /// <summary>
    /// Composes the records mail through the launcher's Java call and checks that the body carries
    /// the level and records and that the gift badge goes away.
    /// </summary>
    [Fact]
    public void The_records_mail_is_composed_through_the_store_plug_in_with_the_players_records_and_marks_its_gift_seen()
    {
        LocalInfo info = Play.Start();
        StoreKitUnity.InitPlugin();   // as the game does once it is online
        Resources.Prefab("NewGift");   // the badge on the button until the first mail
        info.num_ejecuciones = 5;   // the saved player has started the game five times
        info.usuario.level = 7;
        info.jetbee_cups_InfMod = new[] { new InfiniteRace { best_score = 1234 } };   // the endless cup's record
        GameObject mail = Play.Button(null, "bt_mail", typeof(MainMenuGoMail));
        // One frame lets MainMenuGoMail put the NewGift badge on the button before it is checked.
        Engine.Step();
        Assert.NotNull(mail.transform.Find("NewGift(Clone)"));

        Play.Press(mail);
        // Single requires exactly one _MailCompose call on launcher; the body is its second
        // argument.
        string body = (string)AndroidJavaObject.Calls.Single(c => c.name == "launcher._MailCompose").args[1];
        Assert.Contains("-Jet-B Lvl 7.", body);
        // The one endless cup has best score 1234, and the body is expected to show that for the
        // best, normal and hard scores alike.
        Assert.Contains("-Classic map: all unlocked.<br />-Endless best score: 1234 (normal 1234, hard 1234).", body);
        // HasAlreadyVisited returns non-zero once a visit is recorded, so the press must record
        // MailViewGift, and the badge is removed with it.
        Assert.NotEqual(0, info.usuario.HasAlreadyVisited(FirstVisit.MailViewGift));
        Assert.Null(mail.transform.Find("NewGift(Clone)"));
    }

    /// <summary>
    /// idUser is set before ManualReferralCode is added because the text is read right after the
    /// object is made, with no frame run.
    /// </summary>
    [Fact]
    public void The_referral_code_shown_is_the_players_own_id()
    {
        LocalInfo info = Play.Start();
        info.usuario.idUser = 4242;
        var code = new GameObject("referral_code", typeof(TextMesh), typeof(ManualReferralCode));
        Assert.Equal("4242", code.GetComponent<TextMesh>().text);
    }

    /// <summary>
    /// After 900 coins spent no achievement is done; a further 4200 completes 014 and 015 but not
    /// 016, two of the 52.
    /// </summary>
    [Fact]
    public void Spending_coins_completes_the_spending_achievements_that_the_game_counts()
    {
        LocalInfo info = Play.Start();
        // Resetting first keeps achievements completed by earlier tests out of the counts.
        GameCenterSingleton.Instance.ResetAchievements();
        info.usuario.UpdateCoinsSpent(900);
        Assert.Equal(0, GameCenterSingleton.Instance.GetAchievementsCompletedLength());
        info.usuario.UpdateCoinsSpent(4200);
        Assert.True(GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.014"));
        Assert.True(GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.015"));
        Assert.False(GameCenterSingleton.Instance.IsAchievementCompleted("com.melvifen.jetbee.achievement.016"));
        Assert.Equal(2, GameCenterSingleton.Instance.GetAchievementsCompletedLength());
        Assert.Equal(52, GameCenterSingleton.Instance.GetAllAchivementsLength());

        // The achievements button asks the platform's UI, which is not signed in: nothing else changes.
        Play.Press(Play.Button(null, "bt_achievements", typeof(GameCenterAchievements)));
        Assert.Equal(2, GameCenterSingleton.Instance.GetAchievementsCompletedLength());
    }

    /// <summary>
    /// Pressing the next page button loads a ranking page from the server and lays out one row per
    /// player, top to bottom in server order.
    /// </summary>
    [Fact]
    public void The_next_ranking_page_is_filled_in_order_from_the_servers_answer()
    {
        string data = Play.NewFolder();
        // Page 1 of the global ranking, next page 2, five visits and three players at positions 11
        // to 13; only the first has percha set to S, and only its row is expected to offer a
        // challenge.
        System.IO.File.WriteAllText(System.IO.Path.Combine(data, "Ranking.json"),
            "{\"end\":\"OK\",\"ranking\":{\"Status\":\"OK\",\"pagant\":0,\"pagact\":1,\"pagsig\":2,\"pagusr\":0,\"visitas\":5,\"tipo\":\"global\",\"usuarios\":[" +
            "{\"numpos\":11,\"codusr\":7,\"nomusr\":\"Zed\",\"puncas\":900,\"codpai\":1,\"percha\":\"S\",\"cusbod\":\"bee_original\"}," +
            "{\"numpos\":12,\"codusr\":8,\"nomusr\":\"Yan\",\"puncas\":800,\"codpai\":1,\"percha\":\"N\",\"cusbod\":\"bee_original\"}," +
            "{\"numpos\":13,\"codusr\":9,\"nomusr\":\"Xia\",\"puncas\":700,\"codpai\":1,\"percha\":\"N\",\"cusbod\":\"bee_original\"}]}}");
        LocalInfo info = Play.Start(Play.Server(data));
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        info.paises = info.gameObject.AddComponent<Paises>();

        // The home scene's ranking: camera, home menu, the page buttons and the slot that each player fills.
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(CamaraPlayer), typeof(RecargaCasa));
        cam.tag = "MainCamera";
        cam.GetComponent<RecargaCasa>().ultimoRanking = 1;
        new GameObject("MenuPrincipalHome", typeof(MenuPrincipalHome));
        foreach (string name in new[] { "Up", "Down", "My Position" }) new GameObject(name);
        var slot = new GameObject("ranking_slot", typeof(MeshRenderer));
        foreach (string part in new[] { "Position", "Name", "Points" }) new GameObject(part, typeof(TextMesh)).transform.parent = slot.transform;
        foreach (string part in new[] { "Flag", "Player" }) new GameObject(part, typeof(MeshRenderer)).transform.parent = slot.transform;
        new GameObject("Home", typeof(MeshRenderer), typeof(VisitHome)).transform.parent = slot.transform;
        // The slot is a template kept inactive; the rows named Posicion plus a position are
        // expected to be built from it.
        slot.SetActive(false);
        var ranking = new GameObject("Ranking");
        var fondo = new GameObject("Fondo");
        fondo.transform.parent = ranking.transform;
        new GameObject("Loading_bar").transform.parent = fondo.transform;
        HomeRanking home = fondo.AddComponent<HomeRanking>();
        home.slot = slot;
        home.tex_slots = new Texture2D[2];
        GameObject next = Play.Button(ranking, "bt_down", typeof(HomeRankingSelectPage));
        // move 1 makes this button ask for the following page.
        next.GetComponent<HomeRankingSelectPage>().move = 1;
        Engine.Run(2);

        Play.Press(next);
        Assert.True(Play.RunUntil(() => GameObject.Find("Posicion 13") != null));
        Assert.Equal(2, home.paginaSiguiente);
        Assert.Equal(5, home.ObtenerVisitas());
        string[] names = { "Zed", "Yan", "Xia" };
        // y starts at float.MaxValue so the first row passes, and each later row must sit lower
        // than the one before it.
        float y = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            Transform row = GameObject.Find("Posicion " + (11 + i)).transform;
            Assert.Equal(names[i], row.Find("Name").GetComponent<TextMesh>().text);
            Assert.Equal((11 + i).ToString(), row.Find("Position").GetComponent<TextMesh>().text);
            // Points are puncas with pts appended: 900, 800 and 700 for i = 0, 1, 2.
            Assert.Equal((900 - 100 * i) + "pts", row.Find("Points").GetComponent<TextMesh>().text);
            // Each row's Home button carries the player's codusr, 7, 8 and 9.
            Assert.Equal(7 + i, row.Find("Home").GetComponent<VisitHome>().idCasa);
            Assert.True(row.position.y < y);
            y = row.position.y;
        }
        Assert.True(GameObject.Find("Posicion 11").transform.Find("Home").GetComponent<VisitHome>().challenge);

        // A last page with no players: it is done loading all the same, and the page up is offered.
        System.IO.File.WriteAllText(System.IO.Path.Combine(data, "Ranking.json"), "{\"end\":\"OK\",\"ranking\":{\"Status\":\"OK\",\"pagant\":1,\"pagact\":2,"
            + "\"pagsig\":0,\"pagusr\":0,\"visitas\":5,\"tipo\":\"global\",\"usuarios\":[]}}");
        Play.Press(next);
        Assert.True(Play.RunUntil(() => home.paginaSiguiente == 0));
        Assert.False(home.Loading_bar.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Up"));
    }

    /// <summary>
    /// Shows the server's daily score in its window, then shares it: the text goes to the Java
    /// share call and the OK reply rains coins.
    /// </summary>
    [Fact]
    public void The_daily_score_shows_the_servers_answer_and_sharing_it_sends_the_score_to_the_Java_plug_in_and_rains_coins()
    {
        string data = Play.NewFolder();
        // The texts are expected in parts order as decoracion 12, visitas 3, votos 4, challenges
        // 1, total 1200 and incoming 30 shown as +30.
        System.IO.File.WriteAllText(System.IO.Path.Combine(data, "DailyScore.json"), "{\"end\":\"OK\",\"dailyScore\":{\"Status\":\"OK\",\"incoming\":30,"
            + "\"decoracion\":12,\"visitas\":3,\"votos\":4,\"challenges\":1,\"total\":1200,\"aplicar\":\"N\"}}");
        LocalInfo info = Play.Start(Play.Server(data));
        Assert.True(Play.RunUntil(() => info.there_is_internet));
        FacebookUnityPlugin.FacebookInit();   // as the welcome menu does when it remembers the Facebook session
        string sent = null;
        // The share answer stores the call's first argument, the text being shared, in sent.
        AndroidJavaObject.Answers[Weibo + "._ShareText"] = a => sent = (string)a[0];
        int coins = info.usuario.coins;
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        Prefabs.NotificationPopup();
        // LluviaDeMonedas: the coins that a share rains, to be tapped.
        var rain = (LluviaDeMonedas)Resources.Prefab("LluviaDeMonedas").AddComponent(typeof(LluviaDeMonedas));
        rain.moneda = Prefabs.Coin();
        // Five coins, each made from a coin carrying a Rigidbody, a BoxCollider and an Item.
        rain.monedasTotales = 5;
        foreach (Type t in new[] { typeof(Rigidbody), typeof(BoxCollider), typeof(Item) }) rain.moneda.AddComponent(t);

        // The home's daily score window: its buttons and the texts that the server's answer fills.
        var daily = new GameObject("Daily Score");
        foreach (string name in new[] { "Accept", "Facebook", "Twitter" }) Prefabs.Part(daily, "Botones/" + name);
        GameObject share = Play.Button(daily.transform.Find("Botones").gameObject, "Share", typeof(ShareContent));
        share.GetComponent<ShareContent>().origen = OrigenPost.DailyScore;
        var fondo = Prefabs.Part(daily, "Fondo");
        string[] parts = { "Decoration", "Number of visits", "Visit votes", "Challenges won", "Total Score", "Daily Reward" };
        foreach (string part in parts) Prefabs.Part(fondo, part + "/Texto", typeof(TextMesh));
        HomeMenuDailyScore score = fondo.AddComponent<HomeMenuDailyScore>();

        // The first visit tells what the window is; then the server's score shows, and no coins are given until it says so.
        GameObject welcome = GameObject.Find("FirstVisitNotificationPopup");
        Assert.StartsWith("I just want to be wonderful!", GiftTests.Shown(welcome));
        Play.Choose(welcome, "m_btext_accept");
        Assert.True(Play.RunUntil(() => score.puntuacion_total == 1200));
        // Each part's Texto is read in parts order, matching the JSON fields listed for the server
        // answer.
        Assert.Equal(new[] { "12", "3", "4", "1", "1200", "+30" }, parts.Select(p => fondo.transform.Find(p + "/Texto").GetComponent<TextMesh>().text));
        Assert.True(daily.transform.Find("Botones/Accept").gameObject.activeSelf);
        Assert.Equal(coins, info.usuario.coins);
        Assert.False(welcome);

        Play.Press(share);
        Assert.StartsWith("New JETBEE record: My home score: 1200, has granted 30 BeeChips today.", sent);
        Assert.EndsWith(" " + LocalInfo.game_url, sent);
        // The share button stays disabled while the plug-in waits for the Java side; the OK reply
        // must enable it again and start the coin rain under the main camera.
        Assert.True(share.GetComponent<Button>().bDisable);
        FacebookUnityPlugin.Instance().postFacebookUnity("OK");   // the Java side: shared
        Assert.True(Play.RunUntil(() => GameObject.Find("monedaTocable") != null));
        Assert.False(FacebookUnityPlugin.isBussy());
        Assert.False(share.GetComponent<Button>().bDisable);
        Assert.NotNull(Camera.main.transform.Find("LluviaDeMonedas"));
    }
}
