/*
 * Returns to the main menu on click. A fade flag ignores clicks while a return is in progress.
 * Before loading, it mutes camera audio and flattens the camera rotation. If a multiplayer
 * connection is present, it closes that connection and restarts the multiplayer search.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HomeMainMenuButton : ButtonCallback {
	private bool fade=false;
	private LocalInfo info;

	public override void click() {
		StartCoroutine(ReturnToMainHome());
	}

	
	public override void Awake () {
		info=(LocalInfo)FindObjectOfType(typeof(LocalInfo));
	}
	
	public override void OnEnable () {
		// LocalInfo is looked up again on each enable, in addition to Awake.
		info=(LocalInfo)FindObjectOfType(typeof(LocalInfo));
	}
	
	public override void reproducirSonido () {
		info.ReproducirSonido(2);
	}
	
	public virtual IEnumerator ReturnToMainHome() {
		if(!fade) {
			fade=true;
			if((AudioSource)Camera.main.GetComponent(typeof(AudioSource)))
				((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).mute = true;
			
			Quaternion qTemp = Camera.main.transform.rotation;
			// Zeroes the raw quaternion x component, not an Euler angle.
			qTemp.x=0;
			Camera.main.transform.rotation=qTemp;                                                      
			
			if(GameObject.Find("multiplayerConnection")) {
				((Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion))).EndStream();
				Destroy(GameObject.Find("multiplayerConnection"));
				
				StartCoroutine(((MainMenu)GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu))).findMultiplayer(true));
			}
			
			info.level_should_load="Menu Principal";
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			info.bOpenWelcomeMenu=true;
			yield return StartCoroutine(info.loadingScreen("Blanco", "", false, false));
			
			// Cleared only after the loading screen coroutine ends, so another click works again.
			fade=false;
		}
	}
}
