/*
 * Shows the player's daily score panel. When enabled it asks the web service for the daily score,
 * sets the share buttons by country and plugin, and on a first visit opens a welcome popup.
 * ActualizarDailyScore takes a parsed reply and fills the panel's text meshes. When the server
 * says to apply the reward, it runs DoDailyCoinAnim, which spawns coins and adds them to the user
 * in shrinking steps. The Accept button stays hidden from Awake until a reply is handled. The coin
 * animation first waits for the welcome popup to be destroyed, so the two share new_popup.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
[Serializable]
public class HomeMenuDailyScore : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Prefab that is cloned once on every pass of the coin animation loop.
    /// </summary>
    public UnityEngine.GameObject moneda;

    /// <summary>
    /// Accept button under the parent's "Botones" node; hidden in Awake and shown again only when
    /// ActualizarDailyScore starts.
    /// </summary>
    private UnityEngine.GameObject botonAccept;

    private LocalInfo info;

    /// <summary>
    /// Set from the reply's "total" and "incoming" values in ActualizarDailyScore.
    /// </summary>
    public int puntuacion_total = 0;

    public int monedas_optenidas = 0;

    /// <summary>
    /// Becomes true when the first-visit popup is shown; both notification handlers set it back to
    /// false.
    /// </summary>
    public bool primera_vez = false;

    /// <summary>
    /// Assigned only on a first visit. DoDailyCoinAnim polls it, and Unity's object test turns
    /// false once the popup's GameObject is destroyed.
    /// </summary>
    public NotificationPopup new_popup;

    public virtual void Awake()
    {
        // The path is relative to the parent, so the panel must sit beside a "Botones" node that
        // has an "Accept" child.
        botonAccept = this.transform.parent.FindChild("Botones/Accept").gameObject;
        LocalInfo.MutantSetActiveRecursively(botonAccept, false);
    }

    public virtual void OnEnable()
    {
        // Looked up on every enable, so a "LocalInfo" object must already be in the scene.
        info = (LocalInfo)(UnityEngine.GameObject.Find("LocalInfo").GetComponent("LocalInfo"));
        Boo.Lang.List paramList = new Boo.Lang.List();
        paramList.Add("getDailyScore");
        // The request carries a single parameter, the "getDailyScore" action; "DailyScore" goes to
        // callWebService as a separate argument.
        UnityScript.Lang.Array parameters = new UnityScript.Lang.Array((System.Collections.ICollection)paramList.ToArray());
        StartCoroutine_Auto(info.callWebService(parameters, "DailyScore"));
        bool isChina = RuntimeServices.EqualityOperator(info.usuario.detectedCountry, "CHN");
        // Three layouts result: China without Weibo hides all three share buttons, Weibo shows
        // only Share, and otherwise Facebook and Twitter are shown while Share is hidden.
        if (isChina && !FacebookUnityPlugin.use_weibo)
        {
            UnityEngine.GameObject facebookButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Facebook")).gameObject;
            LocalInfo.MutantSetActiveRecursively(facebookButton, false);
            UnityEngine.GameObject twitterButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Twitter")).gameObject;
            LocalInfo.MutantSetActiveRecursively(twitterButton, false);
            UnityEngine.GameObject shareButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Share")).gameObject;
            LocalInfo.MutantSetActiveRecursively(shareButton, false);
        }
        else
        {
            if (FacebookUnityPlugin.use_weibo)
            {
                UnityEngine.GameObject facebookButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Facebook")).gameObject;
                LocalInfo.MutantSetActiveRecursively(facebookButton, false);
                UnityEngine.GameObject twitterButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Twitter")).gameObject;
                LocalInfo.MutantSetActiveRecursively(twitterButton, false);
                UnityEngine.GameObject shareButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Share")).gameObject;
                LocalInfo.MutantSetActiveRecursively(shareButton, true);
            }
            else
            {
                UnityEngine.GameObject facebookButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Facebook")).gameObject;
                LocalInfo.MutantSetActiveRecursively(facebookButton, true);
                UnityEngine.GameObject twitterButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Twitter")).gameObject;
                LocalInfo.MutantSetActiveRecursively(twitterButton, true);
                UnityEngine.GameObject shareButton = ((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Share")).gameObject;
                LocalInfo.MutantSetActiveRecursively(shareButton, false);
            }
        }
        // A result of 0 means the player has never seen this panel; SetVisited below makes the
        // popup appear only once.
        if (info.usuario.HasAlreadyVisited(FirstVisit.HomeDaily) == 0)
        {
            new_popup = ((UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent("NotificationPopup") as NotificationPopup);
            new_popup.gameObject.name = "FirstVisitNotificationPopup";
            new_popup.ChangeHeader("n_header_welcome", 1);
            new_popup.ChangeImage("n_illust_maribee");
            // The button finds the popup by the name set just above and destroys it, which ends
            // DoDailyCoinAnim's wait.
            new_popup.AddButton("m_btext_accept", new System.Action(() => UnityEngine.GameObject.Destroy(UnityEngine.GameObject.Find("FirstVisitNotificationPopup"))), 0, false);
            new_popup.AddTextLine("I just want to be wonderful!");
            new_popup.AddTextLine("The Daily Score is updated each day.");
            new_popup.AddTextLine("Come back each day to collect");
            new_popup.AddTextLine("your reward!");
            new_popup.AddTextLine("It's nice to be nice, isn't it?");
            new_popup.RepositionNotification(false);
            primera_vez = true;

            info.usuario.SetVisited(FirstVisit.HomeDaily);
        }
    }

    public virtual System.Collections.IEnumerator ActualizarDailyScore(System.Collections.Generic.Dictionary<string, object> json)
    {
        LocalInfo.MutantSetActiveRecursively(botonAccept, true);
        // The loading screen coroutine must finish before the reply is read.
        yield return StartCoroutine_Auto(info.loadingScreen(String.Empty, "Blanco"));
        // The reply is used only when the outer "end" is "OK" and a "dailyScore" entry exists; the
        // inner "Status" is checked after that.
        if (RuntimeServices.EqualityOperator(json["end"], "OK") && json.ContainsKey("dailyScore"))
        {
            object dailyScore = json["dailyScore"];
            // A value that is not already a string-keyed dictionary goes through the Boo runtime's
            // coercion before the cast.
            if (!(dailyScore is System.Collections.Generic.Dictionary<string, object>)) dailyScore = RuntimeServices.Coerce(dailyScore, typeof(System.Collections.Generic.Dictionary<string, object>));
            System.Collections.Generic.Dictionary<string, object> jdailyScore = (System.Collections.Generic.Dictionary<string, object>)dailyScore;
            if (RuntimeServices.EqualityOperator(jdailyScore["Status"], "OK"))
            {
                int incoming = RuntimeServices.UnboxInt32(jdailyScore["incoming"]);
                ((UnityEngine.TextMesh)((UnityEngine.Transform)this.transform.FindChild("Decoration/Texto")).GetComponent(typeof(UnityEngine.TextMesh))).text = jdailyScore["decoracion"].ToString();
                ((UnityEngine.TextMesh)((UnityEngine.Transform)this.transform.FindChild("Number of visits/Texto")).GetComponent(typeof(UnityEngine.TextMesh))).text = jdailyScore["visitas"].ToString();
                ((UnityEngine.TextMesh)((UnityEngine.Transform)this.transform.FindChild("Visit votes/Texto")).GetComponent(typeof(UnityEngine.TextMesh))).text = jdailyScore["votos"].ToString();
                ((UnityEngine.TextMesh)((UnityEngine.Transform)this.transform.FindChild("Challenges won/Texto")).GetComponent(typeof(UnityEngine.TextMesh))).text = jdailyScore["challenges"].ToString();
                puntuacion_total = RuntimeServices.UnboxInt32(jdailyScore["total"]);
                ((UnityEngine.TextMesh)((UnityEngine.Transform)this.transform.FindChild("Total Score/Texto")).GetComponent(typeof(UnityEngine.TextMesh))).text = puntuacion_total.ToString();
                monedas_optenidas = incoming;
                ((UnityEngine.TextMesh)((UnityEngine.Transform)this.transform.FindChild("Daily Reward/Texto")).GetComponent(typeof(UnityEngine.TextMesh))).text = RuntimeServices.op_Addition("+", incoming.ToString());
                // Coins are granted only when "aplicar" is "S" and the reward is positive;
                // last_daily_score is stamped before the animation starts.
                if (RuntimeServices.EqualityOperator(jdailyScore["aplicar"], "S") && incoming > 0)
                {
                    info.usuario.last_daily_score = DateTime.Now;
                    yield return StartCoroutine_Auto(DoDailyCoinAnim(incoming));
                    // When auto posting is on, the Facebook button's post handler is triggered
                    // after the coins have been added.
                    if (info.usuario.auto_facebook_post) ((DailyScoreFacebookPost)(((UnityEngine.Transform)this.transform.parent.FindChild("Botones/Facebook")).GetComponent("DailyScoreFacebookPost"))).click();
                }
            }
        }
    }

    public virtual System.Collections.IEnumerator DoDailyCoinAnim(int incoming)
    {
        // Holds the animation back while the welcome popup is still present.
        while (new_popup)
        {
            yield return null;
        }
        PlayerItemsDisplay counters = (PlayerItemsDisplay)(UnityEngine.GameObject.Find("PlayerItemsDisplay").GetComponent("PlayerItemsDisplay"));
        // Keeps the coin counter visible while the coins are credited.
        counters.bForceShowCoins = true;
        yield return new UnityEngine.WaitForSeconds(0.5f);
        float resta;
        resta = default(float);
        int cont = 0;
        cont = incoming;
        // On each pass the loop spawns a coin, credits the step chosen on the previous pass, and
        // then picks the next step from what remains: 100 at 500 or more, 50 from 100 to 499, 10
        // from 10 to 99, and 1 below 10. For incoming 600, cont goes 600, 500, 400, 350, and so
        // on, and the loop ends once cont drops below zero.
        while (cont >= 0)
        {
            UnityEngine.GameObject nuevaMoneda = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(moneda, new UnityEngine.Vector3(2.257564f, -0.7978706f, 0), UnityEngine.Quaternion.identity);
            LocalInfo.MutantSetActiveRecursively(nuevaMoneda, true);
            info.ReproducirSonido(16);
            Item moneda_item = (Item)(nuevaMoneda.GetComponent(typeof(Item)));
            moneda_item.Capture();
            // Because resta starts at 0, the first pass adds nothing, and each later pass adds the
            // step picked just before it.
            info.usuario.coins = (int)(info.usuario.coins + resta);
            // The user's guardar flag is set to "OK" after every credit.
            info.usuario.guardar = "OK";
            yield return new UnityEngine.WaitForSeconds(0.1f);
            if (cont >= 500)
            {
                resta = 100;
            }
            else
            {
                if (cont < 500 && cont >= 100)
                {
                    resta = 50;
                }
                else
                {
                    if (cont < 100 && cont >= 10)
                    {
                        resta = 10;
                    }
                    else
                    {
                        if (cont < 10)
                        {
                            resta = 1;
                        }
                    }
                }
            }
            cont = ((int)(cont - resta));
        }
    }

    public virtual void Notifications()
    {
    }

    public virtual void ActivateNotification()
    {
        // Records that the player accepted daily score push notifications and logs "YES" to
        // Flurry.
        this.primera_vez = false;
        info.usuario.noti_daily_score = true;
        FlurryUnityPlugin.LogEventWithParams("DailyScore Push Notification Accepted", "YES", "Action");
        // Removes the prompt by finding it under its scene name.
        UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("setPushNotification"));
    }

    public virtual void UnActivateNotification()
    {
        // Records that the player declined daily score push notifications and logs "NO" under the
        // same event name.
        this.primera_vez = false;
        info.usuario.noti_daily_score = false;
        FlurryUnityPlugin.LogEventWithParams("DailyScore Push Notification Accepted", "NO", "Action");
        UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("setPushNotification"));
    }

    public virtual void Main()
    {
    }
}
