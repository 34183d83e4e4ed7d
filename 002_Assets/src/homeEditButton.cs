/*
 * Drives the home screen's switch into edit mode after the edit button is clicked. The switch runs
 * as per-frame animations gated by boolean phase flags: the exit and edit buttons slide out, then
 * the inventory and the trash slide in, then edit mode is enabled on homeMouse. While the
 * TutoSweetHome visit has not been recorded and items exist, a tutorial is inserted before edit
 * mode: the camera is centered, a hand is moved to place the first inventory item, darkening
 * overlays are added, and two notifications wait for a tap each. Update polls every flag each
 * frame, so the order comes from which method sets which flag, not from direct calls.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class homeEditButton : ButtonCallback
{
    /// <summary>
    /// Prefab instantiated twice to build the top and bottom tutorial overlays once the hand
    /// reaches its target.
    /// </summary>
    public GameObject nigth;
    /// <summary>
    /// Prefab for both tutorial notifications; each copy is renamed so Update can find it again
    /// with GameObject.Find.
    /// </summary>
    public GameObject notificacion;

    // variables
    LocalInfo info;
    /// <summary>
    /// esconder runs the button slide-out in ocultarBotones; when that finishes it sets mostrar,
    /// which runs the inventory slide-in in mostrarInventario.
    /// </summary>
    bool esconder = false, mostrar = false;

    Transform inventario, camara;
    CamaraPlayer cam_home;
    Transform papelera, editar, salir;

    /// <summary>
    /// Target of the tutorial hand, set to (1, 0, 0.5) in mostrarInventario, and also the point
    /// passed to AnclarMuebleTutorial.
    /// </summary>
    Vector3 posicionFinal;

    /// <summary>
    /// While true, Update moves the hand toward posicionFinal, and mostrarInventario stops
    /// re-entering the tutorial branches.
    /// </summary>
    bool manoTutorial = false;
    /// <summary>
    /// While true, Update moves the main camera and skips ocultarBotones for that frame.
    /// </summary>
    bool centrarCamara = false;
    /// <summary>
    /// Set by each notification; the next tap or left click clears it and advances the notification
    /// sequence in Update.
    /// </summary>
    bool esperandoPulsacion = false;

    /// <summary>
    /// Reassigned from GameObject.Find("Mano") once the tutorial starts, so the inspector value is
    /// replaced then.
    /// </summary>
    public GameObject mano_tuto;

    public override void Awake()
    {
        // Cached here so reproducirSonido and the visit checks can use it without searching the
        // scene again.
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
    }

    public override void reproducirSonido()
    {
        info.ReproducirSonido(1);
    }

    public override void click()
    {
        // Starts the chain: ocultarBotones now slides the buttons out on every frame in which the
        // camera is not being centered.
        esconder = true;

        // Clears the furniture-generation state held by CargaInicial on the home camera.
        CargaInicial scriptScore = (CargaInicial)camara.GetComponent("CargaInicial");
        scriptScore.muebleGenerado = false;
        scriptScore.ultimoMuebleGenerado = null;
        GameObject pHome =  GameObject.Find("PlayerHome");
        // Moves PlayerHome 1000 units further along local z and makes its rigidbody kinematic,
        // which stops physics from moving it during editing.
        pHome.transform.localPosition = new Vector3(pHome.transform.localPosition.x, pHome.transform.localPosition.y, pHome.transform.localPosition.z + 1000);
        pHome.rigidbody.isKinematic = true;
    }

    public override void Start()
    {
        inventario = GameObject.Find("Inventario").transform;
        camara = GameObject.Find("CamaraHome").transform;

        papelera = GameObject.Find("Eliminar").transform;
        editar = GameObject.Find("Edit").transform;
        salir = GameObject.Find("Exit").transform;

        // Start must run before the first click, because click and every animation method use
        // these cached transforms.
        cam_home = (CamaraPlayer)camara.GetComponent(typeof(CamaraPlayer));
    }

    public override void Update()
    {
        // A new coroutine instance is started every frame; it does nothing unless mostrar is true,
        // and mostrar is cleared once the slide-in finishes.
        StartCoroutine(mostrarInventario());

        if (esperandoPulsacion)
        {
            // A single touch in its Began phase or a left mouse press counts as one tap.
            if ((Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
            {
                esperandoPulsacion = false;
                // The first tap swaps the top notification for the bottom one;
                // NotificacionInferior sets esperandoPulsacion again, so a second tap on a later
                // frame is needed.
                if (GameObject.Find("NotificacionSuperior"))
                {
                    Destroy(GameObject.Find("NotificacionSuperior"));
                    NotificacionInferior();
                }
                else if (GameObject.Find("NotificacionInferior"))
                {
                    Destroy(GameObject.Find("NotificacionInferior"));
                    Destroy(GameObject.Find("TutorialOverlaySuperior"));
                    Destroy(GameObject.Find("TutorialOverlayInferior"));
                    // The second tap removes the notification and both overlays, records the
                    // tutorial as visited and turns on edit mode, so later clicks skip the
                    // tutorial.
                    info.usuario.SetVisited(FirstVisit.TutoSweetHome);
                    ((homeMouse)camara.gameObject.GetComponent("homeMouse")).modoEdicion = true;
                }
            }
        }

        if (centrarCamara)
        {
            // Moves at 8 units per second toward (0, -6, -10) and snaps off once closer than 0.05,
            // so the camera stops just short of the exact point.
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(0, -6, -10), Time.deltaTime * 8);
            if (Vector3.Distance(Camera.main.transform.position, new Vector3(0, -6, -10)) < 0.05f)
                centrarCamara = false;
        }
        else
            ocultarBotones();

        if (manoTutorial)
        {
            ((Animacion)mano_tuto.transform.FindChild("mano_enguantada").GetComponent(typeof(Animacion))).enabled = false;

            // The hand's target is offset by its own world scale in x and y; with a lossyScale of
            // (2, 2, 1), a posicionFinal of (1, 0, 0.5) gives (3, 2, 0.5).
            Vector3 posicionFinalAnim = posicionFinal + new Vector3(mano_tuto.transform.lossyScale.x, mano_tuto.transform.lossyScale.y, 0);
            mano_tuto.transform.localPosition = Vector3.MoveTowards(mano_tuto.transform.localPosition, posicionFinalAnim, Time.deltaTime * 5.5f);
            // MoveTowards lands exactly on the target, so this equality check does succeed once
            // the remaining distance is covered.
            if (mano_tuto.transform.localPosition == posicionFinalAnim)
            {
                manoTutorial = false;
                ((homeMouse)Camera.main.GetComponent("homeMouse")).Tutorial = manoTutorial;
                ((homeMouse)Camera.main.GetComponent("homeMouse")).AnclarMuebleTutorial(posicionFinal.x, posicionFinal.y);
                // The hand is destroyed here, but mano_tuto still holds the reference.
                Destroy(GameObject.Find("Mano"));
                
                // The overlays are parented to the main camera so they follow it; the added
                // BoxCollider gives each one a collider.
                GameObject j = (GameObject)Instantiate(nigth);
                j.AddComponent(typeof(BoxCollider));
                j.transform.parent = Camera.main.transform;
                // Vertical offsets follow the camera's orthographic size; with a size of 5, the
                // top overlay sits at y 8.67382 and the bottom one at y -6.47728, each 10 wide
                // when limit_w is 5 and 5 tall.
                j.transform.localPosition = new Vector3(0, Camera.main.orthographicSize + 3.67382f, 1.5f);
                j.transform.localScale = new Vector3(((CamaraPlayer)Camera.main.GetComponent(typeof(CamaraPlayer))).limit_w * 2, Camera.main.orthographicSize, 0);
                j.renderer.material.SetColor("_MainColor", new Vector4(0.34509805f, 0.24313726f, 0.11372549f, 0.7058824f));
                // The top overlay gets the home_score screen position as _LightPos and fade limits
                // of 0.2; the bottom one gets no _LightPos and zero fade limits.
                j.renderer.material.SetVector("_LightPos", Camera.mainCamera.WorldToScreenPoint(GameObject.Find("home_score").transform.position)); 
                j.renderer.material.SetFloat("_FadeInLimit", 0.2f);
                j.renderer.material.SetFloat("_FadeOutLimit", 0.2f);

                j.name = "TutorialOverlaySuperior";

                GameObject i = (GameObject)Instantiate(nigth);
                i.AddComponent(typeof(BoxCollider));
                i.transform.parent = Camera.main.transform;
                i.transform.localPosition = new Vector3(0, -Camera.mainCamera.orthographicSize - 1.47728f, 1.5f);
                i.transform.localScale = new Vector3(((CamaraPlayer)Camera.main.GetComponent(typeof(CamaraPlayer))).limit_w * 2, Camera.main.orthographicSize, 0);
                i.renderer.material.SetColor("_MainColor", new Vector4(0.34509805f, 0.24313726f, 0.11372549f, 0.7058824f));
                i.renderer.material.SetFloat("_FadeInLimit", 0);
                i.renderer.material.SetFloat("_FadeOutLimit", 0);

                i.name = "TutorialOverlayInferior";

                // Opens the first of the two notifications that the tap handling in Update walks
                // through.
                NotificacionSuperior();
            }
        }
    }
    
    /// <summary>
    /// Runs only while mostrar is true; it is both the slide-in animation and the point where the
    /// tutorial or edit mode is chosen.
    /// </summary>
    public virtual IEnumerator mostrarInventario()
    {
        if (mostrar)
        {
            LocalInfo.MutantSetActiveRecursively(inventario.gameObject, true);
			
            // With an orthographic size of 5, the inventory stops at y -3.5; the trash stops at x
            // -limit_w + 0.95.
            float finalInv = -Camera.mainCamera.orthographicSize + 1.5f;
            float posFinalPapelera = -cam_home.limit_w + 0.95f;

            // Forces the inventory's local z to 1.75 before moving it.
            inventario.localPosition = new Vector3(inventario.localPosition.x, inventario.localPosition.y, 1.75f);

            // Each target lies 0.1 past the stop value so the >= test below is reached; the
            // position is then snapped back to the exact stop value.
            inventario.localPosition = new Vector3(inventario.localPosition.x, Mathf.MoveTowards(inventario.localPosition.y, finalInv + 0.1f, Time.deltaTime * 8), inventario.localPosition.z);
            papelera.localPosition = new Vector3(Mathf.MoveTowards(papelera.localPosition.x, posFinalPapelera + 0.1f, Time.deltaTime * 4),papelera.localPosition.y,papelera.localPosition.z);

            // Both the inventory and the trash must have arrived; until then the else-if branch
            // below runs on every frame.
            if ((inventario.localPosition.y >= finalInv) && (papelera.localPosition.x >= posFinalPapelera))
            {
                inventario.localPosition = new Vector3(inventario.localPosition.x, finalInv, inventario.localPosition.z);
                papelera.localPosition = new Vector3(posFinalPapelera, papelera.localPosition.y, papelera.localPosition.z);
                ((CamaraPlayer)camara.gameObject.GetComponent("CamaraPlayer")).enabled = false;

                // The tutorial starts only if HasAlreadyVisited returns 0, Items has at least one
                // child and the hand tutorial is not already running.
                if (info.usuario.HasAlreadyVisited(FirstVisit.TutoSweetHome) == 0 && GameObject.Find("Items").transform.childCount > 0 && !manoTutorial)
                {
                    manoTutorial = true;
                    // Cleared before the yield so the coroutines Update starts on the following
                    // frames skip this block while this one waits.
                    mostrar = false;
                    ((homeMouse)Camera.main.GetComponent("homeMouse")).Tutorial = manoTutorial;
                    // sonido y score
                    StartCoroutine(((UpdateHomeScore)camara.transform.FindChild("home_score").GetComponent("UpdateHomeScore")).ReproducirSonido(0,1));
                    // Waits for homeMouse to take item 0 out of the inventory before zooming on
                    // it; the hand then moves in Update because manoTutorial is set.
                    yield return StartCoroutine(((homeMouse)camara.gameObject.GetComponent("homeMouse")).SacarMuebleInventario(0));
                    ((homeMouse)camara.gameObject.GetComponent("homeMouse")).ZoomMuebleTutorial();
                }
                else
                    ((homeMouse)camara.gameObject.GetComponent("homeMouse")).modoEdicion = true;

                // Ends the slide-in on either path, so later coroutine instances do nothing.
                mostrar = false;
            }
            else if (info.usuario.HasAlreadyVisited(FirstVisit.TutoSweetHome) == 0 && !manoTutorial)
            {
                // With no inventory items the tutorial hand has nothing to point at and is
                // destroyed; otherwise it is placed on every frame of the slide.
                if (GameObject.Find("Items").transform.childCount > 0)
                {
                    centrarCamara = true;

                    Transform mueble = GameObject.Find("ItemInventario0").transform;
                    // The hand starts 2 units right, 0.5 up and 2 toward the camera from the first
                    // inventory item, tracking that item while the inventory is still moving.
                    Vector3 posicionInicial = new Vector3(mueble.position.x + 2, mueble.position.y + 0.5f, mueble.position.z - 2);

                    posicionFinal = new Vector3(1, 0, 0.5f);

                    mano_tuto = GameObject.Find("Mano");
                    mano_tuto.transform.position = posicionInicial;

                    // Turns the hand mesh to a z angle of 100 and widens it in x before it is
                    // moved.
                    mano_tuto.transform.FindChild("mano_enguantada").eulerAngles = new Vector3(mano_tuto.transform.FindChild("mano_enguantada").eulerAngles.x,
                                                          mano_tuto.transform.FindChild("mano_enguantada").eulerAngles.y,
                                                          100);

                    mano_tuto.transform.FindChild("mano_enguantada").localScale = new Vector3(2.8125f, mano_tuto.transform.FindChild("mano_enguantada").localScale.y, mano_tuto.transform.FindChild("mano_enguantada").localScale.z);
                }
                else
                    Destroy(GameObject.Find("Mano"));
            }
        }
    }

    /// <summary>
    /// Runs from Update on each frame in which the camera is not being centered, and does nothing
    /// unless esconder is set.
    /// </summary>
    public virtual void ocultarBotones()
    {
        if (esconder)
        {
            // With an orthographic size of 5, the edit button stops at y -8; the exit button stops
            // at x -limit_w - 1.6.
            float posFinalSalir = -cam_home.limit_w - 1.6f;
            float posFinalBotones = -Camera.mainCamera.orthographicSize - 3f;

            // Both buttons move at 8 units per second toward a target 0.1 past the stop value,
            // which lets the <= test below succeed.
            editar.localPosition = new Vector3(editar.localPosition.x, Mathf.MoveTowards(editar.localPosition.y, posFinalBotones - 0.1f, Time.deltaTime * 8), editar.localPosition.z);
            salir.localPosition = new Vector3(Mathf.MoveTowards(salir.localPosition.x, posFinalSalir - 0.1f, Time.deltaTime * 8), salir.localPosition.y, salir.localPosition.z);

            if (salir.localPosition.x <= posFinalSalir && editar.localPosition.y <= posFinalBotones)
            {
                salir.localPosition = new Vector3(posFinalSalir, salir.localPosition.y, salir.localPosition.z);
                editar.localPosition = new Vector3(editar.localPosition.x, posFinalBotones, editar.localPosition.z);
                esconder = false;
                // Hands off to mostrarInventario on the next coroutine instance that Update
                // starts.
                mostrar = true;
				
				// ItemRewards is optional under Mobiliario; it is hidden only when found.
				Transform itemRewards = GameObject.Find("Mobiliario").transform.FindChild("ItemRewards");
				if(itemRewards)
                	LocalInfo.MutantSetActiveRecursively(itemRewards.gameObject, false);

                // Hands physics back to the loose objects in the rooms once the buttons have gone.
                animarObjetos();
            }
        }
    }

    /// <summary>
    /// Builds the first tutorial notification under home_score, with its arrow moved and tilted
    /// 12.5 degrees on z.
    /// </summary>
    void NotificacionSuperior()
    {
        GameObject g = (GameObject)Instantiate(notificacion);
        g.transform.parent = GameObject.Find("home_score").transform;
        g.transform.localPosition = new Vector3(0.67f, -3.75f, -7);
        g.transform.FindChild("Flecha").transform.localPosition = new Vector3(-2, 2, -0.5f);
        Quaternion rotacionFlecha = g.transform.FindChild("Flecha").transform.localRotation;
        rotacionFlecha.eulerAngles = new Vector3(rotacionFlecha.eulerAngles.x,
                                                 rotacionFlecha.eulerAngles.y,
                                                 12.5f);
        g.transform.FindChild("Flecha").transform.localRotation = rotacionFlecha;

        // Each line takes the text from TextManager; an empty or null result falls back to the
        // English key.
        string texto1 = TextManager.GetText("Your Home");
        string texto2 = TextManager.GetText("Score depends");
        string texto3 = TextManager.GetText("on the furniture");
        string texto4 = TextManager.GetText("of each room.");

        if (!string.IsNullOrEmpty(texto1))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").GetComponent(typeof(TextMesh))).text = texto1;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").GetComponent(typeof(TextMesh))).text = "Your Home";

        if (!string.IsNullOrEmpty(texto2))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").GetComponent(typeof(TextMesh))).text = texto2;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").GetComponent(typeof(TextMesh))).text = "Score depends";

        if (!string.IsNullOrEmpty(texto3))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").GetComponent(typeof(TextMesh))).text = texto3;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").GetComponent(typeof(TextMesh))).text = "on the furniture";

        if (!string.IsNullOrEmpty(texto4))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").GetComponent(typeof(TextMesh))).text = texto4;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").GetComponent(typeof(TextMesh))).text = "of each room.";

        // This name is what the tap handling in Update searches for to advance to the second
        // notification.
        g.name = "NotificacionSuperior";

        // Arms the tap wait; the notification stays until the next tap.
        esperandoPulsacion = true;
    }

    /// <summary>
    /// Builds the second notification under the camera, without an arrow, widened 1.5 times in x
    /// and with each text line rescaled.
    /// </summary>
    void NotificacionInferior()
    {
        GameObject g = (GameObject)Instantiate(notificacion);
        g.transform.parent = Camera.main.transform;
        Destroy(g.transform.FindChild("Flecha").gameObject);
        // With an orthographic size of 5, the notification sits at local y 2.5.
        g.transform.localPosition = new Vector3(0, -Camera.mainCamera.orthographicSize + 7.5f, 0.5f);
        g.transform.localScale = new Vector3(1.5f, g.transform.localScale.y, g.transform.localScale.z);

        string texto1 = TextManager.GetText("Put furniture of the same");
        string texto2 = TextManager.GetText("collection, type and color in");
        string texto3 = TextManager.GetText("the same room to do Combos");
        string texto4 = TextManager.GetText("and get more points!");

        g.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").transform.localScale = new Vector3(0.0195122f, 0.04444445f, 1);
        g.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").transform.localScale = new Vector3(0.0195122f, 0.04444445f, 1);
        g.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").transform.localScale = new Vector3(0.0195122f, 0.04444445f, 1);
        g.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").transform.localScale = new Vector3(0.0195122f, 0.04444445f, 1);

        if (!string.IsNullOrEmpty(texto1))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").GetComponent(typeof(TextMesh))).text = texto1;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").GetComponent(typeof(TextMesh))).text = "Put furniture of the same";

        if (!string.IsNullOrEmpty(texto2))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").GetComponent(typeof(TextMesh))).text = texto2;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").GetComponent(typeof(TextMesh))).text = "collection, type and color in";

        if (!string.IsNullOrEmpty(texto3))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").GetComponent(typeof(TextMesh))).text = texto3;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").GetComponent(typeof(TextMesh))).text = "the same room to do Combos";

        if (!string.IsNullOrEmpty(texto4))
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").GetComponent(typeof(TextMesh))).text = texto4;
        else
            ((TextMesh)g.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").GetComponent(typeof(TextMesh))).text = "and get more points!";

        // The name lets the second tap in Update find it, and it is destroyed there together with
        // both overlays.
        g.name = "NotificacionInferior";

        esperandoPulsacion = true;
    }

    /// <summary>
    /// Walks two levels below Habitaciones, which are the rooms and their direct children, and
    /// skips anything deeper.
    /// </summary>
    public virtual void animarObjetos()
    {
        foreach (Transform trs in GameObject.Find("Habitaciones").transform)
        {
            foreach (Transform trsMueble in trs)
            {
                // Only children tagged Mueble whose InfoMueble type is Objeto are changed; other
                // furniture keeps its rigidbody settings.
                if (trsMueble.CompareTag("Mueble") && ((InfoMueble)trsMueble.GetComponent(typeof(InfoMueble))).TipoMueble == TiposMueble.Objeto)
                {
                    // Turning off kinematic and waking the body lets physics move these objects
                    // again.
                    trsMueble.rigidbody.isKinematic = false;
                    trsMueble.rigidbody.WakeUp();
                }
            }
        }
    }
}
