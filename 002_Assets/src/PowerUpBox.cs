/*
 * Runs a roadside power-up box: its collider detects the player or a rival, and its renderer
 * cycles through images while the player has power-ups to spend. When the player touches the box,
 * HideBox hides it and, if the on-screen power-up button is idle, flies the box across camera
 * space into that button. It then calls ActivateButton, which draws a weighted random prize and
 * starts the button's reveal coroutine. Update switches between the empty look (EmptyStar) and the
 * animated look (StartCycle) through the shared ciclo flag. The box reappears after tiempoOculto
 * seconds.
 */
using UnityEngine;
using System;
using System.Collections;

[System.SerializableAttribute()]
public class PowerUpBox : MonoBehaviour {

	/// <summary>
	/// Prize weight tables: entry pos-1 is used for race position pos, and entry 4 is used in
	/// infinite mode.
	/// </summary>
	public powerUps [] porcentajesPremio;
	public float tiempoOculto = 0.0f;
	public Texture2D [] imagenesCiclo;
	/// <summary>
	/// True while StartCycle is animating. EmptyStar clears it, which ends that coroutine's loop.
	/// </summary>
	private bool ciclo = true;

	private Player playerScript;
	private Yayo my_yayo;
	private LocalInfo info;
	private Transform estrella;
	private GameObject pu_but = null;
	
	public float capture_speed = 18.88f; 
	public float capture_rot_accel = 15.23f;
	/// <summary>
	/// When true, the star is shown empty while the power-up button is already on screen.
	/// </summary>
	private bool empty_when_already_picked = false;

	[System.NonSerialized]
	public static powerUps powerupLevelBlocks = new powerUps (-100f, 1f, 1f, 1f, 3f, 4f, 4f, 4f, 4f, 2f, 3f, 12f, 6f, 8f, 7f, 2f);

	public float drawFrameTime = 0.08f;
	
	void Start(){
		powerupLevelBlocks.ListPoweUp(0);
		// Builds LocalInfo from Resources if the scene lacks one, so the Find on the next line can
		// succeed.
		if (!GameObject.Find("LocalInfo")){
			GameObject local = (GameObject) Instantiate(Resources.Load("LocalInfo"));
			local.name = "LocalInfo";
		}
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		GameObject playerObj = GameObject.Find("Player");
		if (playerObj) playerScript = (Player) playerObj.GetComponent(typeof(Player));
		if (Application.loadedLevelName == "Nivel-Tutorial" && GameObject.Find("Yayo")) my_yayo = (Yayo) GameObject.Find("Yayo").GetComponent(typeof(Yayo));
		estrella = transform.FindChild("Estrella");
		
		// Starting with ciclo false lets Update launch StartCycle on the first frame the star is
		// visible.
		ciclo = false;
	}

	void OnTriggerEnter(Collider colision){
		if (colision.name == "Player"){
			// Before the tutorial race starts, the player gets at least one power-up and the
			// helper character is told which box was hit.
			if (my_yayo && !my_yayo.ObtenerCarreraComenzada()) {
				if (info.usuario.powerUps <= 0) info.usuario.powerUps = 1;
				my_yayo.BloqueoPowerUps(transform.parent.gameObject);
			}
			if (!playerScript){
				GameObject playerObj = GameObject.Find("Player");
				if (playerObj) playerScript = (Player) playerObj.GetComponent(typeof(Player));
			}
			// Sound 12 plays when the player can spend a power-up, and sound 13 when they cannot.
			if (info && info.usuario.HasEnoughPowerups(1)) playerScript.PlaySound(playerScript.object_sounds[12], playerScript.gameObject.transform);	
			else playerScript.PlaySound(playerScript.object_sounds[13], playerScript.gameObject.transform);
			
			StartCoroutine(HideBox(true));		
		}
		// A rival only hides the box for a while: with is_player false there is no capture flight
		// and no prize.
		if (colision.gameObject.CompareTag("Rival")){
			StartCoroutine(HideBox(false));
		}
	}
	
	public void ActivateButton(){
		if (!pu_but) pu_but = ((Camara) Camera.main.GetComponent(typeof(Camara))).GetPowerUpButton();
		
		if (pu_but && !pu_but.activeInHierarchy ) {
			if (info && info.usuario.HasEnoughPowerups(1) ) {
				int objetoPremiado = 1;
				// In the tutorial (my_yayo set) the prize is always 1, and the roll below is
				// skipped.
				if (!my_yayo) {
					short pos = (short) ((Posicion) Camera.main.transform.FindChild("UI/Posicion").GetComponent("Posicion")).ObtenerPosicion();
					powerUps porcentajes = info.infinite_mode ? porcentajesPremio[4] : porcentajesPremio[pos-1];
					porcentajes.ListPoweUp(info.usuario.level);
					float total = porcentajes.getTotalProvabilidad();
					float [] provabilities = new float [porcentajes.list_powerups.Length];
					float acc = 0;
					// Builds cumulative thresholds. For weights 1 and 3 with a total of 4 they are
					// 0.25 and 1.0, so a draw of 0.6 stops at index 1.
					for (int i = 0; i < porcentajes.list_powerups.Length; i++){
						acc += porcentajes.list_powerups[i];
						provabilities[i] =  acc/total;
					}
					float random = UnityEngine.Random.value;
					for (objetoPremiado = 0; objetoPremiado <provabilities.Length; objetoPremiado++){
						if (random < provabilities[objetoPremiado]) break;
					}
				}
				// The reveal coroutine runs on the LocalInfo object, so it does not depend on this
				// box staying active.
				LocalInfo.MutantSetActiveRecursively(pu_but, true);
				info.StartCoroutine(((PowerUpButton) pu_but.GetComponent(typeof(PowerUpButton))).PowerUpObtenido(objetoPremiado));
			}
		}			
	}
	
