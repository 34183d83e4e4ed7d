/*
 * Runs the main menu button for the vending machine. The click sound and the click itself depend
 * on whether "vending machine" is accessible. OnEnable adds a "new" marker when the area has not
 * been visited or a free ball is due. FadeColor decides whether to download missing furniture
 * items, shows the loading screen, runs any chosen downloads and then opens the VendingMachine
 * menu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenuGoVendingMachine : ButtonCallback
{
    private bool fade;
    private MainMenu mainMenu;
    private LocalInfo info;
    /// <summary>
    /// A three-state flag: -1 means no answer yet, 0 means skip and 1 means download. The popup
    /// buttons set it while FadeColor polls it each frame.
    /// </summary>
    private int	bShouldDownload;

    public MainMenuGoVendingMachine()
    {
        bShouldDownload		= -1;
    }

    public override void reproducirSonido()
    {
        if (info.EsAccesible("vending machine",false))
            info.ReproducirSonido((int)TiposSonidos.FX_CLICK);
        else
            info.ReproducirSonido((int)TiposSonidos.FX_BLOCK_CLICK);
    }

    public override void click()
    {
        if (info.EsAccesible("vending machine",true))
            StartCoroutine(FadeColor());
    }

    public override void Awake()
    {
        mainMenu		= GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
        info			= GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
    }

    public override void OnEnable()
    {
        if (info.EsAccesible("vending machine",false))
            if (info.usuario.HasAlreadyVisited(FirstVisit.Vending) == 0 || IsFreeBall())
            {
                // Checks for the marker by its clone name, so enabling the button again adds at
                // most one marker.
                if (!transform.FindChild("NewAlert(Clone)"))
                {
                    GameObject alertObj	= (GameObject) Instantiate(Resources.Load("NewAlert"));

                    alertObj.transform.parent			= gameObject.transform;
                    alertObj.transform.localPosition	= new Vector3(0.35f, 0.45f, -1);
                }
            }
    }

    public virtual bool IsFreeBall()
    {
        // A free ball is due once 8 hours have passed since last_vending_free. If the last ball
        // was at 10:00 and it is now 19:00, 8h + (10:00 − 19:00) = −1h, which is below zero, so
        // the result is true. At 17:00 the result is +1h, so false.
        System.TimeSpan	timeBetweenDates	= System.TimeSpan.FromHours(8) + (info.usuario.last_vending_free - System.DateTime.Now);

        return (timeBetweenDates < System.TimeSpan.FromSeconds(0));
    }

    public virtual IEnumerator FadeColor()
    {
        bShouldDownload	= 0;

        // The player is asked only when online with items missing. Offline the flag is 0, and
        // online with every item local it keeps the 0 set above.
        if (info.tieneInternet(false)	&& !info.HasAllMueblesInLocal())
        {
            bShouldDownload				= -1;

            NotificationPopup new_popup =
                ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).
                    GetComponent("NotificationPopup") as NotificationPopup;

            new_popup.name = "ConfirmDownloadNotificationPopup";
            new_popup.ChangeHeader("n_header_attention", (int)PopupButonLocation.CENTER);
            new_popup.ChangeHeaderImage("s_flea");
            new_popup.ChangeImage("n_illust_paquete");
            new_popup.AddButton("m_btext_accept",()=>
                               	{
                Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
                bShouldDownload	= 1;
            });

            new_popup.AddButton("m_btext_store_nothanks",()=>
                               	{
                Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
                bShouldDownload	= 0;
            });

            new_popup.AddTextLine	("New items are waiting in Flea Town.");
            new_popup.AddTextLine	("Should I bring them for you?");
            new_popup.RepositionNotification(false);

            while (bShouldDownload < 0)
                yield return null;

        }
        else if (!info.tieneInternet(false))
            bShouldDownload					= 0;

        // Skipping clears the pending and installed DLC counters. Only in that case does the
        // loading screen get true as its last argument.
        if (bShouldDownload == 0)
        {
            info.DLCpendientes				= 0;
            info.DLCinstalados				= 0;
        }

        info.setDestiniLoad(TiposPantallas.MenuPrincipalVendingMachine);
        yield return StartCoroutine(info.loadingScreen("Blanco", "", false, bShouldDownload == 0));

        if (bShouldDownload == 1)
        {
            // Starts one download coroutine per missing item, all at once. It then waits until the
            // pending count reaches zero before opening the menu.
            foreach(Mueble m in info.mueblesDB.Values)
                if(!info.IsMuebleInLocal(m.mueble))
                    StartCoroutine(info.DownloadCompleteMueble(m));

            while(info.GetPendingMueblesDownloading() > 0)
                yield return null;

        }

        mainMenu.StartCoroutine(mainMenu.GoToMenu("VendingMachine"));
    }

    public virtual void Main()
    {
    }
}
