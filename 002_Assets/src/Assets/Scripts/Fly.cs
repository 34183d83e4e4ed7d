using UnityEngine;
using System.Collections;

/// <summary>
/// A mosquito that chases a player within active_distance, circles and pushes them, then flies off
/// down and to the right.
/// </summary>
[System.Serializable]
public class Fly : MonoBehaviour 
{
	public float tingle_time = 8;
	// radio de la posicion de vuelo
	public float tingle_radio = 2.5f;
	// Se le aplica al radio una aleatoriedad
	public float tingle_radio_randomness = 3.33f;
	// Velocidad de vuelo
	public float tingle_speed = 12;
	
	public AudioClip flySound;
	public AudioClip tingleSound;
	
	
	float tingle_angle = 90;
	// cuando el angulo es el mismo, la distancia al punto es la misma
	//la distancia es un float aleatorio que varia entre el radio +- tingle_radio_randomness 
	float tingle_dist;
	// Ultima vez que se cambio el punto de vuelo
	float time_last_change;
	
	bool preMuerte;
	bool muerte;
	
	GameObject objetivo;
	Player objetivo_player;
	IAEnemiga objetivo_ia;
	
	int posicion_creador;
	
	bool perseguir = false;
	
	bool sonidoYaReproducido = false;
	
	public float active_distance = 5;
	
	string creador_name;
	
	Vector3 fly_point;
	
	public float hit_strength = 5;
	
	// Use this for initialization
	void Start () 
	{
		fly_point = transform.position;
	}
	
	void Update () 
	{
		// Silenced while the game is paused at timeScale 0.
		if(Time.timeScale == 0)
		   audio.volume = 0;
		else
		   audio.volume = 1;
		
		if(!objetivo)
		{
			// si es la primera vez que actualiza, guardar nombre del creador
			if(string.IsNullOrEmpty(creador_name))
				creador_name = !GetComponent("Creador") ? string.Empty : (GetComponent("Creador")as Creador).ObtenerNombre();
		
			GameObject[] objetivos = GameObject.FindGameObjectsWithTag("Player");
			// buscar al jugador al que le ha cogido el mosquito o el mas cercano
			for(int i = 0; i < objetivos.Length; i++)
			{
				// si es el creador, que no haga nada
				if(creador_name == objetivos[i].name || (objetivos[i].GetComponent("Player") as Player).GetGhostMode())
					continue;
				if(Vector3.Distance(objetivos[i].transform.position, transform.position) < active_distance)
				{
					// si esta dentro de la distancia de activacion, perseguirlo
					objetivo = objetivos[i];
					objetivo_player = (Player)objetivo.GetComponent(typeof(Player));
					objetivo_ia = (IAEnemiga)objetivo.GetComponent(typeof(IAEnemiga));
					perseguir = true;
					// Unparenting lets it move freely in world space.
					transform.parent = null;
				}
			}
		}else
		{
			// calcular donde debe mirar el bicho
			if(objetivo.transform.position.x > transform.position.x)
				transform.localScale = new Vector3(-2 , transform.localScale.y , transform.localScale.z);
			else
				transform.localScale = new Vector3(2 , transform.localScale.y , transform.localScale.z);
			
			// si persigue acercarse al objetivo
			if(perseguir)
			{
				// si el jugador esta en modo fantasma
				if(objetivo_player && objetivo_player.GetGhostMode())
					muerte = true;

				if(objetivo_player && objetivo_player.IsInBonus())
					muerte = true;
				
				if(objetivo_ia && objetivo_ia.HasReachGoal())
					muerte = true;
				
				// calcular la posicion en la que debe revolotearle el mosquito
				UpdateTinglePoint();
				// When dying it heads down and right at tingle_speed with z pinned to -.5, until
				// it drops 15 units below the camera and is destroyed.
				if(muerte)
				{
					transform.position = Vector3.MoveTowards(transform.position, 
						transform.position + new Vector3(20,-20,0) , Time.deltaTime * tingle_speed);
					transform.position = new Vector3(transform.position.x , transform.position.y , -.5f);
				}else
				// moverse hacia el punto de vuelo
				transform.position = Vector3.MoveTowards(transform.position,
					 fly_point , Time.deltaTime * tingle_speed);
			}
		}
		// cambiar el sonido segun el estado
		if(!audio.isPlaying || perseguir && !muerte && audio.clip != tingleSound || (!perseguir || muerte) && audio.clip != flySound)
		{
			// Switching clips only on a state change avoids restarting the loop every frame.
			audio.clip = perseguir && !muerte ? tingleSound : flySound;
			audio.loop = true;
			audio.Play();
		}
		
		// eliminarse
		
		if(transform.position.y < Camera.mainCamera.transform.position.y - 15) Destroy (gameObject); 
	}
    
	public virtual void UpdateTinglePoint () 
	{
		// si ha llegado al punto marcado, ir a otro
		if((transform.position - fly_point).magnitude < .001f)
		{	
			// Calcular la posicion de vuelo aleatoriamente
			time_last_change = Time.time;
			// The angle drifts by -5 to +10 degrees per point, so on average it circles
			// counter-clockwise.
			tingle_angle += Random.Range(-5f,10f);
			if(tingle_angle > 360)
				tingle_angle -= 360;
			// Radius 2.5 with randomness 3.33 gives a distance from 0.835 to 4.165.
			tingle_dist = tingle_radio + (Random.value - .5f)*tingle_radio_randomness;
			fly_point = objetivo.transform.position + Mathf.Sin(tingle_angle * Mathf.Deg2Rad) * Vector3.up * tingle_dist + 
				Mathf.Cos(tingle_angle * Mathf.Deg2Rad) * Vector3.right * tingle_dist;
		}	
	}
	// forzar salida del mosquito
	public virtual IEnumerator Muerte ()
	{
		yield return new WaitForSeconds(tingle_time);
		muerte = true;
	}
	// si choca con el objetivo, activar impacto
	public virtual void OnTriggerEnter (Collider colision) 
	{
		// Matched by name, so any collider sharing the target's name counts.
		if(objetivo && colision.name == objetivo.name)
		{
			// The exit timer starts on the first contact only. Later contacts can still push until
			// tingle_time ends.
			if(!preMuerte)
			{
				preMuerte = true;
				StartCoroutine(Muerte());
			}
			
			PowerUpManager pm = (PowerUpManager) colision.GetComponent("PowerUpManager");
			// si no esta impactado todavia
			if(pm && !pm.IsImpacted())
			{
				// calcular direccion
				Vector3 dir = colision.transform.position - transform.position;
				dir.Normalize();
				// si el impacto es positivo en el eje y
				if(dir.y > 0)
					// que solo se impacte sobre el eje x
					dir.y = 0;
				if(pm.IsInvencible())
					muerte = true;
				// mandar el impacto
				if(creador_name == "Player" && !sonidoYaReproducido)
				{
					// The hit sound plays once per mosquito, and only when its creator is named
					// Player.
					pm.AddImpact(dir * hit_strength , gameObject, true);
					Player Player = (Player)FindObjectOfType(typeof(Player));
					if(Player)
					{
						sonidoYaReproducido = true;
						Player.PlaySound(Player.object_sounds[28], Player.transform);
					}
				}else
					pm.AddImpact(dir * hit_strength , gameObject, false);
				// si tiene el poder de burbuja, morir
				if(pm.HasBubble())
					muerte = true;
			}
		}
	}
}
