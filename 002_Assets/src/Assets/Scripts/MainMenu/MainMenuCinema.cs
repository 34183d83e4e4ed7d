/*
 * A main menu button that opens the Cinema menu. Awake and OnEnable find the shared LocalInfo and
 * MainMenu by scene object name, and OnEnable adds a "NewAlert" badge while the cinema is
 * accessible and unvisited. When clicked with access and internet, the button removes the badge,
 * resets a daily counter and runs FadeColor, which shows a loading screen before MainMenu switches
 * menus.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenuCinema : ButtonCallback {
	private bool fade = false;
	
	private LocalInfo info;
	private MainMenu mainMenu;
	
	public override void Awake () 
	{
		// The references stay null when the named objects are missing; OnEnable retries the
		// lookup.
		if(GameObject.Find("Menu Principal")) mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
		if(GameObject.Find("LocalInfo")) info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}
	
	public override void reproducirSonido ()
	{
		
		// Sound index 1 plays when accessible, 4 otherwise.
		if(info.EsAccesible("cinema", false)){
			
				info.ReproducirSonido(1);
				
		}else{
			info.ReproducirSonido(4);
		}
	}
	
	public override void click ()
	{
		
		if(info.EsAccesible("cinema", true) && info.tieneInternet(true)){
				// Only calendar dates are compared, so a last date of yesterday 23:59 with now at
				// 00:01 resets intentos_cinema to 10, while later clicks on the same day keep the
				// remaining count.
				if(info.last_date_cinema.Date < System.DateTime.Now.Date){
					info.intentos_cinema = 10;
					info.last_date_cinema = System.DateTime.Now;
				}
				StartCoroutine(FadeColor());

			if(transform.FindChild("NewAlert(Clone)")) Destroy(transform.FindChild("NewAlert(Clone)").gameObject);
		}
	}
	
	public override void OnEnable(){
		if(!mainMenu && GameObject.Find("Menu Principal")) mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
		if(!info && GameObject.Find("LocalInfo")) info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		if(!info) return ;
		
		// The child check keeps repeated enables from stacking badges, and the name matches the
		// "(Clone)" suffix that Instantiate gives.
		if(info.EsAccesible("cinema", false) && info.usuario.HasAlreadyVisited(FirstVisit.Cinema)==0 && !transform.FindChild("NewAlert(Clone)"))
		{
			GameObject btn_alert = Instantiate(Resources.Load("NewAlert")) as GameObject;
			
			btn_alert.transform.parent = gameObject.transform;
			btn_alert.transform.localPosition = new Vector3(0.3f, 0.5f, -1f);
		}
	}
	
	public virtual IEnumerator FadeColor()
	{
		// The destination is set and the ad cache requested before waiting on the loading screen;
		// GoToMenu starts only after loadingScreen completes, and runs on mainMenu.
		info.setDestiniLoad(TiposPantallas.MenuPrincipalCinema);
		PreCacheVideos();
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
		mainMenu.StartCoroutine(mainMenu.GoToMenu("Cinema"));
	}
	
	public virtual void Accept(){
		Destroy(GameObject.Find("NotificationPopup"));
	}
	
	public virtual void PreCacheVideos(){
		FlurryUnityPlugin.AdMobCacheFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeCinema1.03"]);
	}
	
}
