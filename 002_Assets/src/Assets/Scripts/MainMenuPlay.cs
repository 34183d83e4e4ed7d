/*
 * Drives the main menu play button. Clicking it switches the bee to a flapping flight animation
 * and lets Update lift the bee each frame until its renderer is no longer visible. A coroutine
 * then shows a loading screen and asks the main menu to open mode selection. Start captures the
 * bee and its starting height. OnEnable puts the bee back at that height and adds a new-content
 * alert when multiplayer or infinite mode is accessible but not yet visited.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MainMenuPlay : ButtonCallback
{
    private MainMenu mainMenu;
    private LocalInfo info;
    private GameObject bee;
    private float bee_initial_y = -99999.0f;
    private AnimacionSheet bee_anima;
    private bool moverBee = false;

    public override void Awake()
    {
        this.mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
        this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
    }
    public override void reproducirSonido()
    {
        this.info.ReproducirSonido(0);
    }
    public override void click() { 		
        // Flurry			
        if (this.info.num_ejecuciones_date == 1 && this.info.FirstButtonPressed == false) 
        {
            FlurryUnityPlugin.LogEventWithParams("First button pressed","Play","button");	
            this.info.FirstButtonPressed = true;
        }					
        // Fin				
        this.bee.GetComponent<AnimacionSheet>().SetAnimation("bee_fly_f");
        this.bee.GetComponent<AnimacionSheet>().doPingPong = true;				/** Mantenemos aleteo al salir **/
        this.bee.GetComponent<AnimacionSheet>().timeFrame = 0.09f;
        this.moverBee = true;
    }
    public override void OnEnable() {
        // On the first enable Start has not run yet, so bee is still null and the reset is
        // skipped; on later enables the bee returns to where it was before flying off.
        if (this.bee)  {
            Vector3 beePosition = this.bee.transform.position;
            beePosition.y = this.bee_initial_y;
            this.bee.transform.position = beePosition;
        }
         
        if ((info.EsAccesible("multiplayer", false) && info.usuario.HasAlreadyVisited(FirstVisit.Multiplayer) == 0)
            || (info.EsAccesible("infinite mode", false) && info.usuario.HasAlreadyVisited(FirstVisit.InfiniteMode) == 0))
        if (!this.transform.FindChild("NewAlert(Clone)")){
            GameObject alert = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("NewAlert")) as GameObject;
            alert.transform.parent = this.gameObject.transform;
            alert.transform.localPosition = new Vector3(0.41f, 0.47f, -1);
        }
        this.Update();
    }
    public override void Start () {        
        this.bee = GameObject.Find("bee_flying");
        this.bee_initial_y = bee.transform.position.y;
        this.bee_anima = (AnimacionSheet) this.bee.GetComponent(typeof(AnimacionSheet));
        this.bee_anima.use_mirror_anim = true;
    }
    public override void Update() {		
        if (this.moverBee){
            // Rises 8 world units per second, so at 60 frames per second the bee climbs about 0.13
            // units per frame.
            float newY = this.bee.transform.position.y + Time.deltaTime* 8;
            Vector3 beePosition = this.bee.transform.position;
            beePosition.y = newY;
            this.bee.transform.position = beePosition;
			
            // Clearing moverBee before starting the coroutine makes the transition start once,
            // even though Update keeps running while the loading screen shows.
            if(!this.bee.transform.renderer.isVisible){
                this.moverBee = false;
                StartCoroutine(this.goModeSelect());
            }
        }
    }
    private IEnumerator goModeSelect() {
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty)); 
        this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("ModeSelect"));
    }
}
