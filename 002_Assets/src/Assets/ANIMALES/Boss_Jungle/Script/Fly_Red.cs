/*
 * Spawns a flying attacker that chases one racer near its creator's race position. Start reads the
 * creator's name from a Creador component and that creator's race position from its
 * PowerUpManager, then picks a target from Player-tagged objects first and Rival-tagged ones
 * second. Update circles the fly around random points near the target and keeps the sprite facing
 * it. It also swaps the looping sound by distance. Once muerte is set, it flies off down and to
 * the right until it is destroyed. OnTriggerEnter pushes the target and starts a timer that ends
 * the chase.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Fly_Red : MonoBehaviour
{
	private bool sonidoYaReproducido;
	
	public float tingle_time = 3;			//<tiempo parado
	public float tingle_radio = 2.5f;		//<aleteo radio
	public float tingle_radio_randomness = 3.33f;
	public float tingle_speed = 10;
	
	private float tingle_angle = 90;
	private float tingle_dist;
	private float time_last_change;
	private bool preMuerte;
	private bool muerte;
	
	private GameObject objetivo;
	private Player objetivo_player;
	private IAEnemiga objetivo_ia;
	/// <summary>
	/// Stays -1 when no creator is found, so Start returns before choosing a target; perseguir then
	/// stays false and Update never moves the fly.
	/// </summary>
	private int posicion_creador = -1;
	
	private bool perseguir;
	
	public AudioClip flySound, tingleSound;
	private string creador_name;
	
	private Vector3 fly_point;
	public float hit_strength = 5;
	
	void Start()
	{
		sonidoYaReproducido = false;
		fly_point = transform.position;
		posicion_creador = -1;
		perseguir = false;
		
		creador_name = GetComponent("Creador") ? (GetComponent("Creador") as Creador).ObtenerNombre() : string.Empty;
		if (creador_name != string.Empty)
			posicion_creador = (GameObject.Find(creador_name).GetComponent("PowerUpManager") as PowerUpManager).GetBeeInfo().race_position;
		
		if (posicion_creador < 0) return;
		//los personajes enemigos pueden ser el Player o los Rival
		GameObject[] array = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject enem in array)
		{
			if(enem.gameObject.name == "Player" )
			{
				Player player_script = (enem.GetComponent(typeof(Player)) as Player);
				// The speed is multiplied once for every Player-tagged object named exactly
				// "Player".
				tingle_speed *= player_script.getMultSpeed();
			}
		}
		// buscar en Player
		foreach(GameObject item in array) {
			//si es el propio creador o un rival invisible se ignora
			if (creador_name == item.name || (item.GetComponent("Player") as Player).GetGhostMode()) continue;
			
			BeeInfo enem_info = (item.GetComponent("Player") as Player).bee_info;
			// The leader (position 1) chases position 2, and every other creator chases the racer
			// just ahead; for example, a creator in position 4 targets position 3.
			if (posicion_creador == 1) {
				if (enem_info.race_position == posicion_creador + 1) {
					objetivo = item;
					perseguir = true;
					break;
				}
			}
			else {
				if (enem_info.race_position == posicion_creador - 1) {
					objetivo = item;
					perseguir = true;
					break;
				}
			}
		}
		// si no lo ha encontrado, buscar en IAEnemiga
		if (!objetivo) {
			array = GameObject.FindGameObjectsWithTag("Rival");
			foreach(GameObject item in array) {
				//si es el propio creador se ignora
				if (creador_name == item.name) continue;
				
				BeeInfo enem_info = (item.GetComponent("IAEnemiga") as IAEnemiga).bee_info;
				if (posicion_creador == 1) {
					if (enem_info.race_position == posicion_creador + 1) {
						objetivo = item;
						perseguir = true;
						break;
					}
				}
				else {
					if (enem_info.race_position == posicion_creador - 1) {
						objetivo = item;
						perseguir = true;
						break;
					}
				}
			}
		}
		
		if (objetivo)
		{
			objetivo_player = (objetivo.GetComponent(typeof(Player)) as Player);
			objetivo_ia = (objetivo.GetComponent(typeof(IAEnemiga)) as IAEnemiga);
		}
	}
	
	void Update(){
		// The fly is silent while the game is paused with a time scale of 0.
		if(Time.timeScale == 0 )
			audio.volume = 0;
		else
			audio.volume = 1;
		

		if (perseguir && objetivo) 
		{
			//gestionan los cambios de ejes
			if(objetivo.transform.position.x <= transform.position.x)
				transform.localScale = new Vector3(2, transform.localScale.y, transform.localScale.z);
			else
				transform.localScale = new Vector3(-2, transform.localScale.y, transform.localScale.z);
		
			// si se le quiere eliminar
			if (objetivo_player && objetivo_player.GetGhostMode() ) muerte = true;
			if (objetivo_player	&& objetivo_player.IsInBonus() ) muerte = true;
			if (objetivo_ia && objetivo_ia.HasReachGoal() ) {
				muerte = true;
			}
			
			UpdateTinglePoint();
			if(muerte) {
				// Each frame the fly steps toward a point 20 right and 20 down of itself, so it
				// keeps sliding diagonally away; z is then pinned to -0.5.
				transform.position = Vector3.MoveTowards(transform.position, transform.position + new Vector3(20, -20, 0), Time.deltaTime * tingle_speed);
				transform.position = new Vector3(transform.position.x, transform.position.y, -0.5f);
			}
			else
				transform.position = Vector3.MoveTowards(transform.position, fly_point, Time.deltaTime * tingle_speed);
		}
		// The death flight ends here, once |x| passes 15.
		if(Mathf.Abs(transform.position.x) > 15) {
			Destroy(gameObject);
		}else{
			// With the defaults, the fly is in range under 2.5 + 3.33 = 5.83 units.
			// Short-circuiting keeps objetivo untouched when there is no chase.
			bool isInRange  = perseguir && !muerte && Vector2.Distance(transform.position,objetivo.transform.position) < tingle_radio + tingle_radio_randomness;
			// The clip restarts only when it stopped or is the wrong one, so the loop is not
			// restarted every frame.
			if(!audio.isPlaying 
				|| (isInRange && audio.clip != tingleSound)
				|| (!isInRange && audio.clip != flySound)){
				audio.clip = isInRange? tingleSound: flySound;
				audio.loop = true;
				audio.Play();
			}
		}
	}
	
	public virtual void UpdateTinglePoint()
	{
		// A new point is chosen only after the current one is reached. fly_point starts at the
		// spawn position, so the first call picks one at once.
		if ((transform.position - fly_point).magnitude < 0.001f)
		{
			time_last_change = Time.time;
			// Adding -5..10 degrees drifts the orbit about 2.5 degrees counterclockwise per hop on
			// average.
			tingle_angle += Random.Range(-5f, 10f);
			if (tingle_angle > 360) tingle_angle -= 360;
			// With the defaults, the distance is 2.5 ± 1.665, so it falls between 0.835 and 4.165.
			tingle_dist = tingle_radio + (Random.value - 0.5f) * tingle_radio_randomness;
			
			fly_point = objetivo.transform.position + 
				Mathf.Sin(tingle_angle * Mathf.Deg2Rad) * Vector3.up * tingle_dist +
				Mathf.Cos(tingle_angle * Mathf.Deg2Rad) * Vector3.right * tingle_dist;
		}
	}
	
	public virtual IEnumerator Muerte()
	{
		// After tingle_time seconds (3 by default) from the first touch, the fly leaves.
		yield return new WaitForSeconds(tingle_time);
		muerte = true;
	}
	
	public virtual void OnTriggerEnter(Collider colision)
	{
		if(objetivo && colision.name == objetivo.name){
			// preMuerte keeps later touches from starting more timers.
			if (!preMuerte) {
				preMuerte = true;
				StartCoroutine(Muerte());					// se muere al pasar un tiempo
			}
			PowerUpManager power_manager = colision.GetComponent("PowerUpManager") as PowerUpManager;
			if (power_manager && !power_manager.IsImpacted() ) {
				Vector3 normal = colision.transform.position - transform.position;
				normal.Normalize();
				// A positive y is zeroed, so the push is never upward.
				if (normal.y > 0) normal.y = 0;
				if (power_manager.IsInvencible()) muerte = true;
				// A player-made fly passes true and plays object sound 28 only on its first hit
				// with a Player present. Later hits take the false branch.
				if (creador_name == "Player" && !sonidoYaReproducido) {
					power_manager.AddImpact(normal * hit_strength, gameObject, true);
					Player player_script = (Player)FindObjectOfType(typeof(Player));
					if(player_script){	
						sonidoYaReproducido = true;
						player_script.PlaySound(player_script.object_sounds[28], player_script.transform);
					}
				}
				else
					power_manager.AddImpact(normal * hit_strength, gameObject, false);
				if (power_manager.HasBubble()) muerte = true;
			}
		}
	}
}
