/*
 * Handles the finish line. Awake pins it to x = 0 and z = 0. Start gets LocalInfo, deepens the
 * trigger to 11 units and waits frame by frame for the Player. It then caches the multiplayer
 * connection if one exists. OnTriggerExit ends the player's race once, on an upward exit. It
 * clears power-ups and UI, plays a placement sound and reports the time to the server. Rivals
 * leaving upward get a scale effect and send their data.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Goal : MonoBehaviour
{
	private bool nivelCompletado;
	private Player playerScript;
	public float flash_duration = 0.25f;
	
	private Conexion multiplayer;
	LocalInfo info;
		
	public virtual void Awake() {
		//limitarlo al plano 2D
		if (transform.position.x != 0) {
			transform.position = new Vector3(0, transform.position.y, transform.position.z);
		}
		if (transform.position.z != 0) {
			transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
	}
	
	public virtual IEnumerator Start()
	{
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		BoxCollider box = collider as BoxCollider;
		// A depth of 11 lets racers at any z still cross the trigger.
		box.size = new Vector3(box.size.x, box.size.y, 11);
		
		while(!GameObject.Find("Player")) yield return null;
		playerScript = GameObject.Find("Player").GetComponent("Player") as Player;
		
		if (GameObject.Find("multiplayerConnection")) multiplayer = GameObject.Find("multiplayerConnection").GetComponent("Conexion") as Conexion;
	}
	
	public virtual void OnTriggerExit(Collider colision)
	{
        if(!nivelCompletado && colision.name== "Player")
        {
			// Only upward crossings count, so moving back down through the line does nothing.
			if (colision.rigidbody.velocity.y > 0)
			{
				Destroy(GameObject.Find("FlorAzulUI"));
				Destroy(GameObject.Find("PowerUpButton"));
				if (colision.transform.FindChild("Tick")) (colision.transform.FindChild("Tick").GetComponent("Tick") as Tick).Soltar();
				if (info.usuario.last_cup_selected == 0 ) {
					Destroy(GameObject.Find("Yayo"));
					Destroy(GameObject.Find("ImagenYayo"));
					Destroy(GameObject.Find("ImagenIphone"));
				}

				// These power-ups are switched off before the race-end calls below.
				PowerUpManager pum = ((Player)playerScript).gameObject.GetComponent("PowerUpManager") as PowerUpManager;
				if (pum.HasBaby()) pum.DeactivateBaby();
				if (pum.HasGhost()) StartCoroutine(pum.DeactivateGhost());
				if (pum.HasCake()) pum.DeactivateCake();
				PowerUpButton.cogido = false; 
                (Camera.main.GetComponent(typeof(Camara)) as Camara).DoFadeGoal();
                // Setting this flag keeps a second exit from finishing the race again.
                nivelCompletado = true;
                playerScript.Bonus();
                // Avisamos a Posicion de que el jugador ha llegado a la meta para que vuelva
                // la cámara a su posición inicial
                Posicion posicionScript = (GameObject.Find("Posicion").GetComponent("Posicion")) as Posicion;
                posicionScript.Goal();
				
				// Places 1 to 3 play sound 4, places 4 to 6 play sound 5, and any other place
				// plays sound 6.
				if (playerScript.bee_info.race_position == 1 || 
					playerScript.bee_info.race_position == 2 ||
					playerScript.bee_info.race_position == 3) 
					playerScript.PlaySound(playerScript.player_sounds[4], playerScript.gameObject.transform);
				else if (playerScript.bee_info.race_position == 4 || 
					playerScript.bee_info.race_position == 5 ||
					playerScript.bee_info.race_position == 6) 
					playerScript.PlaySound(playerScript.player_sounds[5], playerScript.gameObject.transform);
				else 
					playerScript.PlaySound(playerScript.player_sounds[6], playerScript.gameObject.transform);
					
                playerScript.FinCarrera(false);
				
				//avisar al servidor de multiplayer
				if (multiplayer) {
					Destroy(GameObject.Find("Pause"));
					multiplayer.endRace();
					// The message has the form "/GOAL#" followed by the race time, for example
					// "/GOAL#52.3".
					string parameters = "/GOAL";
					parameters += "#" + playerScript.bee_info.race_time;
					multiplayer.enviar(parameters);
				}
				(Camera.main.GetComponent(typeof(Camara)) as Camara).StartFlash(flash_duration);
				((transform.FindChild("Background Final")).GetComponent(typeof(BackgroundFinal)) as BackgroundFinal).IniciarConfeti();
				// Returning here skips the Rival check for the player's exit.
				return;
			}
		}
		
		if (colision.CompareTag("Rival")) {
			if (colision.rigidbody.velocity.y > 0)
			{
				IAEnemiga enem_info = colision.GetComponent("IAEnemiga") as IAEnemiga;
				StartCoroutine(enem_info.EfectoEscala(new Vector3(2, 2, 1)));
				enem_info.EnviarDatos();
			}

		}
	}

}
