/*
 * Drives the on-screen power-up button. A box starts PowerUpObtenido, which shuffles random
 * power-up images for about 1.25 seconds and then settles on the prize it was given. Update adds
 * real elapsed time into dt, and the coroutine waits on dt, so both must run together. Once the
 * shuffle is done and the button is armed, Update reads a Control key, an automatic press, a tap
 * or a click on the button. It then fires the matching PowerUpManager effect, takes one power-up
 * unless they are free, and hides the button. SetPowerUp skips the shuffle and shows a prize
 * directly.
 */
using UnityEngine;
using System;
using System.Collections;

[System.SerializableAttribute()]
public class PowerUpButton : MonoBehaviour {
	
	public Texture2D [] powerUpsText;
	
	public float duracionEntrePowerUps = 0.05f;
	public bool powerUpDisponible = false;
	private bool cicloTerminado = false;
	private int objetoPremiado = 0;
	
	private bool telaranaActivada = false;
	
	private Conexion conexion;
	private LocalInfo info;
	private GameObject player;
	private Player playerScript;
	private PowerUpManager powerup_script;
	private Yayo yayo;
	
	[System.NonSerialized]
	public static bool cogido = false;
	
	/// <summary>
	/// Length of one shuffle frame in real seconds. dt is compared against it.
	/// </summary>
	private float timeFrame = 0.05f;
	private float lastUpdate;
	private float dt;
	
	/// <summary>
	/// Makes the next use cost nothing. It stays set until a use actually hides the button.
	/// </summary>
	private bool freePowerUp = false;
	
	/// <summary>
	/// Set when automatic use is on, or through ForceAutoPresh. Update treats it like a key press.
	/// </summary>
	private bool auto_presh = false;
	
	void Start () {
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		player = GameObject.Find("Player");
		playerScript = player.GetComponent("Player") as Player;
		powerup_script = player.GetComponent("PowerUpManager") as PowerUpManager;
		conexion = GameObject.Find("multiplayerConnection") ? GameObject.Find("multiplayerConnection").GetComponent("Conexion") as Conexion : null;
		yayo = GameObject.Find("Yayo") ? GameObject.Find("Yayo").GetComponent("Yayo") as Yayo : null;
		
		// orthographicSize is half the view height, so this puts the button 1.8 units above the
		// bottom edge of the view.
		float y = -Camera.mainCamera.orthographicSize + 1.8f;
		Vector3 tmp = transform.localPosition;
		tmp = new Vector3(tmp.x, y, tmp.z);
		transform.localPosition = tmp;
	}

	public void SetFreePowerUp()
	{
		freePowerUp = true;
	}

	public void SetPowerUp(int objeto){
		objetoPremiado = objeto;
		renderer.material.mainTexture = powerUpsText[objetoPremiado];
		// Skips the shuffle and arms the button at once.
		cicloTerminado = true;
		powerUpDisponible = true;
	}
	public IEnumerator PowerUpObtenido(int objeto) {
		cicloTerminado = false;
		powerUpDisponible = false;
		objetoPremiado = objeto;

		float time = 1.25f;
		lastUpdate = Time.realtimeSinceStartup;
		dt = 0;
		// 1.25 / 0.05 gives 25 shuffle frames. Each frame waits until Update has added at least
		// timeFrame of real time to dt.
		while (time > 0){
			renderer.material.mainTexture = powerUpsText[UnityEngine.Random.Range(0,powerUpsText.Length)];
			while (dt < timeFrame)
				yield return null;
			time -= timeFrame;
			dt = 0;
		}
		
		renderer.material.mainTexture = powerUpsText[objetoPremiado];
		
		// Stops the looping shuffle sound that Update starts, and plays the reveal sound.
		playerScript.StopLoopedSound(playerScript.object_sounds[14]);
		playerScript.PlaySound(playerScript.object_sounds[15], playerScript.gameObject.transform);
		cicloTerminado = true;
		auto_presh = false;
		// Automatic use waits about one more real second, counted in dt by Update, and then
		// presses the button on its own.
		if (info.usuario.control_autopowerup) {
			while (dt < 1f){
				yield return null;
			}
			if (Application.loadedLevelName == "Nivel-Tutorial") StartCoroutine(((Yayo) GameObject.Find("Yayo").GetComponent(typeof(Yayo))).AutoUsarPowerUp());
			auto_presh = true;
		}
	}

	public void ForceAutoPresh(){
		auto_presh = true;
	}
	
	void Update () {
		// The touch area is shown only when automatic use is off.
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("Touch").gameObject ,!info.usuario.control_autopowerup);
		Ray r = new Ray();
		RaycastHit hit = new RaycastHit();
		
		// Real-time accumulator that PowerUpObtenido waits on. It keeps counting even while the
		// shuffle is not running.
		dt += Time.realtimeSinceStartup - lastUpdate;
		lastUpdate = Time.realtimeSinceStartup;
		