	public IEnumerator HideBox(bool is_player){
		collider.enabled = false;
		renderer.enabled = false;
		if (my_yayo) my_yayo.setpoderQuitarPause(false);
		
		GameObject pu_but = ((Camara) Camera.main.GetComponent(typeof(Camara))).GetPowerUpButton();
		
		bool player_has_powerups = is_player && info && info.usuario.HasEnoughPowerups(1);
		// The static PowerUpButton.cogido flag stops two boxes from flying to the button at once.
		// PowerUpButton clears it when the prize is used.
		if (player_has_powerups && pu_but && !pu_but.gameObject.activeInHierarchy && !PowerUpButton.cogido){
			PowerUpButton.cogido = true;
			Vector3 orig_pos = transform.position;
			Transform orig_parent = transform.parent;
			Rotacion rot_comp = (Rotacion) estrella.GetComponent(typeof(Rotacion));
			float orig_rotspeed = rot_comp.rot_speed;
			
			// Real time is used so the flight is unaffected by Time.timeScale.
			float time = Time.realtimeSinceStartup;
			float deltatime = 0;
			transform.parent = Camera.main.transform;
			Vector3 tmp;
			// The box takes the button's depth first, so the flight moves it only across the
			// screen plane.
			tmp = new Vector3(transform.position.x, transform.position.y, pu_but.transform.position.z);
			transform.position = tmp;
			// MoveTowards lands exactly on the target, so this exact comparison does end the loop.
			while (transform.localPosition != pu_but.transform.localPosition){
				deltatime = Time.realtimeSinceStartup - time;
				time = Time.realtimeSinceStartup;
				// The star spins faster each frame. For example, 100 + 100*15.23*0.016 gives about
				// 124.4, and the speed is capped at 2000.
				rot_comp.rot_speed = rot_comp.rot_speed + rot_comp.rot_speed*capture_rot_accel*deltatime;
				rot_comp.rot_speed = Mathf.Min(rot_comp.rot_speed, 2000f);
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, pu_but.transform.localPosition, deltatime*capture_speed);
				yield return null;
			}
			
			// Without an original parent the box is destroyed; otherwise it returns to its
			// original parent, position and spin.
			if (orig_parent)
				transform.parent = orig_parent;
			else
				Destroy(gameObject);
				
			transform.position = orig_pos;
			rot_comp.rot_speed = orig_rotspeed;
		}
		
		// The prize is rolled only after the flight, so the button appears once the box arrives.
		if (player_has_powerups) ActivateButton();
		estrella.renderer.enabled = false;
		
		// WaitForSeconds uses scaled time, unlike the flight above.
		yield return new WaitForSeconds(tiempoOculto);
		
		if (collider) collider.enabled = true;
		if (ciclo) renderer.enabled = true;		
		estrella.renderer.enabled = true;
	}
		
	void Update () {
		if (!pu_but) pu_but = ((Camara) Camera.main.GetComponent(typeof(Camara))).GetPowerUpButton();
		
		// The star is emptied when the player has no power-ups, or when the button is showing and
		// empty_when_already_picked is set. Otherwise the cycle starts once the star is visible.
		if (!info.usuario.HasEnoughPowerups(1) || (pu_but && pu_but.activeInHierarchy && empty_when_already_picked)){
			EmptyStar();	
		}else if (!ciclo && estrella.renderer.enabled){
			StartCoroutine(StartCycle());
		}
	}

	public void EmptyStar(){
		// EmptyStar moves the star to local z -0.1, and StartCycle moves it to +0.1.
		float z = -0.1f;
		Vector3 tmp = estrella.localPosition;
		tmp = new Vector3(tmp.x, tmp.y, z);
		estrella.localPosition = tmp;
		renderer.enabled = false;
		ciclo = false;
	}
	
	IEnumerator StartCycle(){
		ciclo = true;
		float z = 0.1f;
		Vector3 tmp = estrella.localPosition;
		tmp = new Vector3(tmp.x, tmp.y, z);
		estrella.localPosition = tmp;
		renderer.enabled = true;
		int cicloActual=-1;
		cicloActual = UnityEngine.Random.Range(0,imagenesCiclo.Length-1);
		while (ciclo){
			renderer.material.mainTexture = imagenesCiclo[cicloActual];
			// Steps one image forward every drawFrameTime seconds, wrapping around at the end of
			// the array.
			cicloActual = (cicloActual+1)%imagenesCiclo.Length;
			yield return new WaitForSeconds(drawFrameTime);
		}
		renderer.enabled = false;
	}
}
