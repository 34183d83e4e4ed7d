/// <summary>
/// Opens a notification popup that offers to visit the house idCasa, to play its challenge when
/// challenge is set, or to cancel. Awake caches LocalInfo and RecargaCasa for the sound and button
/// callbacks, so it must run before any click. The visit and challenge buttons pass idCasa to
/// coroutines on the RecargaCasa object, and Cancel removes the popup by its name.
/// </summary>
[System.Serializable]
public class VisitHome : ButtonCallback
{
    public UnityEngine.GameObject visitHomeTexts;

    public int idCasa;

    public bool challenge;

    private LocalInfo info;
    private RecargaCasa recarga_casa;

    public VisitHome() {
    }

    public virtual void Awake() {
        this.info = (UnityEngine.GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
        this.recarga_casa = (UnityEngine.Object.FindObjectOfType(typeof(RecargaCasa)) as RecargaCasa);
    }

    public override void reproducirSonido() {
        this.info.ReproducirSonido(1);
    }

    public override void click() {
        UnityEngine.GameObject np;
        // The clone is renamed so that Cancel can find this instance by name.
        np = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject);
        np.name = "NotificationPopup";
        NotificationPopup npo;
        npo = ((np.GetComponent("NotificationPopup")) as NotificationPopup);
        npo.ChangeHeader("n_header_welcome", 1);
        npo.ChangeImage("n_illust_maribee");
        if (this.challenge) npo.AddButton("home_ranking_but_playchallenge", this.Challenge, 0, false);
        npo.AddButton("home_ranking_but_visithouse", this.Home, 0, false);
        npo.AddButton("home_ranking_but_cancel", this.Cancel, 0, false);
        npo.RepositionNotification(false);
    }

    public virtual void Challenge() {
        FlurryUnityPlugin.LogEvent("Challenge Accepted");
        // The coroutine is started on recarga_casa, so it runs on that object rather than on this
        // button.
        this.recarga_casa.StartCoroutine(this.recarga_casa.EnterChallenge(this.idCasa));
    }

    public virtual void Home() {
        this.recarga_casa.StartCoroutine(this.recarga_casa.EnterVisitHome(this.idCasa));
    }

    public virtual void Cancel() {
        UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("NotificationPopup"));
        UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("VisitHomeText"));
    }
}
