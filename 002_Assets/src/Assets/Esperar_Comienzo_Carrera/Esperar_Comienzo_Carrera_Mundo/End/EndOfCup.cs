/*
 * Runs the end-of-cup screen. Start reads the local racer's finishing index from LocalInfo's
 * current_cup, picks a header by that index and builds a balloon board with the top three racers
 * plus one more racer hanging from it. PosicionCentral drops them, and NuevaZona swaps in a win or
 * lose floor and spawns a falling player. Update fades the overlay, handles coin taps on the win
 * floor and starts ContinueAfterPrice once that stage ends, which then opens the final cup menu.
 * The current_zone string links these stages: it stays empty until NuevaZona sets it, and Update
 * and ContinueAfterPrice branch on it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndOfCup : MonoBehaviour
{
    /// <summary>
    /// Swapped onto this object's material by ContinueAfterPrice in the win branch and in the
    /// tutorial branch.
    /// </summary>
    public Texture2D backAlternativo;
    public GameObject globos;

    /// <summary>
    /// Racer prefabs indexed by the id of each current_cup entry; entry 0 is also used for the
    /// spawned player and for the Lose/1 slot.
    /// </summary>
    public GameObject[] jugadores;

    public GameObject zonaWin;

    public GameObject zonaLose;

    /// <summary>
    /// Start reads indices 0 to 3 by finishing band, so at least four entries are needed for every
    /// case to work.
    /// </summary>
    public Texture2D[] headers;

    GameObject clasificacion;
    GameObject primero;
    GameObject segundo;
    GameObject tercero;
    GameObject resto;
    /// <summary>
    /// Zero-based index of the first current_cup entry with bIsLocal set; it keeps its default of 0
    /// when no entry is flagged, which counts as a podium finish.
    /// </summary>
    int posicionPlayer;
    Ray ray;
    LocalInfo info;
    GameObject player;
    bool is_ended;

    /// <summary>
    /// Makes the Fade overlay opaque white so Update can fade it out from full alpha.
    /// </summary>
    public virtual void Awake ()
    {
        (gameObject.transform.FindChild("Fade").renderer.material).color = new Vector4(1,1,1,1);
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        for (int i = 0; i < headers.Length; i++){
            // The untyped Load only checks that a localized asset exists at
            // Localization/<idioma>/<header name>_<idioma>; if it is absent, the entry keeps its
            // texture from the inspector.
            if(Resources.Load("Localization/" + info.idioma + "/" + headers[i].name + "_" + info.idioma )){
                headers[i] = Resources.Load("Localization/" + info.idioma + "/" + headers[i].name + "_" + info.idioma, typeof(Texture2D)) as Texture2D;
            }
        }
    }

    public virtual IEnumerator Start ()
    {
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;

        for (int i = 0; i < info.current_cup.Length; i++)
        {
            if(info.current_cup[i].bIsLocal)
            {
                posicionPlayer = i;
                break;
            }
        }

		// The old background material is destroyed before UnloadUnusedAssets so its texture is no
		// longer referenced and can be released.
		Destroy (GameObject.Find("Background Final").renderer.material);

        yield return Resources.UnloadUnusedAssets();

        // Indices 0–2 get headers[0] and publish a cup win, 3–4 get headers[1], 5–6 get
        // headers[2], and 7 gets headers[3]; any other index leaves the header texture unchanged.
        switch (posicionPlayer)
        {
			case 0:
			case 1:
			case 2:
                (transform.FindChild("EndHeader").renderer.material).mainTexture = headers[0];
              info.publishAction("win","cup");
                break;
			case 3:
            case 4:
                (transform.FindChild("EndHeader").renderer.material).mainTexture = headers[1];
                break;
			case 5:
			case 6:
                (transform.FindChild("EndHeader").renderer.material).mainTexture = headers[2];
                break;
			case 7:
                (transform.FindChild("EndHeader").renderer.material).mainTexture = headers[3];
                break;
        }

        // The balloon board is placed at x 0 and this object's height, and its animation component
        // is given the finishing index.
        clasificacion = Instantiate(globos, new Vector3(0, transform.position.y, 0), Quaternion.identity) as GameObject;
        LocalInfo.MutantSetActiveRecursively(clasificacion, true);
        (clasificacion.GetComponent("AnimacionGlobosFinalCup") as AnimacionGlobosFinalCup).PosicionPlayer(posicionPlayer);
        clasificacion.name = "Globos";

        // Each of the first three current_cup entries is hung 0.5 below its Win slot; current_cup
        // must have at least three entries and their ids must index into jugadores.
        primero = Instantiate(jugadores[info.current_cup[0].id]) as GameObject;
        primero.transform.parent = clasificacion.transform.FindChild("Win/1").transform;
        primero.transform.localPosition = new Vector3(0, -0.5f, -0.10f);
        segundo = Instantiate(jugadores[info.current_cup[1].id]) as GameObject;
        segundo.transform.parent = clasificacion.transform.FindChild("Win/2").transform;
        segundo.transform.localPosition = new Vector3(0, -0.5f, -0.10f);
        tercero = Instantiate(jugadores[info.current_cup[2].id]) as GameObject;
        tercero.transform.parent = clasificacion.transform.FindChild("Win/3").transform;
        tercero.transform.localPosition = new Vector3(0, -0.5f, -0.10f);
        resto = Instantiate(jugadores[0]) as GameObject;
        resto.transform.parent = clasificacion.transform.FindChild("Lose/1").transform;
        resto.transform.localPosition = new Vector3(0, -0.5f, -0.10f);

        // May find nothing at this point; NuevaZona later assigns the player it spawns.
        player = GameObject.Find("Player");

		// The loading screen coroutine is started but not awaited, so repositioning runs in the
		// same frame.
		StartCoroutine (info.loadingScreen ("", "Blanco"));

        RepositionBasedOnResolution();
    }

	public virtual void RepositionBasedOnResolution ()
	{
        // Heights are based on an orthographic size of 7.5: each child's local y is multiplied by
        // size/7.5, so with size 10 a child at y 3 moves to 4. A second call would scale the
        // children again.
        float sizeOfMG = 17.75f;

        Vector3 escala = transform.localScale;
        escala.y = sizeOfMG;
        transform.localScale = escala;

        renderer.material.mainTextureScale = new Vector2(1,1);
        
        foreach (Transform hijo in transform)
        {
            float auxPosY = hijo.localPosition.y * (Camera.mainCamera.orthographicSize / 7.5f);
            Vector3 posHijo = hijo.localPosition;
            posHijo.y = auxPosY;
            hijo.localPosition = posHijo;
        }

        Transform endHeader = transform.FindChild("EndHeader");

        if(endHeader)
        {
            // Puts the header's top edge at the camera's top edge: camera top minus half its world
            // height, using the scale it has before the y scale is set below.
            float headerY = transform.position.y + Camera.mainCamera.orthographicSize - ( endHeader.lossyScale.y * 0.5f );
            Vector3 headerPos = endHeader.position;
            headerPos.y = headerY;
            endHeader.position = headerPos;

            Vector3 headerScale = endHeader.localScale;
            headerScale.y = 0.04489437f;
            endHeader.localScale = headerScale;

            // Dividing by the parent's x scale gives the header a world width of about 10.
            float headerX = 10.0f / (endHeader.parent.localScale.x);
            headerScale = endHeader.localScale;
            headerScale.x = headerX;
            endHeader.localScale = headerScale;

            endHeader = endHeader.FindChild("EndHeaderBG");

            // The header background spans twice limit_w, from -limit_w to +limit_w, in world
            // units.
            float backgroundX = (Camera.mainCamera.GetComponent(typeof(Camara)) as Camara).limit_w * 2 / (endHeader.parent.lossyScale.x);
            Vector3 backgroundScale = endHeader.localScale;
            backgroundScale.x = backgroundX;
            endHeader.localScale = backgroundScale;
        }
	}

    /// <summary>
    /// Fades to white, removes the prize popup, then picks the next screen from current_zone; only
    /// the final else brings back the loading screen without creating a menu.
    /// </summary>
    public virtual IEnumerator ContinueAfterPrice()
    {
        GameObject nuevoMenu = null;
        yield return StartCoroutine(info.loadingScreen ("Blanco", ""));

        Destroy(GameObject.Find("CupPrizePopup"));
        
        yield return Resources.UnloadUnusedAssets();

        Vector2 offset = renderer.material.mainTextureOffset;
        // Undoes the 0.5 texture offset that NuevaZona applied.
        offset.y = 0;
        renderer.material.mainTextureOffset = offset;

        if(current_zone == "win")
        {
            renderer.material.mainTexture = (backAlternativo as Texture);
            Destroy(GameObject.Find ("Player"));
            Destroy(GameObject.Find ("Zona Win(Clone)"));
            nuevoMenu = Instantiate(Resources.Load("MenuFinalCopa"), new Vector3(0, transform.position.y, -5), Quaternion.identity) as GameObject;
            nuevoMenu.name = "MenuFinalCopa";
        }
        else if(current_zone == "lose")
        {
            Destroy(GameObject.Find ("Zona Lose(Clone)"));
            nuevoMenu = Instantiate(Resources.Load("MenuFinalCopa"), new Vector3(0, transform.position.y, -5), Quaternion.identity) as GameObject;
            nuevoMenu.name = "MenuFinalCopa";
        }
        else if(info.end_of_cup == 0 && info.tutorialCompletado == false)
        {
            renderer.material.mainTexture = (backAlternativo as Texture);
            nuevoMenu = Instantiate(Resources.Load("MenuFinalCopa"), new Vector3(0, transform.position.y, -5), Quaternion.identity) as GameObject;
            nuevoMenu.name = "MenuFinalCopa";
        }
        else{
        yield return StartCoroutine(info.loadingScreen ("", "Blanco"));
        }
    }

    /// <summary>
    /// Empty until NuevaZona sets "win" or "lose"; Update skips its zone logic while it is empty.
    /// </summary>
    string current_zone = "";

    public virtual void Update()
    {
        // Each frame, alpha moves a fraction deltaTime*2 toward 0; at 60 fps that removes about
        // 3.3% of what remains, so the fade slows as it nears zero.
        float alpha = Mathf.Lerp((gameObject.transform.FindChild("Fade").renderer.material).color.a, (float)0, Time.deltaTime * 2);
        Color fadeColor = (gameObject.transform.FindChild("Fade").renderer.material).color;
        fadeColor.a = alpha;
        (gameObject.transform.FindChild("Fade").renderer.material).color = fadeColor;

        if(current_zone == "win")
        {
            RaycastHit hit = new RaycastHit();

            // The ray is a field, so it keeps the last touch or click position between frames.
            if(Input.touchCount == 1)
            {
                ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
            }
            else if(Input.GetMouseButtonDown(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }

            // Only a touch that has just begun or a fresh left click can collect a coin.
            if( ( Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0) )
            {
                if(Physics.Raycast(ray, out hit))
                {
                    if(hit.collider.gameObject.CompareTag("Moneda"))
                    {
                        // A captured coin plays sound 16, adds one coin to the user and sets
                        // guardar to "OK".
                        info.ReproducirSonido(16);
                        (hit.collider.gameObject.GetComponent (typeof(Item)) as Item).Capture();
                        info.usuario.coins++;
                        info.usuario.guardar = "OK";
                    }
                }
            }
            
            if(player)
            {
                // The win stage ends only when the player reports its coins done and no
                // Moneda(Clone) is left; destroying the player makes this test false on later
                // frames, so ContinueAfterPrice starts once.
                if((player.GetComponent(typeof(EndOfCupPlayersDestroy)) as EndOfCupPlayersDestroy).ObtenerMonedasCompletado() && !GameObject.Find("Moneda(Clone)"))
                {
                    Destroy(player);
                    StartCoroutine(ContinueAfterPrice());
                }
            }

        }

        if(current_zone == "lose" && player && player.renderer)
        {
            // The lose stage ends once the falling player is no longer rendered by any camera.
            if(!player.renderer.isVisible)
            {
                Destroy(player);
                StartCoroutine(ContinueAfterPrice());
            }
        }

    }
    /// <summary>
    /// On a podium finish, third, second and first are released 0.5 s apart, each with a sound;
    /// otherwise those three drop together without sound, and 0.5 s later the Lose/1 racer falls
    /// with a sound.
    /// </summary>
    public virtual IEnumerator PosicionCentral()
    {
        switch (posicionPlayer)
        {
			case 0:
			case 1:
			case 2:
                yield return new WaitForSeconds (0.5f);
                tercero.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Win/3").gameObject);
                audio.Play();
                tercero.rigidbody.useGravity = true;
                yield return new WaitForSeconds (0.5f);
                segundo.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Win/2").gameObject);
                audio.Play();
                segundo.rigidbody.useGravity = true;
                yield return new WaitForSeconds (0.5f);
                primero.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Win/1").gameObject);
                audio.Play();
                primero.rigidbody.useGravity = true;
                break;
            default:
                tercero.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Win/3").gameObject);
                tercero.rigidbody.useGravity = true;
                segundo.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Win/2").gameObject);
                segundo.rigidbody.useGravity = true;
                primero.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Win/1").gameObject);
                primero.rigidbody.useGravity = true;
                yield return new WaitForSeconds (0.5f);
                resto.transform.parent = null;
                Destroy(clasificacion.transform.FindChild("Lose/1").gameObject);
                audio.Play();
                resto.rigidbody.useGravity = true;
                break;
        }
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Replaces the balloon board with a floor: the overlay becomes opaque so Update fades it in
    /// again, and the background texture is offset by half.
    /// </summary>
    public virtual void NuevaZona()
    {
        Destroy(clasificacion);

        Color fadeColor = (gameObject.transform.FindChild("Fade").renderer.material).color;
        fadeColor.a = 1;
        (gameObject.transform.FindChild("Fade").renderer.material).color = fadeColor;

        Vector2 offset = renderer.material.mainTextureOffset;
        offset.y = 0.5f;
        renderer.material.mainTextureOffset = offset;

        // Spawns the player at the camera's top edge; this local shadows the field, which is
        // assigned just below.
        GameObject player = Instantiate(jugadores[0],new Vector3(0, transform.position.y + Camera.mainCamera.orthographicSize, -0.35f), Quaternion.identity) as GameObject;
        player.name = "Player";
        this.player = player;
    
        float lim = ( Camera.mainCamera.GetComponent(typeof(Camara)) as Camara ).limit_w;

        switch (posicionPlayer)
        {
			case 0:
			case 1:
			case 2:
                GameObject mTop = Instantiate(zonaWin, new Vector3(0, transform.position.y, 0), Quaternion.identity) as GameObject;

                Transform endFloor = mTop.transform.FindChild("EndFloor");
                float prevX = endFloor.localScale.x;
                // Sets the floor's world width to 2*limit_w.
                float nextX = lim * 2 / (mTop.transform.lossyScale.x);
                Vector3 floorScale = endFloor.localScale;
                floorScale.x = nextX;
                endFloor.localScale = floorScale;

                foreach (Transform floor in endFloor.transform)
                {
                    // Counter-scales floor children so their world width does not change: with
                    // prevX 2 and new x 8 the ratio is 4, so a child at 1 becomes 0.25.
                    float scalarX = floor.localScale.x / (endFloor.localScale.x / prevX);
                    Vector3 scale = floor.localScale;
                    scale.x = scalarX;
                    floor.localScale = scale;
                }

                foreach (Transform child in mTop.transform)
                {
                    // Lines each child's bottom edge up with the camera's bottom edge, measured in
                    // this zone's local units.
                    float y2 = -( Camera.mainCamera.orthographicSize / mTop.transform.localScale.y ) + ( child.localScale.y * 0.5f);
                    Vector3 pos = child.localPosition;
                    pos.y = y2;
                    child.localPosition = pos;
                }

                current_zone = "win";

                break;
            default:
                GameObject mBottom = Instantiate(zonaLose, new Vector3(0, transform.position.y, 0), Quaternion.identity) as GameObject;

                Transform endFloor2 = mBottom.transform.FindChild("EndFloor");
                float prevX2 = endFloor2.localScale.x;
                float nextX2 = lim * 2 / (mBottom.transform.lossyScale.x);
                Vector3 floorScale2 = endFloor2.localScale;
                floorScale2.x = nextX2;
                endFloor2.localScale = floorScale2;

                foreach (Transform floor in endFloor2.transform)
                {
                    float scalarX = floor.localScale.x / (endFloor2.localScale.x / prevX2);
                    Vector3 scale = floor.localScale;
                    scale.x = scalarX;
                    floor.localScale = scale;
                }

                Transform pincho = mBottom.transform.FindChild("EndFloor/Pinchos");

                // The spike template moves to the left limit; clones follow every 0.75 of its
                // world width while below lim. With lim 5 and width 1, clones go at -4.25, -3.5
                // and so on up to 4.75, which makes 13 clones.
                float posX = -lim;
                Vector3 pinchoPos = pincho.position;
                pinchoPos.x = posX;
                pincho.position = pinchoPos;

                for (float xx = pincho.position.x + (pincho.lossyScale.x * 0.75f); xx < lim; xx += (pincho.lossyScale.x * 0.75f))
                {
                    Transform clone = Instantiate(pincho) as Transform;
                    clone.position = pincho.position;
                    Vector3 clonePos = clone.position;
                    clonePos.x = xx;
                    clone.position = clonePos;
                    clone.parent = pincho.parent;
                    clone.localScale = pincho.localScale;
                }

                foreach (Transform child in mBottom.transform)
                {
                    float y = -( Camera.mainCamera.orthographicSize / mBottom.transform.localScale.y ) + ( child.localScale.y * 0.5f);
                    Vector3 pos = child.localPosition;
                    pos.y = y;
                    child.localPosition = pos;
                }

                current_zone = "lose";

                break;
        }

        // Gravity starts only after the floor is built, so the player falls onto it.
        player.rigidbody.useGravity = true;
    }

    /// <summary>
    /// Skips the floor stage: clears the board, makes the overlay opaque and runs
    /// ContinueAfterPrice with current_zone still empty.
    /// </summary>
    public virtual void TutorialCompletado()
    {
        Destroy(clasificacion);
        float delay = 1.0f;
        Color auxAlpha = (gameObject.transform.FindChild("Fade").renderer.material).color;
        auxAlpha.a = delay;
        (gameObject.transform.FindChild("Fade").renderer.material).color = auxAlpha;

        StartCoroutine(ContinueAfterPrice());
    }

    /// <summary>
    /// Returns the zero-based finishing index found in Start.
    /// </summary>
    public virtual int ObtenerPosicionPlayer()
    {
        return posicionPlayer;
    }
}
