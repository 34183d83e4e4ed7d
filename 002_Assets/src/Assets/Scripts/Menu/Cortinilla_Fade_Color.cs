using UnityEngine;
using System.Collections;

using System;
/**
    Transmision del panal:

    Colores posibles:
    - Blanco
    - Negro
    - Marron
    
*/

[Serializable]
public class Cortinilla_Fade_Color : MonoBehaviour {
	private bool fade = false, pingPong = false;
	private float last_time = 0, dt = 0;
	
	// en Blanco y Negro se usa el material NormalFade y en el resto el material BeePanel
	public Material BeePanelMaterial;
	public Material NormalFadeMaterial;

	private bool isPanal = false;

	private bool doingFade = false;
	
	/// <summary>
	/// Seconds: 0.532 s per transition, 0.33 s hold after the brown fade, 0.18 s largest step per
	/// frame.
	/// </summary>
	public float 
		transition_time = 532.0f/1000,
		brown_keep_end_time = 330.0f/1000, // tiempo que dura parada
		max_dt_allow = 180.0f/1000;
	
	public void  OnEnable (){
		// Reset on enable, so the first dt is not the whole time since startup.
		last_time = Time.realtimeSinceStartup;
	}
	
	public IEnumerator  InicializarFadeColor ( string  nuevoColor  ,   bool  tipoFade  ,   bool  fadePingPong ){
		// Following the camera and surviving scene loads lets the fade cover a level change.
		transform.parent = Camera.main.transform;
		DontDestroyOnLoad(gameObject);
		
		fade = tipoFade;
		pingPong = fadePingPong;
        doingFade = true;
        yield return StartCoroutine(FadeTo(nuevoColor,tipoFade));	//Para cortina
        
        // Ping-pong runs the reverse fade before the object destroys itself.
        if (fadePingPong) yield return StartCoroutine(FadeTo(nuevoColor,!tipoFade));	//Para cortina
        doingFade = false;
        
        transform.parent = null;
		Destroy(this.gameObject);
	}
	
	
	// existen tres tipos de colores: blanco, negro y marron (que significa BeePanel).
	public void SetColor(string nuevoColor)
    {
        // Cleared first so only "Marron" takes the hole path.
        isPanal = false;
        switch (nuevoColor)
        {
		case "Blanco":
			this.renderer.material = NormalFadeMaterial;
            this.renderer.material.color = new Color(1, 1, 1, 0);
			break;
		case "Negro":
			this.renderer.material = NormalFadeMaterial;
            this.renderer.material.color = new Color(0, 0, 0, 0);
			break;
		
		case "Marron":
			this.renderer.material = BeePanelMaterial;
        	this.renderer.material.SetVector("_LightPos",new Vector3(Screen.width*0.5f,Screen.height*0.5f,0));
        	this.renderer.material.SetFloat("_CornerSmooth",0.015f);	//Es para ajustar la esquina (no tocar)
        	this.renderer.material.color = new Color(88.0f/255,62.0f/255,29.0f/255,1.0f);
        	isPanal = true;
			break;
		
		// An unknown name falls back to transparent white.
		default:
			this.renderer.material = NormalFadeMaterial;
            this.renderer.material.color = new Color(1, 1, 1, 0);
			break;
		}
	}
	
	
	public IEnumerator  FadeTo ( string  nuevoColor ,   bool  up ){
		DontDestroyOnLoad (gameObject);
		SetColor(nuevoColor);
        doingFade = true;
        float transition_start = Time.realtimeSinceStartup;
		
		if(isPanal){	// hacemos el fade de marron
			float r_target, cur_r;
			if (up){
                // With a height/width of 0.5625, this gives about 97.6.
                cur_r =  1.735f * Screen.height / Screen.width * 100; //darle tamano suficiente para que en todas las resoluciones el panal tape todo;
				r_target = 0;
			}
			else {
                cur_r = 0;
                r_target = 1.735f * Screen.height / Screen.width * 100; //darle tamano suficiente para que en todas las resoluciones el panal tape todo;
			}
			
			this.renderer.material.SetFloat("_HoleLimit", cur_r);
			// MoveTowards lands exactly on the target, so the equality test ends the loop.
			while(cur_r!=r_target){
                // Capping dt stops a long frame from skipping most of the fade.
                dt = Mathf.Min(max_dt_allow, dt);
				// 100 units per transition_time, so 97.6 units take about 0.52 s.
				cur_r = Mathf.MoveTowards(cur_r, r_target, dt/ transition_time * 100);
				this.renderer.material.SetFloat("_HoleLimit", cur_r);
				yield return null;
			}
			this.renderer.material.SetFloat("_HoleLimit", r_target);
			
			transition_start =Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - transition_start < brown_keep_end_time) yield return null;
			
		}else{	// hacemos el fade de cualquier otro color
			float alpha_target, alpha_orig;
			if(up) {
                alpha_orig = 0;
                alpha_target = 1;
            }
			else{
                alpha_orig = 1;
				alpha_target = 0;
			}
			
			Color color = this.renderer.material.color;
			color.a = alpha_orig;
			this.renderer.material.color = color;
			float cur_a = alpha_orig;
			while( cur_a != alpha_target ){
                dt = Mathf.Min(max_dt_allow, dt);
				// Alpha moves by 1 per transition_time, so a full fade takes 0.532 s.
				cur_a = Mathf.MoveTowards( cur_a, alpha_target, dt/transition_time );
				color = this.renderer.material.color;
				color.a = cur_a;
				this.renderer.material.color = color;
				yield return null;
			}
		}
		
		
		doingFade = false;
	}
	
	public bool IsDoingTransition(){
		return doingFade;
	}
	
	public void  Update (){
        // Real time keeps the fades running while Time.timeScale is 0. FadeTo reads this dt after
        // Update in the same frame.
        dt = Time.realtimeSinceStartup - last_time;
        last_time = Time.realtimeSinceStartup;
        
		// Cogemos la altura de la camara
		float x = Camera.mainCamera.orthographicSize*2;
		
		// Al objeto le ponemos la altura igual al tamaño de la camara para que fadeOut ocupe toda la pantalla
		Vector3 escala = transform.localScale;
		escala.y = x;
		transform.localScale = escala;
		
		// y buscamos la coordenada en ancho que mas se le adapta a la cortina y la igualamos a esa, asi rellena toda la pantalla
        float coodx = 0.0f;
        // Later matches win: CameraMenuPhoto, then Camara, then CamaraPlayer, then CamaraMenu.
        // With none of them, the width stays 0.
        CamaraMenu camara_menu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
        if (camara_menu) coodx = camara_menu.limit_w;
        CamaraPlayer camara_player = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
        if (camara_player) coodx = camara_player.limit_w;
        Camara camara_juego = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
        if (camara_juego) coodx = camara_juego.limit_w;
        CameraMenuPhoto camera_menu_photo = (CameraMenuPhoto) Camera.mainCamera.GetComponent(typeof(CameraMenuPhoto));
        if (camera_menu_photo) coodx = camera_menu_photo.limit_w;
        
		// limit_w is a half-width, so the full screen width is twice it.
		float _x = coodx * 2;
		
		// Se lo pasamos al objeto
		escala = transform.localScale;
		escala.x = _x;
		transform.localScale = escala;
	}
}