		if (powerUpDisponible && cicloTerminado){
			bool presh = Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl) || auto_presh;
			// Using a prize costs 0 when the player has unlimited power-ups or the free flag is
			// set, and 1 otherwise.
			int subsPowerUp = info.usuario.HasUnlimitedPowerups() || freePowerUp ? 0 : 1;
			bool pulsado = false;
			if (Input.touchCount > 0){
				for (int i = 0; i < Input.touchCount; i++){
					// A touch counts when it begins. Unless control_type is 10, a touch that moves
					// onto the button also counts. A touch is a hit when the raycast strikes an
					// object with this object's name.
					if (Input.touches[i].phase == TouchPhase.Began ||
					(info.usuario.control_type != 10 && Input.touches[i].phase == TouchPhase.Moved)){
						r = Camera.main.ScreenPointToRay (Input.touches[i].position);
						if (Physics.Raycast(r, out hit))
							pulsado = (hit.collider.gameObject.name == this.gameObject.name);
						if (pulsado) break;
					}
				}
			}else if (Input.GetMouseButtonDown(0)){
				r = Camera.main.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast(r, out hit))
					pulsado = (hit.collider.gameObject.name == this.gameObject.name);
	
			}
			if (pulsado || presh){
				if (yayo) yayo.setpoderQuitarPause(true);
				// Disarmed before the switch. If a case below refuses because that effect is
				// already active, the button stays visible but disarmed until the re-arm branch
				// further down.
				powerUpDisponible = false;
				PowerUpButton.cogido = false;
				
				if (info.mision_actual != null && info.mision_actual.mission_objective == MissionObjectivesEnum.powerups_y_posicion) info.ObjetivoMisionConseguido();
				
				switch(objetoPremiado){
					case 0: //turbo
					{							
						powerup_script.ActivateTurbo();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 1: //miel
					{
						powerup_script.ActivateHoneyInvencible();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject,false);
						break;
					}
					case 2: //pompas de jabon
					{
						// Bubble, balloon, cake, ghost, baby and rainbow cannot stack. While one
						// is active, nothing is used or charged, and the prize stays on the
						// button.
						if (!powerup_script.HasBubble()){
							powerup_script.ActivateBubble();
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						}
					
						break;
					}
					case 3: //globos
					{
						if (!powerup_script.HasBalloon()){
							powerup_script.ActivateBalloon();
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						}
						break;
					}
					case 4: //telaraña
					{
						powerup_script.ShootSpiderweb();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 5: //bichos
					{
						powerup_script.ShootTick();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 6: //abeja
					{
						powerup_script.ShootFly();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 7: //veneno
					{
						// Online, the poison is sent as a network message. Offline, every rival
						// whose owner is not the player is poisoned and the player's flash effect
						// runs.
						if (conexion)
						{
							string message ="/POWERUP";
							message += "#POISONGRANADE";
							message += "#Y";
							conexion.enviar(message);
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						}
						else
						{
							UnityScript.Lang.Array rivales = ((Camara)Camera.main.GetComponent("Camara")).GetRivales();

							foreach (BeeInfo rival_bee_info in rivales)
                            {
								if (rival_bee_info.owner != player){							
                                    ((PowerUpManager)rival_bee_info.owner.GetComponent("PowerUpManager")).ActivatePoison();
								}
                            }
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							StartCoroutine(((PowerUpManager) player.GetComponent("PowerUpManager")).ActivateFlashPoison());
						}
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}	
					case 8: //luciernaga
					{							
						powerup_script.ShootFirefly();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 9: //abeja roja
					{							
						powerup_script.ShootRedFly();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 10: //abeja azul
					{							
						powerup_script.ShootBlueFly();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 11: //roca
					{							
						powerup_script.ShootStone();
						info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
						LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						break;
					}
					case 12: //tarta
					{							
						if (!powerup_script.HasCake()){
							powerup_script.ActivateCake();
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						}
						break;
					}
					case 13: //fanta
					{							
						if (!powerup_script.HasGhost()){
							powerup_script.ActivateGhost();
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						}
						break;
					}	
					case 14: //baby
					{							
						if (!powerup_script.HasBaby()){
							powerup_script.ActivateBaby();
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						}
						break;
					}	
					case 15: //rainbow
					{					
						if (!powerup_script.HasRainbowFlower()){
							powerup_script.ActivateFlowerRainbow();
							info.usuario.powerUps = info.usuario.powerUps - subsPowerUp;
							LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
						}
						break;
					}	
				}
				if (info.usuario.powerUps == 0) FlurryUnityPlugin.LogEvent("No powerUps");

				// The free flag is cleared only when the use hid the button, so a refused free
				// prize stays free.
				if (!this.gameObject.activeSelf)
					freePowerUp = false;
			}
		}else if (cicloTerminado)
		{
			// Re-arms a prize that is shown but disarmed. With no touches it re-arms at once. With
			// touches, it re-arms once every touch's ray lands on some other object, so a finger
			// resting on the button does not fire again.
			if (Input.touchCount > 0){
				short contInvalido = 0;
				for (int i = 0; i < Input.touchCount; i++){
					if (Input.touches[i].phase == TouchPhase.Began ||
					Input.touches[i].phase == TouchPhase.Moved) r = Camera.main.ScreenPointToRay (Input.touches[i].position);
					if (Physics.Raycast(r, out hit))
						if (hit.collider.gameObject.name != this.gameObject.name){
							contInvalido++;
							if (contInvalido == Input.touchCount) powerUpDisponible = true;
						}
				}
			}else powerUpDisponible = true;
		}
		// Keeps the shuffle sound looping until the reveal sets cicloTerminado.
		if (!playerScript.IsSoundPlaying(playerScript.object_sounds[14]) && !cicloTerminado) playerScript.PlaySound(playerScript.object_sounds[14], playerScript.gameObject.transform, true);
	}

}
