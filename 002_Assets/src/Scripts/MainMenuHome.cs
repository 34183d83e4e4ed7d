/*
 * Runs the main menu Home button. When home is accessible and the device is online or pisos holds
 * entries, a click sets a bee sprite flying left. Update moves the bee each frame, and once it is
 * out of view, FadeColor loads the DulceHogar scene. Otherwise a popup asks for an internet
 * connection. Awake must find "LocalInfo", "Menu Principal" and "bee_flying" before any other
 * method runs.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuHome : ButtonCallback
{
    bool fade = false;

    LocalInfo info								= null;
    MainMenu mainMenu							= null;

    GameObject bee								= null;
    AnimacionSheet bee_anima					= null;
    bool moverBee								= false;

    public override void reproducirSonido()
    {
        if (info.EsAccesible("home",false))
            info.ReproducirSonido((int)TiposSonidos.FX_CLICK);
        else
            info.ReproducirSonido((int)TiposSonidos.FX_BLOCK_CLICK);
    }

    public override void click()
    {
        if (info.EsAccesible("home",true))
        {
            // Offline entry is still allowed when pisos has at least one entry.
            if (info.tieneInternet(false) || info.pisos.Count > 0)
            {
                // Plays the flight animation back and forth at 0.09 seconds a frame, mirrored
                // because of the flag set in Awake.
                bee_anima.SetAnimation("bee_fly_lb");
                bee_anima.doPingPong		= true;
                bee_anima.timeFrame			= 0.09f;
                moverBee					= true;
            }
            else
            {
                NotificationPopup temp	=
                    ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).
                        GetComponent("NotificationPopup") as NotificationPopup;

                temp.ChangeHeader	("n_header_attention", (int)PopupButonLocation.CENTER);
                temp.AddButton		("m_btext_accept",ContinueHomeWarning);

                temp.ChangeImage	("n_illust_sad");
                temp.AddTextLine	("You need internet connection.");
                temp.AddTextLine	("Connect to internet and try again.");
                temp.RepositionNotification(false);
            }
        }
    }

    public virtual void ContinueHomeWarning()
    {
        // Closes the popup by its default clone name.
        Destroy(GameObject.Find("NotificationPopup(Clone)"));
    }

    public override void Awake()
    {
        info						= GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        mainMenu					= GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;

        bee							= GameObject.Find("bee_flying");
        bee_anima					= (AnimacionSheet) bee.GetComponent(typeof(AnimacionSheet));
        bee_anima.use_mirror_anim	= true;
    }

    public override void Update()
    {
        if (moverBee)
        {
            // Moves the bee 8 world units a second to the left, scaled by frame time. At 60 fps
            // that is about 0.13 units a frame.
            bee.transform.position	= new Vector3(bee.transform.position.x - Time.deltaTime * 8,
                                                  bee.transform.position.y,
                                                  bee.transform.position.z);

            // isVisible turns false once no camera renders the bee. moverBee is cleared first so
            // that FadeColor runs only once.
            if (!bee.transform.renderer.isVisible)
            {
                moverBee = false;
                FadeColor();
            }
        }
    }

    public override void OnEnable()
    {
        if (info.EsAccesible("home", false))
            if (info.usuario.HasAlreadyVisited(FirstVisit.HomeMenu) == 0
                || info.premioDailyScore)
            {
                if (!transform.FindChild("NewAlert(Clone)"))
                {
                    GameObject alertObj	= (GameObject) Instantiate(Resources.Load("NewAlert"));

                    alertObj.transform.parent			= gameObject.transform;
                    alertObj.transform.localPosition	= new Vector3(0.27f, 0.26f, -1);
                }
            }
    }

    public virtual void FadeColor()
    {
        info.setDestiniLoad(TiposPantallas.MenuHome);
        StartCoroutine(mainMenu.StartGame("DulceHogar"));
    }

    public virtual void Main() { }
}
