using UnityEngine;
using System.Collections;

/// <summary>
/// A mosquito aimed by race position: from first place it targets second, otherwise it targets
/// first. After its first hit it keeps that target and later flies off.
/// </summary>
[System.Serializable]
public class Fly_Blue : MonoBehaviour 
{
	public float tingle_time = 3;
	// radio de la posicion de vuelo
	public float tingle_radio = 2.5f;
	// Se le aplica al radio una aleatoriedad
	public float tingle_radio_randomness = 3.33f;
	// Velocidad de vuelo
	public float tingle_speed = 10;
	
	float tingle_angle = 90;
	// cuando el angulo es el mismo, la distancia al punto es la misma
	//la distancia es un float aleatorio que varia entre el radio +- tingle_radio_randomness 
	float tingle_dist;
	// Ultima vez que se cambio el punto de vuelo
	float time_last_change;
	
	bool preMuerte;
	bool muerte = false;
	
	GameObject objetivo;
	Player objetivo_player;
	IAEnemiga objetivo_ia;
	
	bool perseguir = false;
	
	bool sonidoYaReproducido = false;
	
	public AudioClip flySound;
	public AudioClip tingleSound;
	
	GameObject[] players;
	GameObject[] rivales;
	GameObject creador;
	
	bool objetivo_fichado;
	
	Vector3 fly_point;
	
	public float hit_strength = 5;
	
	// Use this for initialization
	void Start () 
	{
		sonidoYaReproducido = false;
		objetivo_fichado = false;
		fly_point = transform.position;
		
		players = GameObject.FindGameObjectsWithTag("Player");
		rivales = GameObject.FindGameObjectsWithTag("Rival");
		// Speed is scaled once, at start, by the multiplier of the object named Player.
		for(int i = 0; i < players.Length; i++)
		if(players[i].gameObject.name == "Player")
			tingle_speed *= ((Player)players[i].GetComponent(typeof(Player))).getMultSpeed();
		
		perseguir = false;
		string nombre_creador = !GetComponent("Creador") ? string.Empty : ((Creador)GetComponent(typeof(Creador))).ObtenerNombre();
		if(nombre_creador != string.Empty)
			creador = GameObject.Find(nombre_creador);
	}
	
	public virtual void FindObjetivo () 
	{
		// The target is re-picked every frame until a hit lands, so it chases whoever currently
		// holds the wanted position.
		if(objetivo_fichado == false)
		{
			// Players are searched before rivals.
			if(!getObjetivo(players))
				getObjetivo(rivales);
			if(objetivo)
			{
				objetivo_player = (Player)objetivo.GetComponent(typeof(Player));
				objetivo_ia = (IAEnemiga)objetivo.GetComponent(typeof(IAEnemiga));
			}
		}
	}
	
	public virtual bool getObjetivo (GameObject[] bees) 
	{
		bool buscando = false;
		// A race position of 1 means first place.
		int posicion_creador = ((PowerUpManager)creador.GetComponent(typeof(PowerUpManager))).GetBeeInfo().race_position;
		for(int i = 0; i < bees.Length; i++)
		{
			// si es el creador, que no haga nada
			if(creador == bees[i] || (bees[i].CompareTag("Player") && ((Player)bees[i].GetComponent(typeof(Player))).GetGhostMode()))
				continue;

			BeeInfo info = ((PowerUpManager)bees[i].GetComponent(typeof(PowerUpManager))).GetBeeInfo();

				
			if(posicion_creador == 1)
			{
				if(info.race_position == 2)
				{
					objetivo = bees[i];
					perseguir = true;
					buscando = true;
					// The first match wins. When nothing matches, objetivo is left as it was, so
					// an earlier target remains.
					break;
				}
			}
			// si no esta en primera posicion, buscar objetivo en la primera
			else if(info.race_position == 1)
			{
				objetivo = bees[i];
				perseguir = true;
				buscando = true;
				break;
			}
		}
		return buscando;
	}
	
	
	// Update is called once per frame
	public virtual void Update () 
	{
		if(Time.timeScale == 0)
		   audio.volume = 0;
		else
		   audio.volume = 1;
		
		FindObjetivo();
			
		// Without a target it is destroyed below in the same frame, so it never idles.
		if(perseguir && objetivo) 
		{
			// calcular donde debe mirar el bicho
			if(objetivo.transform.position.x > transform.position.x)
				transform.localScale = new Vector3(-2 , transform.localScale.y , transform.localScale.z);
			else
				transform.localScale = new Vector3(2 , transform.localScale.y , transform.localScale.z);
			
			
			// si el jugador esta en modo fantasma
			if(objetivo_player && objetivo_player.GetGhostMode())
				muerte = true;
			
			if(objetivo_player && objetivo_player.IsInBonus())
				muerte = true;

			if(objetivo_ia && objetivo_ia.HasReachGoal())
				muerte = true;
			
			// calcular la posicion en la que debe revolotearle el mosquito
			UpdateTinglePoint();
			if(muerte)
			{
				// When dying it heads down and right with z pinned to -.5, until it passes 15
				// units from x 0 and is destroyed.
				transform.position = Vector3.MoveTowards(transform.position, 
					transform.position + new Vector3(20,-20,0) , Time.deltaTime * tingle_speed);
				transform.position = new Vector3(transform.position.x , transform.position.y , -.5f);
			}else
			// moverse hacia el punto de vuelo
			transform.position = Vector3.MoveTowards(transform.position,
				 fly_point , Time.deltaTime * tingle_speed);
		}
		
		// eliminarse
		if( Mathf.Abs(transform.position.x) > 15 || !objetivo) 
			Destroy (gameObject); 
		else
		{
			// The tingle sound plays only near the target, within radius plus randomness: 2.5 +
			// 3.33 = 5.83 by default.
			bool tingleSoundCondition = perseguir && !muerte && Vector2.Distance(transform.position , objetivo.transform.position) < (tingle_radio + tingle_radio_randomness);
			// cambiar el sonido segun el estado
			if(!audio.isPlaying || tingleSoundCondition && audio.clip != tingleSound || !tingleSoundCondition && audio.clip != flySound)
			{
				audio.clip = !tingleSoundCondition ? flySound : tingleSound;
				audio.loop = true;
				audio.Play();
			}
		}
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
			if(!preMuerte)
			{
				preMuerte = true;
				StartCoroutine(Muerte());
			}
			
			
			PowerUpManager pm = (PowerUpManager) colision.GetComponent(typeof(PowerUpManager));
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
				
				// An invincible target sends it away but still receives the push.
				if(pm.IsInvencible())
					muerte = true;
				// mandar el impacto
				if(creador.name == "Player" && !sonidoYaReproducido)
				{
					pm.AddImpact(dir * hit_strength, gameObject, true);
					Player Player = (Player)FindObjectOfType(typeof(Player));
					if(Player)
					{
						sonidoYaReproducido = true;
						Player.PlaySound(Player.object_sounds[28], Player.transform);
					}
				}else	
					pm.AddImpact(dir * hit_strength , gameObject, false);
				
				// Locks the target after the first hit so FindObjetivo stops switching it.
				objetivo_fichado = true;
				// si tiene el poder de burbuja, morir
				if(pm.HasBubble())
					muerte = true;
			}
		}
	}
}
